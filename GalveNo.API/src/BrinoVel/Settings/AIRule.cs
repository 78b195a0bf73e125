/*
 * Declares an internal settings type that has no members.
 */
using BrinoVel.Model.Tokens.Links;

namespace BrinoVel.Settings
{
	internal class AIRule
	{
	}
}
