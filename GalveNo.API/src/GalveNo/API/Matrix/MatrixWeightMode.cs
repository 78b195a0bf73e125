namespace GalveNo.API.Matrix
{
	public enum MatrixWeightMode
	{
		None = 0,
		DepthOfUse = 1,
		NbNamespaces = 2,
		NbTypes = 3,
		NbMembers = 4,
		NbMethods = 5,
		NbFields = 6,
		/// <summary>
		/// Alias of NbMembers; it is not a separate mode.
		/// </summary>
		Default = NbMembers,
		// Names the screens use: a synonym takes the value of the name above that means the same.
		Null = None,
		DirectAndIndirectUsers = DepthOfUse,
		NamespaceLocUsers = NbNamespaces,
		TypeUsers = NbTypes,
		MemberUsers = NbMembers,
		MethodUsers = NbMethods,
		FieldUsers = NbFields
	}
}
