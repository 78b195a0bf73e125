/*
 * Helpers that concatenate strings into a StringBuilder. Build returns a new builder, and
 * AppendMany adds to an existing one. Null arguments are flagged only by debug assertions.
 */
using System.Diagnostics;
using System.Text;

namespace GalveNo.GUI.Components.Search;

public static class StringBuilderHelper
{
	public static StringBuilder Build(params string[] strings)
	{
		Debug.Assert(strings != null, "strings != null");
		var sb = new StringBuilder();
		var count = strings.Length;
		for (var i = 0; i < count; i++)
		{
			sb.Append(strings[i]);
		}
		return sb;
	}

	/// <summary>
	/// Appends s0, s1 and then each string of sArray, in that order. The two fixed parameters
	/// require at least two strings.
	/// </summary>
	public static void AppendMany(this StringBuilder sb, string s0, string s1, params string[] sArray)
	{
		Debug.Assert(sb != null, "sb != null");
		Debug.Assert(s0 != null, "s0 != null");
		sb.Append(s0);
		Debug.Assert(s1 != null, "s1 != null");
		sb.Append(s1);
		Debug.Assert(sArray != null, "sArray != null");
		foreach (var s in sArray)
		{
			Debug.Assert(s != null, "s != null");
			sb.Append(s);
		}
	}
}
