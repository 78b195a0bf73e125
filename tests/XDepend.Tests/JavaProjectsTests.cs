using System.IO;
using System.Linq;
using GalroRix.CodeStructureContainer.JavaProvider;
using GalroRix.Platform.Java.ComponentFile;
using NDepend.Core.Results;
using NDepend.Path;
using Xunit;

namespace XDepend.Tests
{
    // A Directory: entry of a Java project: each build file (Maven pom.xml, Eclipse .project, ...)
    // makes its folder a project, and each folder of sources goes to the deepest project holding
    // it; the sources outside all of them make the folder's own project.
    public class JavaProjectsTests
    {
        [Fact]
        public void DirectoryEntryGivesEachSourceFolderToItsProject()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            void Write(string path, string text) { Directory.CreateDirectory(Path.GetDirectoryName(dir + path)); File.WriteAllText(dir + path, text); }
            Write("/m/pom.xml", "<project xmlns=\"http://maven.apache.org/POM/4.0.0\"><artifactId>m</artifactId></project>");
            Write("/m/src/main/java/a/A.java", "package a; class A {}");
            Write("/e/.project", "<projectDescription><name>e</name></projectDescription>");
            Write("/e/src/b/B.java", "package b; class B {}");
            Write("/loose/c/C.java", "package c; class C {}");

            var projects = JavaProviderImpl.GetProjectDescriptions(dir).ToDictionary(p => p.FullPath, p => p.Sources.Single());

            Assert.Equal(dir + "/m/src/main/java/a", projects[dir + "/m"]);
            Assert.Equal(dir + "/e/src/b", projects[dir + "/e"]);
            Assert.Equal(dir + "/loose/c", projects[dir]);
            Directory.Delete(dir, true);
        }

        // A project file naming an Eclipse project's .project is analysed into the project's types.
        [Fact]
        public void EclipseProjectIsAnalysedIntoItsTypes()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(dir + "/e/src/a");
            File.WriteAllText(dir + "/e/.project", "<projectDescription><name>e</name></projectDescription>");
            File.WriteAllText(dir + "/e/.classpath", "<classpath><classpathentry kind=\"src\" path=\"src\"/></classpath>");
            File.WriteAllText(dir + "/e/src/a/A.java", "package a; public class A {}");
            File.WriteAllText(dir + "/e.jdproj", "<NDepend AppName=\"e\" Platform=\"Java\"><OutputDir KeepXmlFiles=\"False\">./out</OutputDir>" +
                "<Projects><Name>e/.project</Name></Projects><Dirs /><Excludes /></NDepend>");

            Assert.Equal(0, ConsoleTests.Run(dir + "/e.jdproj").ExitCode);
            var codeBase = AnalysisResultStore.Load(Directory.GetFiles(dir + "/out", "*.jdar").Single().ToAbsoluteFilePath());
            Assert.Contains(codeBase.Types, t => t.FullName == "a.A");
            Directory.Delete(dir, true);
        }

        // A NetBeans project's src.dir (nbproject/project.properties) is a folder of its sources.
        [Fact]
        public void NetBeansSrcDirIsASourceFolder()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(dir + "/nbproject");
            Directory.CreateDirectory(dir + "/src");
            File.WriteAllText(dir + "/nbproject/project.properties", "src.dir=src\n");

            Assert.Equal(dir + "/src", NetBeansInfo.GetProjectDescription(dir + "/nbproject/project.properties").Sources.Single());
            Directory.Delete(dir, true);
        }
    }
}
