/*
 * A single Translate method that takes nothing and returns nothing.
 */
namespace GalveNo.API.Localization
{
	public interface ITranslate
	{
		public void Translate();
	}
}
