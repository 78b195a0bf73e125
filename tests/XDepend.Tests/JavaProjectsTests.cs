using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using GalroRix.Platform.Java.ComponentFile;
using NDepend.Core.Results;
using NDepend.Path;
using Xunit;

namespace XDepend.Tests
{
    // A project file naming an Eclipse project's .project (two source folders, a class of the default
    // package), a Maven module whose source folder is under ${project.basedir}, a NetBeans project (its
    // src.dir and a jar it references) and a folder (its build files, Maven and Eclipse, make their folders
    // projects that take their sources; the other sources make the folder's own; a RegEx exclusion), with a plugin report, a
    // SARIF log and two UML files named relative to the project's folder. The console analyses it and the
    // desktop proxy loads it, then loads it again after the tool re-levels its rule.
    public class JavaProjectsTests
    {
        sealed class Project : ProviderTests.Session
        {
            public static readonly string Lint = Directory.CreateTempSubdirectory().FullName + "/lint.sarif";

            public Project() : base(Write, "<Plugins><Plugin>review.xml</Plugin><Plugin>" + Lint + "</Plugin></Plugins><UMLFiles><UMLFile>a.xmi</UMLFile><UMLFile>b.xmi</UMLFile></UMLFiles>") { }

            static string Write(string dir)
            {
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
                Write("/n/nbproject/project.properties", "src.dir=src\nfile.reference.ext.jar=lib/ext.jar\n");
                Write("/n/src/n/N.java", "package n; public class N { ext.L l; }");
                Write("/n/lib/ext.jar", "");
                using (var jar = ZipFile.Open(dir + "/n/lib/ext.jar", ZipArchiveMode.Update)) jar.CreateEntry("ext/L.class");
                Write("/d/x/pom.xml", "<project xmlns=\"http://maven.apache.org/POM/4.0.0\"><artifactId>x</artifactId></project>");
                Write("/d/x/src/main/java/x/X.java", "package x; class X {}");
                Write("/d/y/.project", "<projectDescription><name>y</name></projectDescription>");
                Write("/d/y/src/y/Y.java", "package y; class Y {}");
                Write("/d/z/Z.java", "package z; class Z {}");
                Write("/d/z/Skipped.java", "package z; class Skipped {}"); // left out by the RegEx exclusion Code To Analyze writes
                Write("/review.xml", "<jarchitect-plugin tool=\"Review\"><file name=\"" + dir + "/e/src/a/A.java\"><violation beginline=\"2\" rule=\"R1\" ruleset=\"Design\" priority=\"1\">one</violation>" +
                    "<violation beginline=\"3\" rule=\"R2\">two</violation><violation beginline=\"4\" rule=\"R3\" ruleset=\"Naming\" priority=\"3\">three</violation></file></jarchitect-plugin>");
                File.WriteAllText(Lint, "{\"runs\":[{\"tool\":{\"driver\":{\"name\":\"Lint\",\"rules\":[{\"id\":\"L1\",\"shortDescription\":{\"text\":\"Lint\"},\"defaultConfiguration\":{\"level\":\"warning\"}}]}},\"results\":[]}]}");
                // Each model has a class whose field is an association to another class.
                foreach (var (pkg, from, to) in new[] { ("a", "A", "Part"), ("b", "B", "Piece") })
                    Write("/" + pkg + ".xmi", "<uml:Model xmlns:xmi=\"http://www.omg.org/spec/XMI/20131001\" xmlns:uml=\"http://www.eclipse.org/uml2/5.0.0/UML\" xmi:id=\"m\" name=\"m\">" +
                        $"<packagedElement xmi:type=\"uml:Package\" xmi:id=\"{pkg}\" name=\"{pkg}\"><packagedElement xmi:type=\"uml:Class\" xmi:id=\"{from}\" name=\"{from}\">" +
                        $"<ownedAttribute xmi:id=\"{from}.end\" name=\"f\" type=\"{to}\" association=\"{pkg}.as\"/></packagedElement><packagedElement xmi:type=\"uml:Class\" xmi:id=\"{to}\" name=\"{to}\"/>" +
                        $"<packagedElement xmi:type=\"uml:Association\" xmi:id=\"{pkg}.as\" memberEnd=\"{pkg}.src {from}.end\"><ownedEnd xmi:id=\"{pkg}.src\" type=\"{from}\"/></packagedElement></packagedElement></uml:Model>");
                return "<Name>e/.project</Name><Name>m/pom.xml</Name><Name>n/nbproject/project.properties</Name><Name>Directory:d</Name></Projects><Excludes><Exclude>RegEx:.*/z/Skipped\\.java</Exclude></Excludes><Projects>";
            }
        }

        // Every type in its project, the PMD findings of both folders (each with its own method), every
        // plugin violation with its own attributes, no false association issue, and one rule of the tool.
        [Fact]
        public void ProjectIsAnalysedIntoAllItsTypesAndFindings()
        {
            using var project = new Project();
            File.WriteAllText(Project.Lint, File.ReadAllText(Project.Lint).Replace("warning", "error"));
            project.IssuesReady.Reset();
            project.Proxy.LoadProject(project.ProjectFile);

            Assert.True(project.IssuesReady.Wait(TimeSpan.FromSeconds(60)));
            Assert.Single(Regex.Matches(File.ReadAllText(project.ProjectFile), "<RuleID>L1</RuleID>"));
            var codeBase = AnalysisResultStore.Load(Directory.GetFiles(project.Dir + "/out", "*.jdar").Single().ToAbsoluteFilePath());
            Assert.Equal(new[] { "Main", "a.A", "a.Part", "b.B", "b.Piece", "c.C", "n.N", "x.X", "y.Y", "z.Z" }, codeBase.Application.Types.Select(t => t.FullName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal(new[] { "e/.project", "m/pom.xml", "n/nbproject/project.properties", "n/lib/ext.jar", "d/x", "d/y", "d" },
                new[] { "Main", "c.C", "n.N", "ext.L", "x.X", "y.Y", "z.Z" }.Select(n => Path.GetRelativePath(project.Dir, codeBase.Types.Single(t => t.FullName == n).ParentProject.FilePath.ToString())));
            var unusedFields = codeBase.ImportedIssues.Where(i => i.Type == "UnusedPrivateField").ToList();
            Assert.Equal(new[] { "A.java", "B.java" }, unusedFields.Select(i => Path.GetFileName(i.FilePath)).OrderBy(n => n));
            Assert.All(unusedFields, i => Assert.Null(i.RelatedMethod));
            Assert.Equal(new[] { "R1 Design 1", "R2  0", "R3 Naming 3" }, codeBase.ImportedIssues.Where(i => i.ToolName == "Review").Select(i => i.Type + " " + i.IssueFamilly + " " + i.Priority).OrderBy(n => n));
            Assert.DoesNotContain(codeBase.ImportedIssues, i => i.Type == "MissingAssociationsInUML");
        }

        // A .classpath lib entry and a pom's sourceDirectory are relative to the project's folder; the Maven repository is looked
        // for without a config folder; an IntelliJ path with a lone '$' stays as it is. A namespaced pom's properties are its own
        // top-level ones, not a profile's, for it and its modules; a Maven property that refers to itself expands to nothing
        // there, and an unclosed "${" stays as it is.
        [Fact]
        public void ProjectFilesTakeRelativeLibsAndLoneDollars()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(dir + "/lib");
            File.WriteAllText(dir + "/lib/x.jar", "");
            File.WriteAllText(dir + "/.classpath", "<classpath><classpathentry kind=\"lib\" path=\"lib/x.jar\"/></classpath>");
            Assert.Contains(dir + "/lib", EclipseInfo.GetProjectDescription(dir + "/.project", new Dictionary<string, string>()).Libs);
            Directory.CreateDirectory(dir + "/src/java");
            File.WriteAllText(dir + "/pom.xml", "<project><build><sourceDirectory>src/java</sourceDirectory></build></project>");
            Assert.Equal(new[] { dir + "/src/java" }, MavenInfo.GetProjectDescription(dir + "/pom.xml").Sources);
            Directory.CreateDirectory(dir + "/m/src/java");
            string ns = "<project xmlns=\"http://maven.apache.org/POM/4.0.0\">";
            File.WriteAllText(dir + "/pom.xml", ns + "<properties><s>src/java</s></properties><profiles><profile><properties><s>none</s></properties></profile></profiles>"
                + "<modules><module>m</module></modules><build><sourceDirectory>${s}</sourceDirectory></build></project>");
            File.WriteAllText(dir + "/m/pom.xml", ns + "<build><sourceDirectory>${s}</sourceDirectory></build></project>");
            List<string> modules = new List<string>();
            MavenInfo.GetAllMavenProjects(dir + "/pom.xml", ref modules);
            Assert.Equal(new[] { dir + "/src/java" }, MavenInfo.GetProjectDescription(dir + "/pom.xml").Sources);
            Assert.Equal(new[] { dir + "/m/src/java" }, MavenInfo.GetProjectDescription(dir + "/m/pom.xml").Sources);
            Assert.Equal("y/x${b", MavenInfo.Evaluate("${a}/x${b", new Dictionary<string, string> { ["a"] = "${a}y" }, ""));
            string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir + "/none"); // a user without a config folder
            try { MavenInfo.IsRepositoryFound(); }
            finally { Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig); }
            Assert.Equal("/a$b/src", IntellijInfo.Evaluate("/a$b/src", ""));
            Directory.Delete(dir, true);
        }
    }
}
