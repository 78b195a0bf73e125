using System.IO;
using System.Linq;
using GalroRix.CodeStructureContainer.JavaProvider;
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
    }
}
