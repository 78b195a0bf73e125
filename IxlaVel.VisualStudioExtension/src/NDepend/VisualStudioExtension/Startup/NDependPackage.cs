/*
 * Declares the package type with Visual Studio's installed-product registration: resource-based
 * name and description, a build label and an icon ID.
 */
using Microsoft.VisualStudio.Shell;

namespace NDepend.VisualStudioExtension.Startup {
    [InstalledProductRegistration("#110", "#112", "Build 2019.2.1.9228", IconResourceID = 400)]
    internal class NDependPackage 
    {
        public NDependPackage() : base() {
        }
    }
}
