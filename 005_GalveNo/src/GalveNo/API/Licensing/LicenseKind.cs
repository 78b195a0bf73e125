namespace GalveNo.API.Licensing
{
	/// <summary>
	/// Explicit values keep stored or serialized licence states stable if members are reordered.
	/// </summary>
	public enum LicenseKind
	{
		None = 0,
		TrialExpired = 1,
		Trial = 2,
		ManualTrial = 3,
		DevLicense = 4,
		BuildLicense = 5,
		BothLicense = 6,
		LicenseExpired = 7
	}
}
