/*
 * An empty class whose only member is a no-op constructor.
 */
namespace SourceChat.BrinoVel.Model.Tokens.Links
{
    public class SampleLink
    {
        public SampleLink()
        {
        }
    }
}
