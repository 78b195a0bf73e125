/*
 * Declares the AntInfo class, which has no members.
 */
namespace GalroRix.Platform.Java.GalroRix.Platform.Java.ComponentFile
{
  public class AntInfo
  {
  }
}
