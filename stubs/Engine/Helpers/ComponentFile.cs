// Stand-in for the engine's component files (NDepend.Helpers.ComponentFile, .StringFormatting,
// .Pointable): a file the user lists as part of the code to analyse (for Java: a jar, a Maven,
// Eclipse, IntelliJ or NetBeans project, or a source folder), the factory a platform gives to
// load them, and the formatted text shown when one is not found.
using System;
using System.Collections.Generic;
using NDepend.Helpers.Pointable;
using NDepend.Helpers.StringFormatting;
using NDepend.Path;

namespace NDepend.Helpers.ComponentFile
{
    public enum KindOfComponentFile
    {
        Unknown,
        CSharpOrVisualBasicProject,
        JavaComponent,
    }

    public static class KindOfComponentFileHelper
    {
        public static KindOfComponentFile GetKindOfComponentFileFromFileExtension(string pathFileName)
        {
            string name = System.IO.Path.GetFileName(pathFileName).ToLowerInvariant();
            string extension = System.IO.Path.GetExtension(name);
            if (extension == ".csproj" || extension == ".vbproj")
                return KindOfComponentFile.CSharpOrVisualBasicProject;
            if (pathFileName.StartsWith("Directory:") || name == "pom.xml" || name == ".project" || name == "project.properties" ||
                extension == ".jar" || extension == ".war" || extension == ".ear" || extension == ".iml" || extension == ".ipr")
                return KindOfComponentFile.JavaComponent;
            return KindOfComponentFile.Unknown;
        }
    }

    public enum ComponentFileError
    {
        NoError,
        NotFound,
        UnresolvedPathOrErrorWhenLoading,
    }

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

    public sealed class ComponentFileLoadingProperties
    {
    }

    public sealed class ComponentFileLightInfo
    {
    }

    /// <summary>Loads the component files of a platform.</summary>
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
        Italic,
        Bold,
    }

    /// <summary>A piece of text with its font style; LineFeed and TinyVerticalSpace separate the pieces.</summary>
    public sealed class StringFormatted
    {
        public static readonly StringFormatted LineFeed = new StringFormatted(Environment.NewLine);
        public static readonly StringFormatted TinyVerticalSpace = new StringFormatted(Environment.NewLine);

        public StringFormatted(string text, FontStyle fontStyle = FontStyle.Regular)
        {
            Text = text;
            FontStyle = fontStyle;
        }

        public string Text { get; }
        public FontStyle FontStyle { get; }
    }
}

namespace NDepend.Helpers.Pointable
{
    /// <summary>Something the UI can point at (select in a panel).</summary>
    public interface IPointable
    {
    }
}
