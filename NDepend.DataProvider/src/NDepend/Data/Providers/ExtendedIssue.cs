namespace NDepend.Data.Providers
{
    /// <summary>
    /// What the provider keeps of an issue beside its proxy (ExtendedIssuesProxies).
    /// </summary>
    public class ExtendedIssue
    {
    }
}
