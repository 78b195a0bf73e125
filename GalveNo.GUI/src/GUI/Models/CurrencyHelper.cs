namespace GalveNo.GUI.Models;

/// <summary>
/// The currencies offered in the debt settings' currency list, as the ISO codes the debt settings
/// store (the default is "USD").
/// </summary>
public static class CurrencyHelper
{
    public static readonly string[] s_Currencies = { "USD", "EUR", "GBP", "JPY", "CNY", "INR", "CHF", "CAD", "AUD", "BRL" };
}
