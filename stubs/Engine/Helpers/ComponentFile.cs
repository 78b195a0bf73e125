// Stand-in for the engine's component-file helpers (NDepend.Helpers.ComponentFile,
// .StringFormatting, .Pointable): the base of the files a platform recognises as code to analyze
// (jars, project files, source folders), their factory, and the formatted text of their messages.
using System;
using System.Collections.Generic;
using NDepend.Helpers.Pointable;
using NDepend.Helpers.StringFormatting;
using NDepend.Path;

namespace NDepend.Helpers.ComponentFile
{
    public enum ComponentFileError
    {
        NoError,
        NotFound,
        UnresolvedPathOrErrorWhenLoading,
    }

    public enum KindOfComponentFile
    {
        Unknown,
        CSharpOrVisualBasicProject,
        JavaArchive,
        JavaProjectFile,
        SourceDirectory,
    }

    public static class KindOfComponentFileHelper
    {
        /// <summary>The kind of a code-to-analyze entry from its name: archive, project descriptor, Directory: entry, or .NET project.</summary>
        public static KindOfComponentFile GetKindOfComponentFileFromFileExtension(string pathFileName)
        {
            if (pathFileName.StartsWith("Directory:")) return KindOfComponentFile.SourceDirectory;
            var fileName = System.IO.Path.GetFileName(pathFileName).ToLowerInvariant();
            var extension = System.IO.Path.GetExtension(fileName);
            if (extension == ".csproj" || extension == ".vbproj") return KindOfComponentFile.CSharpOrVisualBasicProject;
            if (extension == ".jar" || extension == ".war" || extension == ".ear") return KindOfComponentFile.JavaArchive;
            if (fileName == ".project" || fileName == "pom.xml" || fileName == "workspace.xml" || fileName == "project.properties" || extension == ".iml" || extension == ".ipr")
            {
                return KindOfComponentFile.JavaProjectFile;
            }
            return KindOfComponentFile.Unknown;
        }
    }

    /// <summary>A file (or folder) of code to analyze, as the project settings list it.</summary>
    public abstract class ComponentFileBase
    {
        protected ComponentFileError m_Error;
        protected Version m_Version;

        protected ComponentFileBase(string fileNameWithoutExtension, KindOfComponentFile kindOfComponentFile, string filePath, string description, ComponentFileError error)
        {
            FileNameWithoutExtension = fileNameWithoutExtension;
            KindOfComponentFile = kindOfComponentFile;
            FilePath = filePath;
            Description = description;
            m_Error = error;
        }

        public string FileNameWithoutExtension { get; }
        public KindOfComponentFile KindOfComponentFile { get; }
        public string FilePath { get; }
        public string Description { get; }
        public ComponentFileError Error => m_Error;
        public Version Version => m_Version;

        public abstract string LongDescription { get; }
        public abstract void Refresh();
        public abstract IPointable Pointable { get; }
    }

    public sealed class ComponentFileLightInfo
    {
    }

    public sealed class ComponentFileLoadingProperties
    {
    }

    /// <summary>Recognises the component files of a platform.</summary>
    public abstract class ComponentFileFactoryBase
    {
        protected abstract bool TryGetComponentFile(string pathFileName, ComponentFileLoadingProperties componentFileLoadingProperties,
            IEnumerable<IAbsoluteDirectoryPath> dirs, out ComponentFileBase componentFile);

        public abstract bool TryGetComponentFileLightInfo(IAbsoluteFilePath filePath, out ComponentFileLightInfo componentFileLightInfo);

        protected abstract IEnumerable<StringFormatted> GetComponentFileNotFoundExtraDescription(string fileNameWithoutExtension);
    }
}

namespace NDepend.Helpers.StringFormatting
{
    public enum FontStyle
    {
        Regular,
        Bold,
        Italic,
    }

    /// <summary>A piece of a message with its font style; LineFeed and TinyVerticalSpace separate lines.</summary>
    public sealed class StringFormatted
    {
        public static readonly StringFormatted LineFeed = new StringFormatted("\n");
        public static readonly StringFormatted TinyVerticalSpace = new StringFormatted("\n");

        public StringFormatted(string text) : this(text, FontStyle.Regular) { }

        public StringFormatted(string text, FontStyle fontStyle)
        {
            Text = text;
            FontStyle = fontStyle;
        }

        public string Text { get; }
        public FontStyle FontStyle { get; }
        public override string ToString() => Text;
    }
}

namespace NDepend.Helpers.Pointable
{
    /// <summary>Something the UI can point at (open, select).</summary>
    public interface IPointable
    {
    }
}

namespace NDepend.Helpers.Interval { }
