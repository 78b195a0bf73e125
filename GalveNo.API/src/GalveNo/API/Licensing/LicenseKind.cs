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
		LicenseExpired = 7,
		// Names the screens use: a synonym takes the value of the name above that means the same.
		Unknown = None,
		TRIAL_EXPIRED = TrialExpired,
		TRIAL_WITH_KEY = Trial,
		TRIAL_NO_KEY = ManualTrial,
		ManualEvaluation = ManualTrial,
		DEV = DevLicense,
		BUILD_MACHINE = BuildLicense,
		BuildMachine = BuildLicense,
		DEV_AND_BUILD = BothLicense,
		KEY_EXPIRED = LicenseExpired,
		Expired = LicenseExpired,
		FullLicense = 8
	}
}
