/*
 * Declares a class with only an empty parameterless constructor.
 */
using NDepend.Platform;
using NDepend.CodeModel;

namespace GalroRix.Platform.Java
{
   class ComboBoxPlatformVersionTargetted
   {
      public ComboBoxPlatformVersionTargetted() { }
   }
}
