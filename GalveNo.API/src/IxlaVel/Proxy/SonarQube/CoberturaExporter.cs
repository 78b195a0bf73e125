/*
 * Writes line coverage for a list of files as a Cobertura-style XML document. Totals are summed
 * over all files for the root and the single package. Each file becomes one class whose executable
 * lines sit under one placeholder method. The tree is built bottom-up and attached before it is
 * saved to outputPath, and branch data is fixed at zero.
 */
using System.Linq;
using System.Xml.Linq;

namespace IxlaVel.Proxy.SonarQube;

public static class CoberturaExporter
{
    public static void Export(List<CoverageFile> files, string outputPath)
    {
        // Both sums read computed properties that recount each file's Lines list, so these totals
        // include only lines flagged Executable.
        var totalLines = files.Sum(f => f.ExecutableLines);
        var coveredLines = files.Sum(f => f.CoveredLines);

        var coverage = new XElement("coverage",
            new XAttribute("line-rate", Rate(coveredLines, totalLines)),
            new XAttribute("branch-rate", "0.0"), // Weil nicht berechnet
            new XAttribute("version", "1.9"),     // Beliebige Version
            new XAttribute("timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds())
        );

        var packages = new XElement("packages");
        var package = new XElement("package",
            new XAttribute("name", "sonarqube"),
            new XAttribute("line-rate", Rate(coveredLines, totalLines))
        );

        var classes = new XElement("classes");
        foreach (var file in files)
        {
            var className = Path.GetFileName(file.FilePath); // Name ist nicht eindeutig, wenn Dateien mit gleichen Namen in mehreren Sourceordnern liegen
            var filename = file.FilePath.Replace("\\", "/");

            var classElement = new XElement("class",
                new XAttribute("name", className),
                new XAttribute("filename", filename),
                new XAttribute("line-rate", Rate(file.CoveredLines, file.ExecutableLines))
            );

            var methods = new XElement("methods"); // Weil wir keine Methoden haben
            var method = new XElement("method", 
                new XAttribute("name", "<class-level>"), 
                new XAttribute("signature", "()V")
            );
            var linesElement = new XElement("lines");

            // Non-executable lines are skipped, while a line with Hits 0 is still written, which
            // is what marks it as uncovered.
            foreach (var line in file.Lines.Where(x => x.Executable))
            {
                linesElement.Add(new XElement("line",
                    new XAttribute("number", line.LineNumber),
                    new XAttribute("hits", line.Hits),
                    new XAttribute("branch", "false")
                ));
            }

            method.Add(linesElement);
            methods.Add(method);
            classElement.Add(methods);

            classes.Add(classElement);
        }

        package.Add(classes);
        packages.Add(package);
        coverage.Add(packages);

        var doc = new XDocument(coverage);
        doc.Save(outputPath);
    }

    /// <summary>
    /// Formats covered/total with at most three decimals in invariant culture, so 2 of 3 gives
    /// "0.667" and 3 of 3 gives "1". A zero total yields "0.0" instead of dividing by zero.
    /// </summary>
    private static string Rate(int covered, int total)
        => total == 0 ? "0.0" : ((double)covered / total).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Turns a path under src/main/java/ into a dotted name, so .../src/main/java/com/a/B.java
    /// becomes com.a.B. The marker is searched with forward slashes before the remaining
    /// backslashes are normalized, and paths without it fall back to the file name without
    /// extension.
    /// </summary>
    private static string GetFullyQualifiedClassName(string filePath)
    {
        var srcIndex = filePath.IndexOf("src/main/java/", StringComparison.OrdinalIgnoreCase);
        if (srcIndex >= 0)
        {
            var sub = filePath.Substring(srcIndex + "src/main/java/".Length);
            sub = sub.Replace("\\", "/");
            if (sub.EndsWith(".java", StringComparison.OrdinalIgnoreCase))
                sub = sub.Substring(0, sub.Length - 5);
            return sub.Replace("/", ".");
        }
        return Path.GetFileNameWithoutExtension(filePath);
    }
}
