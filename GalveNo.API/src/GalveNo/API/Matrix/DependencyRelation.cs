namespace GalveNo.API.Matrix
{
	/// <summary>
	/// Relation between row A and column B of a cell; the None_ values explain why no dependency is
	/// shown.
	/// </summary>
	public enum DependencyRelation : byte
	{
		None = 0,
		None_A_IsInvisibleTo_B,
		None_B_IsInvisibleTo_A,
		None_BothInvisibleToEachOther,
		None_BothFields,
		A_Equals_B,
		A_IsParentOf_B,
		B_IsParentOf_A,
		A_Uses_B,
		B_Uses_A,
		Both,
		// Names the screens use: a synonym takes the value of the name above that means the same.
		AUsesB = A_Uses_B,
		AUSesB = A_Uses_B,
		BUsesA = B_Uses_A,
		AUsesBAndBUsesA = Both,
		Equal = A_Equals_B,
		Parent = A_IsParentOf_B,
		Child = B_IsParentOf_A,
		InvisibleParent = 11,
		InvisibleChild = 12,
		AUrecUseB = 13,
		BrecUseA = 14,
		RecursiveUse = 15
	}
}
