// Stand-in for the engine's most-recently-used projects list (NDepend.Core.ProjectImpl) and the
// augmented rule-files setting (NDepend.Core.APIAugmented): the MRU list is kept in
// MostRecentProjects.xml in the application data folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NDepend.Path;
using NDepend.Product.Persistence;
using NDepend.Project;

namespace NDepend.Core.ProjectImpl
{
    public static class MostRecentProjectsHelper
    {
        const int MAX_NB_PROJECTS = 20;

        static string FilePath => System.IO.Path.Combine(ApplicationDataPersistence.ApplicationDataFolder.ToString(), "MostRecentProjects.xml");

        /// <summary>The projects opened last, most recent first.</summary>
        public static NDepend.Helpers.IReadOnlyList<IProjectRef> GetMostRecentProjects() => new NDepend.Helpers.ReadOnlyWrappedList<IProjectRef>(Read());

        /// <summary>Puts the project at the head of the list (called when a project is opened).</summary>
        public static void AddMostRecentProject(IProjectRef projectRef)
        {
            var refs = Read().Where(r => !r.ProjectFilePath.Equals(projectRef.ProjectFilePath)).Prepend(projectRef).Take(MAX_NB_PROJECTS);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FilePath));
            new XElement("MostRecentProjects", refs.Select(r => new XElement("Project",
                new XAttribute("Name", r.ProjectName), new XAttribute("Path", r.ProjectFilePath.ToString()), new XAttribute("Date", r.DateLastTouched.ToString("o"))))).Save(FilePath + ".tmp" + Environment.ProcessId);
            // The GUI, the server and the console share the file: a reader never sees it half written.
            System.IO.File.Move(FilePath + ".tmp" + Environment.ProcessId, FilePath, true);
        }

        static List<IProjectRef> Read()
        {
            if (!System.IO.File.Exists(FilePath)) return new List<IProjectRef>();
            return XElement.Load(FilePath).Elements("Project")
                .Select(e => (IProjectRef)new ProjectRef((string)e.Attribute("Name"), ((string)e.Attribute("Path")).ToAbsoluteFilePath(), (DateTime)e.Attribute("Date")))
                .OrderByDescending(r => r.DateLastTouched)
                .ToList();
        }
    }
}

namespace NDepend.Core.APIAugmented
{
    using NDepend.Core.ProjectImpl;

    /// <summary>The settings of the project's rule files that the API does not expose.</summary>
    public interface IProjectRuleFilesAugmented
    {
        /// <summary>Replaces the rule files of the project with <paramref name="ruleFilesRef"/>.</summary>
        void SetAllRuleFilesRef(List<IRuleFileRef> ruleFilesRef);
    }

    public static class ExtensionMethodsAugmented
    {
        public static IProjectRuleFilesAugmented Augmented(this IProjectRuleFiles ruleFiles) => (IProjectRuleFilesAugmented)ruleFiles;
    }
}
