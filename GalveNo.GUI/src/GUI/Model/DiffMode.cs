/*
 * Two comparison states, None or Comparing, stored in one byte.
 */
namespace GalveNo.GUI.Model;

public enum DiffMode : byte
{
    None,
    Comparing
}
