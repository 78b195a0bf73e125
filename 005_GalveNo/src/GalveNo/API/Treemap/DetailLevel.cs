namespace GalveNo.API.Treemap
{
	/// <summary>
	/// Byte-backed and ordered from finest to coarsest grain.
	/// </summary>
	public enum DetailLevel : byte
	{
		Method = 0,
		Field = 1,
		Type = 2,
		Namespace = 3,
		Assembly = 4,
		File = 5,
		Directory = 6
	}
}
