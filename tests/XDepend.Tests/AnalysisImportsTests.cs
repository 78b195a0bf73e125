using System.Globalization;
using System.IO;
using System.Linq;
using NDepend.Data.Providers;
using Xunit;

namespace XDepend.Tests
{
    // The console's analysis of the Java sample with a SARIF file (<Plugins>) and a Cobertura file
    // (<CoverageFiles>) named relative to the project's folder, as the SonarQube export names them,
    // and the rule it generates for the SARIF findings: the finding is an issue at its file and line,
    // the coverage reaches the model, the issues holder type is no type of the application, and the
    // metrics of the default trend charts are recorded.
    public class AnalysisImportsTests
    {
        [Fact]
        public void SarifAndCoberturaFilesOfTheProjectGiveIssuesCoverageAndTrendMetrics()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var sample = Path.Combine(ConsoleTests.Root, "tests/Samples/JavaSample");
            foreach (var file in Directory.GetFiles(Path.Combine(sample, "src"), "*.java", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, Path.GetRelativePath(sample, file))));
                File.Copy(file, Path.Combine(dir, Path.GetRelativePath(sample, file)));
            }
            var circle = Path.Combine(dir, "src/sample/shapes/Circle.java");
            Directory.CreateDirectory(Path.Combine(dir, "IxlaVelOut"));
            File.WriteAllText(Path.Combine(dir, "IxlaVelOut/results.sarif"), "{\"runs\":[{\"tool\":{\"driver\":{\"name\":\"SonarQube\"}},\"results\":[{\"ruleId\":\"java:S1\"," +
                "\"locations\":[{\"physicalLocation\":{\"artifactLocation\":{\"uri\":\"file://" + circle + "\"},\"region\":{\"startLine\":16}}}]}]}]}");
            // The constructor's two lines were run, area()'s line was not.
            File.WriteAllText(Path.Combine(dir, "IxlaVelOut/coverage.xml"), "<coverage><packages><package><classes><class filename=\"" + circle + "\"><lines>" +
                "<line number=\"9\" hits=\"1\"/><line number=\"10\" hits=\"2\"/><line number=\"16\" hits=\"0\"/></lines></class></classes></package></packages></coverage>");
            var project = Path.Combine(dir, "JavaSample.jdproj");
            File.WriteAllText(project, File.ReadAllText(Path.Combine(sample, "JavaSample.jdproj"))
                .Replace("<Plugins />", "<Plugins><Plugin>./IxlaVelOut/results.sarif</Plugin></Plugins>")
                .Replace("<CoverageFiles CoverageDir=\"\" UncoverableAttribute=\"\" />", "<CoverageFiles><CoverageFile>./IxlaVelOut/coverage.xml</CoverageFile></CoverageFiles>")
                .Replace("</Queries>", "<Group Name=\"SonarQube\" Active=\"True\"><Query Active=\"True\"><![CDATA[//<Name>S1</Name>\nwarnif count > 0\nfrom issue in ImportedIssues\nwhere issue.ToolName == \"SonarQube\"\n" +
                    "select new { issue, FileName = issue.SourceDecl.SourceFile.FileName, Line = issue.BeginLine, Debt = 10.ToMinutes().ToDebt() }]]></Query></Group></Queries>"));

            var result = ConsoleTests.Run(project);

            Assert.True(result.ExitCode == 0, result.Output);
            var trend = MetricsProvider.LoadMetricsFromFolder(Path.Combine(dir, "IxlaVelOut/TrendMetrics")).Single().MetricsValues;
            Assert.Equal(4, trend["# Types"]);
            Assert.Equal(2, trend["# Rules Violated"]);
            Assert.Equal(2, trend["# Rules"]);
            Assert.Equal(200.0 / 3, trend["Percentage Code Coverage"], 3);
            Assert.True(trend["Debt (Metric)"] > 0);
            Assert.Equal(3, trend["Max Cyclomatic Complexity for Methods"]);
        }

        /// <summary>Under a comma-decimal culture, a dot-decimal trend value and one written in that culture both read as written.</summary>
        [Fact]
        public void TrendMetricsReadUnderACommaDecimalCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Metrics.xml");
            File.WriteAllText(file, "<TrendMetrics><MetricIndex><Metric Name=\"A\" /><Metric Name=\"B\" /></MetricIndex><Rows><R D=\"2024-01-01 10:00:00\" L=\"\" V=\"1.5|2,5\" /></Rows></TrendMetrics>");
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var values = MetricsProvider.LoadMetrics(file).Single().MetricsValues;
                Assert.Equal((1.5, 2.5), (values["A"], values["B"]));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                File.Delete(file);
            }
        }
    }
}
