namespace GalveNo.CodeModel
{
	/// <summary>
	/// How to read a rise in a value: UpIsOk marks growth as good, UpIsKo marks it as bad.
	/// </summary>
	public enum DiffEvolutionKind
	{
		None = 0,
		Neutral = 1,
		UpIsOk = 2,
		UpIsKo = 3
	}
}
