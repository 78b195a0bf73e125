/*
 * Collects per-line coverage for every file of a SonarQube project and maps each file to a path on
 * disk. The project key and source directories come from a sonar .properties file. The project's
 * files are then listed page by page, and for each one its line data is fetched and its path is
 * resolved against those directories. The resulting CoverageFile objects hold the lines from which
 * covered and executable counts are derived on demand.
 */
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
namespace IxlaVel.Proxy.SonarQube;

public class LineCoverage
{
    public int LineNumber { get; set; }
    public int Hits { get; set; }
    public bool Executable { get; set; }
}

public class CoverageFile
{
    public string FilePath { get; set; }
    /// <summary>
    /// Both counts are recomputed from Lines on every read, and a line counts as covered only if it
    /// is executable and has at least one hit.
    /// </summary>
    public int CoveredLines => Lines.Count(l => l.Executable && l.Hits > 0);
    public int ExecutableLines => Lines.Count(l => l.Executable);
    public List<LineCoverage> Lines { get; set; } = new();
}

public class SonarCoverageFetcher
{
    private readonly HttpClient _http;

    public SonarCoverageFetcher(HttpClient http) => _http = http;

    /// <summary>
    /// Liest sonar.projectKey aus einer .properties-Datei.
    /// </summary>
    /// <param name="propertiesPath">Absoluter Pfad zur Config-Datei</param>
    /// <returns>projectKey</returns>
    private static string GetProjectKeyFromProperties(string propertiesPath)
    {
        if (!File.Exists(propertiesPath))
            throw new FileNotFoundException("Properties file not found", propertiesPath);

        var lines = File.ReadAllLines(propertiesPath);

        // Lines without '=' and lines starting with '#' after leading spaces are dropped, and each
        // entry splits at its first '=', so a value may itself contain '='. A key repeated in the
        // file makes ToDictionary throw.
        var dict = lines
            .Where(l => l.Contains('=') && !l.TrimStart().StartsWith("#"))
            .Select(l => l.Split('=', 2))
            .ToDictionary(a => a[0].Trim(), a => a[1].Trim());

        if (!dict.TryGetValue("sonar.projectKey", out var projectKey))
            throw new Exception("sonar.projectKey not found in properties file.");

        return projectKey;
    }

    /// <summary>
    /// Pages through the project's files 500 at a time, fetching per-line coverage for each one;
    /// any failure ends the loop and is passed on to the caller.
    /// </summary>
    public async Task<List<CoverageFile>> GetProjectCoverageAsync(string propertiesPath)
    {
        var projectKey = GetProjectKeyFromProperties(propertiesPath);

        var result = new List<CoverageFile>();
        int page = 1;
        var sourceDirs = GetSourceDirs(propertiesPath);
        try
        {
            while (true)
            {
                var json = await _http.GetStringAsync($"/api/components/tree?component={projectKey}&qualifiers=FIL&ps=500&p={page}");
                using var doc = JsonDocument.Parse(json);
                var components = doc.RootElement.GetProperty("components");

                foreach (var item in components.EnumerateArray())
                {
                    var fileKey = item.GetProperty("key").GetString();
                    var relativePath = item.GetProperty("path").GetString();
                    var fullPath = ResolveFullPath(relativePath, sourceDirs);
                    var lines = await GetLineCoverageAsync(fileKey);
                    result.Add(new CoverageFile { FilePath = fullPath, Lines = lines });
                }

                // Paging stops once the files collected so far reach the server's reported total,
                // so 1,200 files need pages 1 to 3 of 500.
                var total = doc.RootElement.GetProperty("paging").GetProperty("total").GetInt32();
                if (result.Count >= total) break;
                page++;
            }
        }
        catch (Exception)
        {
            // Fehler beim Abrufen der Coverage-Daten
            throw;
        }

        return result;
    }

    /// <summary>
    /// Returns an existing rooted path as it is; otherwise each source directory is tried in order
    /// and the first candidate that exists wins. If the relative path starts with the directory's
    /// own name, it is combined with the parent instead, so dir /repo/src and path src/App.java
    /// give /repo/src/App.java rather than /repo/src/src/App.java. If nothing exists, the path is
    /// resolved against the current working directory.
    /// </summary>
    private string ResolveFullPath(string filePath, List<string> sourceDirs)
    {
        
        if (Path.IsPathRooted(filePath) && File.Exists(filePath))
            return Path.GetFullPath(filePath);
        var normalizedFileParts = filePath.Replace("\\", "/");
        foreach (var dir in sourceDirs)
        {
            var dirName = Path.GetFileName(dir).Replace("\\", "/");
            string combinedPath = normalizedFileParts;

            if (normalizedFileParts.StartsWith(dirName + "/", StringComparison.OrdinalIgnoreCase))
            {
                var parent = Path.GetDirectoryName(dir);
                combinedPath = Path.Combine(parent, normalizedFileParts);
            }
            else
            {
                combinedPath = Path.Combine(dir, normalizedFileParts);
            }

            combinedPath = Path.GetFullPath(combinedPath);
            
            if (File.Exists(combinedPath))
                return combinedPath;
        }
        return Path.GetFullPath(filePath);
    }


    /// <summary>
    /// Starts from the properties file's folder as project root. sonar.projectBaseDir replaces that
    /// root, and sonar.sources replaces the whole list with its comma-separated entries, with
    /// relative ones resolved against the root as set so far. A base dir line must therefore come
    /// before the sources line to affect them, and keys match only at the very start of a line.
    /// </summary>
    private List<string> GetSourceDirs(string propertiesPath)
    {
        string? projectRoot = Path.GetDirectoryName(propertiesPath);
        var result = new List<string> { projectRoot };
        var lines = File.ReadAllLines(propertiesPath);
        foreach (var line in lines)
        {
            if (line.StartsWith("sonar.projectBaseDir="))
            {
                var value = line.Split('=', 2)[1].Trim();
                if (!Path.IsPathRooted(value))
                    value = Path.Combine(Path.GetDirectoryName(propertiesPath), value);
                projectRoot = Path.GetFullPath(value);
                result[0] = projectRoot;
            }
            if (line.StartsWith("sonar.sources="))
            {
                var value = line.Split('=', 2)[1].Trim();
                var dirs = value.Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Trim())
                    .ToList();

                result = dirs.Select(p =>
                    {
                        if (!Path.IsPathRooted(p))
                            p = Path.Combine(projectRoot, p);
                        return Path.GetFullPath(p);
                    })
                    .ToList();
            }
        }
        // The list is empty only when sonar.sources held no non-empty entries; then src under the
        // root is used if it exists, otherwise the root itself.
        if (result.Count == 0)
        {
            var src = Path.Combine(projectRoot, "src");
            if (Directory.Exists(src))
                result.Add(src);
            else
                result.Add(projectRoot);
        }
        return result;
    }

    private async Task<List<LineCoverage>> GetLineCoverageAsync(string fileKey)
    {
        var lines = new List<LineCoverage>();
        var json = await _http.GetStringAsync($"/api/sources/lines?key={fileKey}");
        using var doc = JsonDocument.Parse(json);
        var root = doc.RootElement;
        var sources = root.GetProperty("sources");
        foreach (var line in sources.EnumerateArray())
        {
            int number = line.GetProperty("line").GetInt32();
            int hits = line.TryGetProperty("lineHits", out var h) ? h.GetInt32() : 0;
            int conditions = line.TryGetProperty("conditions", out var c) ? c.GetInt32() : 0;
            int coveredConditions = line.TryGetProperty("coveredConditions", out var cc) ? cc.GetInt32() : 0;
            // A line is executable only when the response includes lineHits for it. Lines without
            // it get Hits 0 and are left out of all counts and the exported report.
            lines.Add(new LineCoverage
            {
                LineNumber = number,
                Hits = hits,
                Executable = line.TryGetProperty("lineHits", out _)
            });
        }
        return lines;
    }
}
public class SonarCoverageFile
{
    public string FilePath { get; set; }
    public int LinesToCover { get; set; }
    public int CoveredLines { get; set; }
}
