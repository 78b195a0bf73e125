using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

        // A project file naming an Eclipse project's .project (two source folders, a class of the
        // default package) and a Maven module whose source folder is under ${project.basedir}, with
        // a plugin report, a SARIF log and two UML files named relative to the project's folder:
        // the analysis gives every type, the PMD findings of both folders (each with its own
        // method), every plugin violation with its own attributes, and no false association issue;
        // loading the project again after the tool re-levels its rule adds no second rule.
        [Fact]
        public void ProjectIsAnalysedIntoAllItsTypesAndFindings()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            void Write(string path, string text) { Directory.CreateDirectory(Path.GetDirectoryName(dir + path)); File.WriteAllText(dir + path, text); }
            Write("/e/.project", "<projectDescription><name>e</name></projectDescription>");
            Write("/e/.classpath", "<classpath><classpathentry kind=\"src\" path=\"src\"/><classpathentry kind=\"src\" path=\"src2\"/></classpath>");
            Write("/e/src/a/A.java", "package a;\npublic class A\n{\n    void m()\n    {\n        int x = 1;\n    }\n    private Part part;\n}");
            Write("/e/src/a/Part.java", "package a; public class Part {}");
            Write("/e/src/Main.java", "public class Main {}");
            Write("/e/src2/b/B.java", "package b;\npublic class B\n{\n    private Piece piece;\n}");
            Write("/e/src2/b/Piece.java", "package b; public class Piece {}");
            Write("/m/pom.xml", "<project><build><sourceDirectory>${project.basedir}/src/main/java</sourceDirectory></build></project>");
            Write("/m/src/main/java/c/C.java", "package c; public class C {}");
            Write("/review.xml", "<jarchitect-plugin tool=\"Review\"><file name=\"" + dir + "/e/src/a/A.java\"><violation beginline=\"2\" rule=\"R1\" ruleset=\"Design\" priority=\"1\">one</violation>" +
                "<violation beginline=\"3\" rule=\"R2\">two</violation><violation beginline=\"4\" rule=\"R3\" ruleset=\"Naming\" priority=\"3\">three</violation></file></jarchitect-plugin>");
            Write("/lint.sarif", "{\"runs\":[{\"tool\":{\"driver\":{\"name\":\"Lint\",\"rules\":[{\"id\":\"L1\",\"shortDescription\":{\"text\":\"Lint\"},\"defaultConfiguration\":{\"level\":\"warning\"}}]}},\"results\":[]}]}");
            // Each model has a class whose field is an association to another class.
            foreach (var (pkg, from, to) in new[] { ("a", "A", "Part"), ("b", "B", "Piece") })
                Write("/" + pkg + ".xmi", "<uml:Model xmlns:xmi=\"http://www.omg.org/spec/XMI/20131001\" xmlns:uml=\"http://www.eclipse.org/uml2/5.0.0/UML\" xmi:id=\"m\" name=\"m\">" +
                    $"<packagedElement xmi:type=\"uml:Package\" xmi:id=\"{pkg}\" name=\"{pkg}\"><packagedElement xmi:type=\"uml:Class\" xmi:id=\"{from}\" name=\"{from}\">" +
                    $"<ownedAttribute xmi:id=\"{from}.end\" name=\"f\" type=\"{to}\" association=\"{pkg}.as\"/></packagedElement><packagedElement xmi:type=\"uml:Class\" xmi:id=\"{to}\" name=\"{to}\"/>" +
                    $"<packagedElement xmi:type=\"uml:Association\" xmi:id=\"{pkg}.as\" memberEnd=\"{pkg}.src {from}.end\"><ownedEnd xmi:id=\"{pkg}.src\" type=\"{from}\"/></packagedElement></packagedElement></uml:Model>");
            Write("/p.jdproj", "<NDepend AppName=\"p\" Platform=\"Java\"><OutputDir KeepXmlFiles=\"False\">./out</OutputDir><Projects><Name>e/.project</Name><Name>m/pom.xml</Name></Projects>" +
                "<Dirs /><Excludes /><Queries /><Plugins><Plugin>review.xml</Plugin><Plugin>" + dir + "/lint.sarif</Plugin></Plugins><UMLFiles><UMLFile>a.xmi</UMLFile><UMLFile>b.xmi</UMLFile></UMLFiles></NDepend>");
            new SarifRuleGenerator.SarifRuleFetcher().GenerateRulesFromAllPlugins(dir + "/p.jdproj");
            File.WriteAllText(dir + "/lint.sarif", File.ReadAllText(dir + "/lint.sarif").Replace("warning", "error"));
            new SarifRuleGenerator.SarifRuleFetcher().GenerateRulesFromAllPlugins(dir + "/p.jdproj");

            var result = ConsoleTests.Run(dir + "/p.jdproj");

            Assert.True(result.ExitCode == 0, result.Output);
            Assert.Single(Regex.Matches(File.ReadAllText(dir + "/p.jdproj"), "<RuleID>L1</RuleID>"));
            var codeBase = AnalysisResultStore.Load(Directory.GetFiles(dir + "/out", "*.jdar").Single().ToAbsoluteFilePath());
            Assert.Equal(new[] { "Main", "a.A", "a.Part", "b.B", "b.Piece", "c.C" }, codeBase.Application.Types.Select(t => t.FullName).OrderBy(n => n, StringComparer.Ordinal));
            var unusedFields = codeBase.ImportedIssues.Where(i => i.Type == "UnusedPrivateField").ToList();
            Assert.Equal(new[] { "A.java", "B.java" }, unusedFields.Select(i => Path.GetFileName(i.FilePath)).OrderBy(n => n));
            Assert.All(unusedFields, i => Assert.Null(i.RelatedMethod));
            Assert.Equal(new[] { "R1 Design 1", "R2  0", "R3 Naming 3" }, codeBase.ImportedIssues.Where(i => i.ToolName == "Review").Select(i => i.Type + " " + i.IssueFamilly + " " + i.Priority).OrderBy(n => n));
            Assert.DoesNotContain(codeBase.ImportedIssues, i => i.Type == "MissingAssociationsInUML");
            Directory.Delete(dir, true);
        }

        // A NetBeans project's src.dir (nbproject/project.properties) is a folder of its sources, and
        // the folder of a jar it references is where its libraries are.
        [Fact]
        public void NetBeansSrcDirIsASourceFolder()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(dir + "/nbproject");
            Directory.CreateDirectory(dir + "/src");
            Directory.CreateDirectory(dir + "/lib");
            File.WriteAllText(dir + "/lib/ext.jar", "");
            File.WriteAllText(dir + "/nbproject/project.properties", "src.dir=src\nfile.reference.ext.jar=lib/ext.jar\n");

            var project = NetBeansInfo.GetProjectDescription(dir + "/nbproject/project.properties");
            Assert.Equal(dir + "/src", project.Sources.Single());
            Assert.Equal(dir + "/lib", project.Libs.Single());
            Directory.Delete(dir, true);
        }
    }
}
