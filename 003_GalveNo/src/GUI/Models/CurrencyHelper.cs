namespace GalveNo.GUI.Models;

/// <summary>
/// The currency symbols offered in the debt settings' currency list.
/// </summary>
public static class CurrencyHelper
{
    public static readonly string[] s_Currencies = { "$", "€", "£", "¥", "₹", "CHF", "kr", "R$", "₽", "₩" };
}
