namespace GalveNo.API.Matrix
{
	/// <summary>
	/// Byte-backed so that per-cell states stay compact in large matrices.
	/// </summary>
	public enum ComparisonState : byte
	{
		NotChanged = 0,
		Changed = 1,
		Added = 2,
		Deleted = 3,
		// Names the screens use: a synonym takes the value of the name above that means the same.
		Unmodified = NotChanged
	}
}
