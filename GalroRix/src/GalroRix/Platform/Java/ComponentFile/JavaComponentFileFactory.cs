/*
 * Supplies Java component files to the base component-file factory. TryGetComponentFile turns a
 * path into a JavaComponentFile when its extension maps to a kind other than Unknown or a C#/VB
 * project. TryGetComponentFileLightInfo never supplies light info.
 * GetComponentFileNotFoundExtraDescription builds formatted help text for a component file that
 * was not found.
 */
using System.Collections.Generic;
using NDepend.Attributes;
using NDepend.Helpers;
using NDepend.Helpers.ComponentFile;
using NDepend.Helpers.StringFormatting;
using NDepend.Path;


namespace GalroRix.Platform.Java.ComponentFile
{
    [FullCovered]
    internal class JavaComponentFileFactory : ComponentFileFactoryBase
    {
        /// <summary>
        /// The kind is decided from the extension of pathFileName alone.
        /// </summary>
        protected override bool TryGetComponentFile(string pathFileName,
            ComponentFileLoadingProperties componentFileLoadingProperties,
            IEnumerable<IAbsoluteDirectoryPath> dirs, 
            out ComponentFileBase componentFile)
        {
            KindOfComponentFile kindOfComponentFile = KindOfComponentFileHelper.GetKindOfComponentFileFromFileExtension(pathFileName);
            if (kindOfComponentFile == KindOfComponentFile.Unknown ||
                kindOfComponentFile == KindOfComponentFile.CSharpOrVisualBasicProject)
            {
                componentFile = null;
                return false;
            }
            // Holds the full path text unchanged; it is passed twice to the constructor, before
            // and after the path itself.
            string fileNameWithoutExtension = pathFileName.ToString();

            componentFile =
                 new JavaComponentFile(
                  fileNameWithoutExtension,
                  kindOfComponentFile,
                  pathFileName,
                  fileNameWithoutExtension,
                  ComponentFileError.NoError);
            
            // A file whose Error is not NoError after construction is discarded, so the caller
            // gets false and a null out value.
            if (componentFile.Error != ComponentFileError.NoError)
            {
                componentFile = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always reports that no light info is available, leaving the out value null.
        /// </summary>
        public override bool TryGetComponentFileLightInfo(
         IAbsoluteFilePath filePath,
         out ComponentFileLightInfo componentFileLightInfo)
        {
            componentFileLightInfo = null;
            return false;
        }

        protected override IEnumerable<StringFormatted> GetComponentFileNotFoundExtraDescription(
         string fileNameWithoutExtension)
        {
            // The text runs in array order. It opens with two line feeds and the missing name in
            // italic inside braces, followed by framework-version advice. Next come the bold
            // button and option names, then four numbered steps for mixed framework references,
            // ending with a bold Refresh. LineFeed and TinyVerticalSpace items separate the parts,
            // and the returned sequence keeps this order.
            List<StringFormatted> lst = new List<StringFormatted>();
            lst.AddRange(
               new StringFormatted[]{
                  StringFormatted.LineFeed,
                  StringFormatted.LineFeed,
                  new StringFormatted("If {"),
                  new StringFormatted(fileNameWithoutExtension,FontStyle.Italic),
                  new StringFormatted("} represents a .NET Framework assembly, make sure that the .NET Framework version referenced is the right one."),
                  StringFormatted.TinyVerticalSpace,
                  new StringFormatted("To proceed click the button: "),
                  new StringFormatted("View Folders that contain .NET Projects to analyze",FontStyle.Bold),
                  StringFormatted.TinyVerticalSpace,
                  new StringFormatted("Option: "),
                  new StringFormatted(".NET Framework targeted",FontStyle.Bold),
                  StringFormatted.LineFeed,

                  StringFormatted.LineFeed,
                  new StringFormatted(
                     "If the application analyzed contains a mix of assemblies referencing "),
                  new StringFormatted(
                     "the Silverlight .NET Framework and the regular .NET Framework", FontStyle.Italic),
                  new StringFormatted(", proceed this way:"),
                  StringFormatted.TinyVerticalSpace,
                  new StringFormatted("1) In the option "),
                  new StringFormatted(".NET Framework targeted", FontStyle.Bold),
                  new StringFormatted(" choose the version of the regular .NET Framework referenced by your code."),
                  StringFormatted.TinyVerticalSpace,
                  new StringFormatted(
                     "2) Create a folder and copy in the folder Silverlight .NET Framework assemblies referenced by your application."),
                  StringFormatted.TinyVerticalSpace,
                  new StringFormatted("3) Reference this folder from the JArchitect project."),
                  StringFormatted.TinyVerticalSpace,
                  new StringFormatted(
                     "4) NDepend finds error on .NET Fx assemblies redundant in both .NET Fx and Silverlight (such as {mscorlib} or {System}). Delete from the folder these redundant assemblies and click the buton "),
                  new StringFormatted("Refresh",FontStyle.Bold),new StringFormatted("."),
               });
            return lst;
        }
    }
}
