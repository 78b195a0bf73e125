/*
 * Sorts a component path into one kind and gives it a display name: a plain source folder, a Java
 * archive, an Eclipse project or workspace, a Maven pom, an IntelliJ project or module, or a
 * NetBeans project. The constructor does all of this work. For archives, .project and pom.xml it
 * gets a JavaProjectInfo from the matching helper, which LongDescription later reads. A load error
 * reported by that info sets m_Error, and a path that is neither a file nor a folder is marked
 * NotFound.
 */
using System;
using System.IO;
using NDepend.Helpers.ComponentFile;
using NDepend.Helpers.Interval;
using NDepend.Helpers.StringFormatting;

using NDepend.Helpers.Pointable;

namespace GalroRix.Platform.Java.ComponentFile
{
    internal class JavaComponentFile : ComponentFileBase
    {
        private readonly JavaProjectInfo _jarInfo;

        /// <summary>
        /// The constructor sets at most one of these flags. An existing file of an unrecognised
        /// kind sets none and leaves displayName null, so LongDescription then returns null.
        /// </summary>
        private bool IsJar,IsEclipse,IsMaven,IsIntelliJ,IsNetBeans,IsSource;

        private string displayName;
        public string DisplayName { get { return displayName; } set { displayName = value; } }

        public override string LongDescription
        {
            get
            {
                // _jarInfo is set only for jar and descriptor kinds; for IntelliJ, NetBeans,
                // source and workspace files it is null, so the display name is used.
                if (_jarInfo == null)
                    return displayName;
                // For archives, Eclipse projects and poms, the description is the specification
                // title and version joined by one space.
                return _jarInfo.SpecificationTitle + " " + _jarInfo.SpecificationVersion;
            }
        }

        static JavaComponentFile() /*@FullyCovered*/{
        }

        internal JavaComponentFile(
           string fileNameWithoutExtension,
           KindOfComponentFile kindOfComponentFile,
           string filename,
           string description,
           ComponentFileError inError
           ) :
           base(fileNameWithoutExtension, kindOfComponentFile, filename, description, inError)
        {

            // "Directory:" is a 10-character prefix marking a plain source folder; the text after
            // it becomes the display name.
            if (filename.StartsWith("Directory:"))
            {
                displayName = filename.Substring(10);
                // This branch does not check that the folder exists, so a missing folder marked
                // this way is not reported as NotFound.
                IsSource = true;
            }
            else if (File.Exists(filename))
            {
                NDepend.Path.IAbsoluteFilePath file = NDepend.Path.PathHelpers.ToAbsoluteFilePath(filename);
                // Contains rather than equality, so extensions such as .jar2 also count as
                // archives, while .war and .ear must match exactly.
                if (file.FileExtension.ToLower().Contains(".jar") || file.FileExtension.ToLower() == ".war" || file.FileExtension.ToLower()==".ear")
                {
                    IsJar = true;
                    _jarInfo = JarInfo.GetJarInfo(file.ToString());
                    displayName = _jarInfo.displayName;
                    // On a load error, the display name is still taken from the info, but
                    // m_Version stays unset.
                    if (_jarInfo.ErrorString != null)
                    {
                        m_Error = ComponentFileError.UnresolvedPathOrErrorWhenLoading;
                    }
                    else
                    {
                        m_Version = _jarInfo.Version;
                        UpdateReference();
                    }
                }
                else if(file.FileName == ".project")
                {
                    IsEclipse = true;
                    // GetEclipseInfo caches by path, so every component for the same .project
                    // shares one info instance. A malformed .project makes its XML load throw out
                    // of this constructor.
                    _jarInfo = EclipseInfo.GetEclipseInfo(file.ToString(), true);
                    displayName = _jarInfo.displayName;
                    if (_jarInfo.ErrorString != null)
                    {
                        m_Error = ComponentFileError.UnresolvedPathOrErrorWhenLoading;
                    }
                    else
                    {
                        m_Version = _jarInfo.Version;
                        UpdateReference();
                    }

                }
                else if (file.FileName == "pom.xml")
                {
                    IsMaven = true;
                    _jarInfo = MavenInfo.GetMavenInfo(file.ToString(), true);
                    displayName = _jarInfo.displayName;
                    if (_jarInfo.ErrorString != null)
                    {
                        m_Error = ComponentFileError.UnresolvedPathOrErrorWhenLoading;
                    }
                    else
                    {
                        m_Version = _jarInfo.Version;
                        UpdateReference();
                    }

                }
                else if (file.FileName == "workspace.xml" || file.FileExtension == ".iml" || file.FileExtension == ".ipr")
                {
                    // Unlike the archive test, these extension tests are case-sensitive. IntelliJ
                    // and NetBeans files get only a display name; for example,
                    // C:\proj\.idea\workspace.xml is named proj.
                    IsIntelliJ = true;
                    displayName = IntellijInfo.GetProjectName(file.ToString());
                    
                }

                else if (file.FileName == "project.properties")
                {
                    IsNetBeans = true;
                    displayName = NetBeansInfo.GetProjectName(file.ToString());
                }
            }
            else if (Directory.Exists(filename + @"\.metadata\.plugins\org.eclipse.core.resources\.projects"))
            {
                // The workspace metadata test runs before the plain-folder test, so a folder
                // holding Eclipse metadata is classed as Eclipse rather than as source.
                IsEclipse = true;
                displayName = filename;
            }
            else if (Directory.Exists(filename))
            {
                displayName = filename;
                IsSource = true;
            }
            else
                m_Error = ComponentFileError.NotFound;
        }  

        private void UpdateReference()
        {
        }
        
        public override void Refresh()
        {
            UpdateReference();
        }

        #region OnPointed

        public override IPointable Pointable
        {
            get
            {
                return null;
            }
        }

        #endregion


        internal bool IsJarResolved
        {
            get
            {
                return true;
            }
        }

        
    }
}
