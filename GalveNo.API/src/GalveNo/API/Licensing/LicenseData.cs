namespace GalveNo.API.Licensing
{
    /// <summary>
    /// The state of the licence as the activation reports it: whether the product may run, the
    /// kind of licence, and the message to show.
    /// </summary>
    public class LicenseData
    {
        public bool AllowProductToRun { get; set; }
        public LicenseKind LicenseKind { get; set; }
        public string LicenseMessage { get; set; }
    }
}
