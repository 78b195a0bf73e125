/*
 * Diff evolution kinds numbered 0 to 12, with 10 naming nothing.
 */
namespace GalveNo.CodeModel
{
	public enum DiffEvolutionKind
	{
		None = 0,
		Neutral = 1,
		UpIsOk = 2,
		UpIsKo = 3,
		// Names the screens use.
		NoEvolutionEvaluation = None,
		Normal = Neutral,
		Increase = 4,
		Decrease = 5,
		GoodNegativeChange = 6,
		BadNegativeChange = 7,
		DisplayArrowAndCompareValueToPrevSnapshot = 8,
		OldOrNew = 9,
		/// <summary>
		/// NoDiff shares zero with None, and FailWorseDiff below shares seven with
		/// BadNegativeChange.
		/// </summary>
		NoDiff = None,
		NormalDiff = 11,
		PassNotBetterDiff = 12,
		FailWorseDiff = BadNegativeChange
	}
}
