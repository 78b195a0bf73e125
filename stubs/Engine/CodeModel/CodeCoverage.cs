// Stand-in for the engine's coverage import (NDepend.Core.CodeModelImpl): reads the coverage files a
// project names (<CoverageFiles>, Cobertura XML such as the SonarQube export writes: class elements
// with a filename, line elements with a number and hits) and sets on each method the lines of its
// body that were hit and not hit; the containers sum them (NodeBase.NbLinesOfCodeCovered).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace NDepend.Core.CodeModelImpl
{
    public static class CodeCoverage
    {
        public static void Import(NodeApplication codeBase, IEnumerable<string> coverageFiles)
        {
            // File path -> line number -> hit.
            var hits = new Dictionary<string, Dictionary<uint, bool>>();
            foreach (var coverageFile in coverageFiles.Where(System.IO.File.Exists))
            {
                var doc = XDocument.Load(coverageFile);
                var sources = doc.Descendants("source").Select(s => s.Value.Trim()).Append(System.IO.Path.GetDirectoryName(coverageFile)).ToList();
                foreach (var c in doc.Descendants("class"))
                {
                    var name = (string)c.Attribute("filename") ?? "";
                    var path = System.IO.Path.GetFullPath(System.IO.Path.IsPathRooted(name) ? name : sources.Select(s => System.IO.Path.Combine(s, name)).FirstOrDefault(System.IO.File.Exists) ?? System.IO.Path.Combine(sources.Last(), name));
                    if (!hits.TryGetValue(path, out var lines)) hits[path] = lines = new Dictionary<uint, bool>();
                    foreach (var line in c.Descendants("line"))
                    {
                        var number = (uint?)line.Attribute("number") ?? 0;
                        lines[number] = (lines.TryGetValue(number, out var hit) && hit) || ((long?)line.Attribute("hits") ?? 0) > 0;
                    }
                }
            }
            if (hits.Count == 0) return;
            codeBase.m_CoverageDataAvailable = true;
            foreach (var method in codeBase.RecursiveNodes().OfType<NodeMethod>().Where(m => m.SourceFileDeclAvailable))
            {
                var decl = method.ListOfSourceFileDecl[0];
                if (!hits.TryGetValue(decl.SourceFileImpl.FilePathString, out var lines)) continue;
                var body = lines.Where(kv => kv.Key >= decl.Line && kv.Key <= decl.EndLine).ToList();
                method.m_NbLinesOfCodeCovered = (uint)body.Count(kv => kv.Value);
                method.m_NbLinesOfCodeNotCovered = (uint)body.Count(kv => !kv.Value);
            }
        }
    }
}
