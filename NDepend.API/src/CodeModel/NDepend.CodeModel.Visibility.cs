namespace NDepend.CodeModel
{
	/// <summary>
	/// Visibility of a member.
	/// </summary>
	public enum Visibility
	{
		/// <summary>
		/// Members are listed from widest to narrowest access except Protected, which sits after
		/// Internal; None means no visibility.
		/// </summary>
		None = 0,
		Public = 1,
		ProtectedAndInternal = 2,
		ProtectedOrInternal = 3,
		Internal = 4,
		Protected = 5,
		Private = 6
	}
}
