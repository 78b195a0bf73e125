// Stand-in for the engine's project implementation (NDepend.Core.ProjectImpl): project files
// (root element <NDepend>, the shape GalveNo.GUI.Settings.ConfigSettings reads and writes) loaded
// into the NDepend.API NDepend.Project.IProject and saved back, project references and the analysis
// results found in a project's output directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NDepend.Analysis;
using NDepend.Path;
using NDepend.Project;
using NDepend.Trend;

namespace NDepend.Core.ProjectImpl
{
    public static class ProjectHelper
    {
        /// <summary>True when the analysis also writes the SonarQube dependencies file.</summary>
        public static bool IsSonar { get; set; }

        public static bool TryLoadProjectFromFile(IAbsoluteFilePath projectFilePath, out IProject project, out string failureReason)
        {
            project = null;
            failureReason = null;
            if (projectFilePath == null || !projectFilePath.Exists)
            {
                failureReason = "The project file {" + projectFilePath + "} does not exist.";
                return false;
            }
            XDocument document;
            try
            {
                document = XDocument.Load(projectFilePath.ToString(), LoadOptions.PreserveWhitespace);
            }
            catch (Exception e) when (e is System.Xml.XmlException || e is IOException || e is UnauthorizedAccessException)
            {
                failureReason = "The project file {" + projectFilePath + "} cannot be read: " + e.Message;
                return false;
            }
            if (document.Root == null || document.Root.Name.LocalName != "NDepend")
            {
                failureReason = "The file {" + projectFilePath + "} is not a project file: its root element is not <NDepend>.";
                return false;
            }
            project = new Project(projectFilePath, document);
            return true;
        }

        /// <summary>Writes a project file named <paramref name="projectName"/> with no code to analyze yet.</summary>
        public static bool TrySaveBlankProjectToFile(string projectName, IAbsoluteFilePath projectFilePath, out string failureReason)
        {
            var document = new XDocument(new XElement("NDepend",
                new XAttribute("AppName", projectName),
                new XAttribute("Platform", "Java"),
                new XAttribute("FileWrittenByProductVersion", typeof(ProjectHelper).Assembly.GetName().Version.ToString()),
                new XElement("OutputDir", new XAttribute("KeepXmlFiles", "False"), "./IxlaVelOut"),
                new XElement("Projects"),
                new XElement("Dirs"),
                new XElement("Excludes")));
            return TrySave(document, projectFilePath, out failureReason);
        }

        internal static bool TrySave(XDocument document, IAbsoluteFilePath projectFilePath, out string failureReason)
        {
            failureReason = null;
            try
            {
                document.Save(projectFilePath.ToString());
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                failureReason = "The project file {" + projectFilePath + "} cannot be written: " + e.Message;
                return false;
            }
        }

        /// <summary>The scopes of the project file (&lt;Scopes&gt;&lt;Scope&gt;&lt;Name/&gt;&lt;Elements&gt;&lt;Element/&gt;...): name, element ids.</summary>
        public static Dictionary<string, List<string>> GetScopes(IProject project) =>
            (((Project)project).Root.Element("Scopes")?.Elements("Scope") ?? Enumerable.Empty<XElement>())
                .Where(s => s.Element("Name") != null)
                .GroupBy(s => s.Element("Name").Value)
                .ToDictionary(g => g.Key, g => g.Last().Element("Elements")?.Elements("Element").Select(e => e.Value).ToList() ?? new List<string>());

        /// <summary>The output directory, resolved against the project file's directory when relative.</summary>
        internal static IAbsoluteDirectoryPath GetOutputDirectoryAbsolutePath(IProject project)
        {
            var outputDir = project.Properties.OutputDir?.ToString() ?? "";
            var projectDir = project.Properties.FilePath.ParentDirectoryPath.ToString();
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(projectDir, outputDir)).ToAbsoluteDirectoryPath();
        }

        /// <summary>The analysis results (.jdar for Java, .cdar for C/C++) in the output directory, most recent first.</summary>
        internal static List<IAnalysisResultRef> GetAvailableAnalysisResultsRefs(IProject project)
        {
            var outputDir = GetOutputDirectoryAbsolutePath(project);
            if (!outputDir.Exists) return new List<IAnalysisResultRef>();
            return Directory.EnumerateFiles(outputDir.ToString())
                .Where(f => f.EndsWith(".jdar", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".cdar", StringComparison.OrdinalIgnoreCase))
                .Select(f => (IAnalysisResultRef)new AnalysisResultRef(project, f.ToAbsoluteFilePath()))
                .OrderByDescending(r => r.Date)
                .ToList();
        }
    }

    /// <summary>Where the NDepend.API project extension methods find their implementation.</summary>
    sealed class ExtensionMethodsProjectImpl : ExtensionMethodsProject.IExtensionMethodsProject, ExtensionMethodsProjectAnalysis.IExtensionMethodsProjectAnalysis
    {
        public IAbsoluteDirectoryPath GetOutputDirectoryAbsolutePath(IProject project) => ProjectHelper.GetOutputDirectoryAbsolutePath(project);

        public NDepend.Helpers.IReadOnlyList<IAnalysisResultRef> GetAvailableAnalysisResultsRefs(IProject project) =>
            new NDepend.Helpers.ReadOnlyWrappedList<IAnalysisResultRef>(ProjectHelper.GetAvailableAnalysisResultsRefs(project));

        public bool TryGetMostRecentAnalysisResultRef(IProject project, out IAnalysisResultRef analysisResultRef)
        {
            analysisResultRef = ProjectHelper.GetAvailableAnalysisResultsRefs(project).FirstOrDefault();
            return analysisResultRef != null;
        }
    }

    /// <summary>An analysis result file of a project; its date is the file's write time.</summary>
    sealed class AnalysisResultRef : IAnalysisResultRef
    {
        internal AnalysisResultRef(IProject project, IAbsoluteFilePath filePath)
        {
            Project = project;
            AnalysisResultFilePath = filePath;
            Date = File.GetLastWriteTime(filePath.ToString());
        }

        public IProject Project { get; }
        public DateTime Date { get; }
        public IAbsoluteFilePath AnalysisResultFilePath { get; }
        public IAbsoluteFilePath ReportFilePath => AnalysisResultFilePath.GetBrotherFileWithName("IxlaVelReport.html");
        public bool IsHistoric => false;
        public IAnalysisResult Load() => throw new NotSupportedException("Loading an analysis result is done by the analysis engine.");
        public IAnalysisResult Load(Action<IProgressLog> progressLogHandler) => Load();
    }

    /// <summary>A reference to a project file, as kept in the most recently used projects.</summary>
    public sealed class ProjectRef : IProjectRef
    {
        public ProjectRef(string projectName, IAbsoluteFilePath projectFilePath, DateTime dateLastTouched)
        {
            ProjectName = projectName;
            ProjectFilePath = projectFilePath;
            DateLastTouched = dateLastTouched;
        }

        public string ProjectName { get; }
        public IAbsoluteFilePath ProjectFilePath { get; }
        public DateTime DateLastTouched { get; }
        public TemporaryProjectMode TemporaryProjectMode => TemporaryProjectMode.None;
        public IProject Load() => ProjectHelper.TryLoadProjectFromFile(ProjectFilePath, out var project, out _) ? project : null;
    }
}
