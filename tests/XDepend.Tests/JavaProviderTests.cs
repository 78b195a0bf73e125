using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalroRix.CodeStructureContainer.JavaProvider;
using GalroRix.Platform.Java;
using NDepend.CodeModel;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelImpl;
using NDepend.Path;
using NDepend.Platform.HigherLevel;
using NDepend.Project;
using UMLChecker.Report;
using Xunit;
using static NDepend.NDependServicesProvider;

// The Java platform keeps its input and its registry of types in statics (one analysis a process),
// which several test classes set: they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XDepend.Tests
{
    // JavaProviderImpl.Go finds the sample's source folder, has the Java parser read it, and builds
    // the projects: types, methods and fields with their lines and metrics, and what uses what; it
    // imports SARIF and plugin reports, runs CheckStyle when the project enables it and checks the
    // code against its UML model. Its registry of types is static (one analysis a process), so the
    // tests share one run.
    public class JavaProviderTests : IClassFixture<JavaProviderTests.SampleAnalysis>
    {
        public sealed class SampleAnalysis : IDisposable
        {
            public readonly string Output = Directory.CreateTempSubdirectory().FullName;
            public readonly PlatformAnalysisOutput Result;
            public readonly NodeApplication App;

            public SampleAnalysis()
            {
                string root = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(root, "XDepend.slnx")))
                    root = Path.GetDirectoryName(root.TrimEnd('/'));
                var input = new PlatformAnalysisInput(new[] { "Directory:" + Path.Combine(root, "tests/Samples/JavaSample") },
                    new List<IAbsoluteDirectoryPath>(), Output.ToAbsoluteDirectoryPath(), new AnalysisLogger());
                input.Options = AnalysisOptimizationOptions.EnableCheckStyle;
                input.UMLSettings = new DesignValidation();
                input.UMLSettings.AddUMLFile(Path.Combine(root, "tests/Samples/JavaSample/design.xmi").ToAbsoluteFilePath());
                // A SARIF log and a plugin report, each with one finding in Drawing.java.
                string src = Path.Combine(root, "tests/Samples/JavaSample/src/");
                File.WriteAllText(Output + "/lint.sarif", "{\"runs\":[{\"tool\":{\"driver\":{\"name\":\"Lint\",\"rules\":[{\"id\":\"L1\",\"shortDescription\":{\"text\":\"Count is never read\"}}]}}," +
                    "\"originalUriBaseIds\":{\"SRC\":{\"uri\":\"file://" + src + "\"}},\"results\":[{\"ruleId\":\"L1\",\"locations\":[{\"physicalLocation\":" +
                    "{\"artifactLocation\":{\"uri\":\"sample/app/Drawing.java\",\"uriBaseId\":\"SRC\"},\"region\":{\"startLine\":12}}}]}]}]}");
                File.WriteAllText(Output + "/review.xml", "<jarchitect-plugin tool=\"Review\"><file name=\"" + src + "sample/app/Drawing.java\">" +
                    "<violation beginline=\"21\" rule=\"R7\" ruleset=\"Design\" priority=\"2\">Split totalArea</violation></file></jarchitect-plugin>");
                input.ExportedPlugins = new[] { Output + "/lint.sarif", Output + "/review.xml" };
                Result = new JavaProviderImpl().Go(input);
                App = new NodeApplication(Result, input.IdGenerator);
            }

            public void Dispose() => Directory.Delete(Output, true);
        }

        // The project's UML settings: the XMI models the design check compares the code with.
        sealed class DesignValidation : IProjectDesignValidation
        {
            readonly List<IFilePath> m_Files = new List<IFilePath>();
            public bool AddUMLFile(IFilePath path) { m_Files.Add(path); return true; }
            public bool RemoveUMLFile(IFilePath path) => m_Files.Remove(path);
            public NDepend.Helpers.IReadOnlyList<IFilePath> UMLFiles => new NDepend.Helpers.ReadOnlyWrappedList<IFilePath>(m_Files);
            public UMLSections UMLSectionsEnabled { get; set; }
            public string GetUMLDescription() => "";
        }

        readonly SampleAnalysis m_Analysis;

        public JavaProviderTests(SampleAnalysis analysis)
        {
            m_Analysis = analysis;
        }

        [Fact]
        public void ApiInitializationRegistersTheJavaProviderOnce()
        {
            IAPIInitializerPlatformDotNet initializer = new APIInitializerImplPlatformDotNet();
            initializer.InitJava();
            var platform = PlatformRoot.Instance;
            initializer.InitJava();
            Assert.Same(platform, PlatformRoot.Instance);
            Assert.IsType<JavaProviderImpl>(platform.ProviderImpl);
        }

        [Fact]
        public void GoBuildsTheSampleModel()
        {
            var app = m_Analysis.App;
            IType Type(string name) => app.Types.Single(t => t.FullName == name);
            IMethod Method(string name) => app.Methods.Single(m => m.FullName == name);
            var drawing = Type("sample.app.Drawing");
            var shape = Type("sample.shapes.Shape");
            Assert.Equal(new uint[] { 9, 3, 6 }, new[] { drawing, Type("sample.shapes.Circle"), shape }.Select(t => t.SourceDecls.Single().Line));
            Assert.Same(shape, Type("sample.shapes.Square").BaseClass);
            Assert.True(shape.IsAbstract);
            var totalArea = Method("sample.app.Drawing.totalArea(double)");
            Assert.Equal((21u, 5u, 3u), (totalArea.SourceDecls.Single().Line, totalArea.NbLinesOfCode.Value, totalArea.CyclomaticComplexity.Value));
            Assert.Same(Method("sample.shapes.Shape.area()"), totalArea.MethodsCalled.Single());
            var count = app.Fields.Single(f => f.FullName == "sample.app.Drawing.count");
            Assert.Contains(count, Method("sample.app.Drawing.add(Shape)").FieldsUsed);
            Assert.Equal(12u, count.SourceDecls.Single().Line);
            Assert.Contains(Type("sample.shapes.Circle"), drawing.TypesUsed);
            Assert.True(Type("java.lang.String").IsThirdParty);
            // Drawing's field initialiser creates an ArrayList.
            Assert.True(drawing.TypesUsed.Single(t => t.FullName == "java.util.ArrayList").IsThirdParty);
            Assert.Contains(Method("sample.app.Drawing.Drawing()").MethodsCalled, m => m.ParentType.FullName == "java.util.ArrayList");
        }

        // The findings imported on the sample's project: rule, description, tool, family, ..., file, line.
        IEnumerable<string[]> SampleIssues() => m_Analysis.Result.Projects.Single(p => p.FilePath.ToString().EndsWith("JavaSample")).ListOfChildrenType
            .Single(t => t.FullName == "__Violations.__ExternalIssues").Children.Select(f => f.m_Name.Split("$$__$$"));

        [Fact]
        public void GoImportsTheSarifAndPluginFindings()
        {
            var issues = SampleIssues().Where(i => i[2] == "Lint" || i[2] == "Review").OrderBy(i => i[2]);
            Assert.Equal(new[] { "L1 Count is never read Lint 12", "R7 Split totalArea Review 21" },
                issues.Select(i => i[0] + " " + i[1] + " " + i[2] + " " + i[i.Length - 1]));
        }

        [Fact]
        public void GoImportsTheCheckStyleFindings()
        {
            var issues = SampleIssues();
            // The shapes' constructors name their parameter after the field they set.
            Assert.Equal(new[] { "'name' hides a field.", "'radius' hides a field.", "'side' hides a field." },
                issues.Where(i => i[0] == "coding.HiddenFieldCheck").Select(i => i[1]).OrderBy(d => d));
        }

        [Fact]
        public void GoImportsThePmdFindings()
        {
            // Drawing's count is written and never read.
            Assert.Equal("UnusedPrivateField Avoid unused private fields such as 'count'. 12",
                string.Join("|", SampleIssues().Where(i => i[2] == "Pmd").Select(i => i[0] + " " + i[1] + " " + i[i.Length - 1])));
        }

        // The External Tools settings write <Plugins CheckStyle="true"> into the project file; the
        // console's analysis of that project runs CheckStyle.
        [Fact]
        public void AnalysisRunsCheckStyleWhereTheProjectSwitchesItOn()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(dir + "/p.jdproj", "<NDepend AppName=\"p\" Platform=\"Java\"><OutputDir KeepXmlFiles=\"False\">./out</OutputDir><Projects><Name>Directory:" +
                ConsoleTests.Root + "/tests/Samples/JavaSample/src</Name></Projects><Dirs /><Excludes /><Plugins CheckStyle=\"true\" /></NDepend>");

            Assert.Equal(0, ConsoleTests.Run(dir + "/p.jdproj").ExitCode);
            var codeBase = NDepend.Core.Results.AnalysisResultStore.Load(Directory.GetFiles(dir + "/out", "*.jdar").Single().ToAbsoluteFilePath());
            Assert.Contains(codeBase.ImportedIssues, i => i.ToolName == "CheckStyle");
            Directory.Delete(dir, true);
        }

        // A NetBeans value names a variable as ${key}$; a "${" with no closing "}$" is kept as it is.
        [Fact]
        public void NetBeansValuesKeepAnUnclosedReference()
        {
            var variables = new Dictionary<string, string> { ["lib"] = "/opt/lib" };
            Assert.Equal("/opt/lib/a.jar", GalroRix.Platform.Java.ComponentFile.NetBeansInfo.Evaluate("${lib}$/a.jar", variables));
            Assert.Equal("${lib/a.jar", GalroRix.Platform.Java.ComponentFile.NetBeansInfo.Evaluate("${lib/a.jar", variables));
        }

        [Fact]
        public void GoChecksTheDesignAgainstTheUMLModel()
        {
            // The model has Shape with getName, area and perimeter, and Circle deriving from Shape.
            var issues = m_Analysis.Result.Projects.Single(p => p.FilePath.ToString() == "/home/Externals.jar").ListOfChildrenType
                .Single(t => t.FullName == "__Violations.__ExternalIssues").Children.Select(f => f.m_Name.Split("$$__$$")[1]);
            Assert.Equal("sample.shapes.Shape:perimeter method from UML, not found in code.", issues.Single());

            var report = new ReportData { ApplicationName = "JavaSample" };
            report.MissingMethodsInCode.Add(new("sample.shapes.Shape", "perimeter"));
            new ReportGenerator().GenerateReport(report, m_Analysis.Output + "/design.html");
            Assert.Contains("<td>sample.shapes.Shape</td><td>perimeter</td>", File.ReadAllText(m_Analysis.Output + "/design.html"));
        }
    }
}
