using System.IO;
using System.Linq;
using NDepend.Core.ProjectImpl;
using NDepend.Path;
using Xunit;

namespace XDepend.Tests
{
    // Project files (<NDepend>, as the settings screens write them) load into the NDepend.API IProject and
    // save back with the changes, keeping the elements the project model does not read.
    public class EngineProjectTests
    {
        [Fact]
        public void ProjectFileRoundTripKeepsChangesAndUnknownElements()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string file = Path.Combine(dir, "sample.jdproj");
            File.WriteAllText(file,
                "<NDepend AppName=\"Sample\" Platform=\"Java\"><OutputDir KeepXmlFiles=\"False\">./out</OutputDir>" +
                "<Projects><Name>Directory:/src/sample</Name></Projects><Excludes><Exclude>Folder:gen</Exclude></Excludes>" +
                "<Queries><Group Name=\"Coding Skills\" /></Queries></NDepend>");

            Assert.True(ProjectHelper.TryLoadProjectFromFile(file.ToAbsoluteFilePath(), out var project, out _));
            Assert.Equal("Directory:/src/sample", project.CodeToAnalyze.ApplicationProjectsNames.Single());
            Assert.Equal(Path.Combine(dir, "out"), ProjectHelper.GetOutputDirectoryAbsolutePath(project).ToString());
            project.Properties.Name = "Renamed";
            project.CodeToAnalyze.AddExclude("File:Generated.java");
            new ProjectManager().SaveProject(project);

            Assert.True(ProjectHelper.TryLoadProjectFromFile(file.ToAbsoluteFilePath(), out var reloaded, out _));
            Assert.Equal("Renamed", reloaded.Properties.Name);
            Assert.Equal(new[] { "Folder:gen", "File:Generated.java" }, reloaded.CodeToAnalyze.Excludes);
            Assert.Contains("<Group Name=\"Coding Skills\" />", File.ReadAllText(file));
        }
    }
}
