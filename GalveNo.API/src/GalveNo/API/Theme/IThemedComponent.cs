/*
 * Lets a component receive an ITheme through one ApplyTheme call.
 */
namespace GalveNo.API.Theme
{
	public interface IThemedComponent
	{
		public void ApplyTheme(ITheme theme);
	}
}
