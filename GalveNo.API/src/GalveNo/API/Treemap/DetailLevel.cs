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
		Directory = 6,
		// Names the screens use: a synonym takes the value of the name above that means the same.
		Methods = Method,
		Types = Type,
		Namespaces = Namespace,
		Project = Assembly,
		Projects = Assembly,
		CuboidLevel = Method,
		BuildingLevel = Type,
		DistrictLevel = Namespace,
		CityLevel = Assembly
	}
}
