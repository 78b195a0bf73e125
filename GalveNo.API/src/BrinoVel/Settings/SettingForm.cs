/*
 * Declares an internal settings type with no members or behavior.
 */
using BrinoVel.Model.Tokens.Links;

namespace BrinoVel.Settings
{
	internal class SettingForm
	{
	}
}
