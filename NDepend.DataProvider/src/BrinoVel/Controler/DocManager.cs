/*
 * Maps documentation topic keywords to help page addresses and returns the pages named by the
 * words of a request. Init fills the shared static table, and GetDocLinks finds nothing until Init
 * has run.
 */
using NDepend.Analysis;
using NDepend.UI;
using System;
using System.Collections.Generic;

namespace BrinoVel.Controler
{
  static class DocManager
  {
    /// <summary>
    /// Keys are lowercase single words, to match the trimmed, lowercased tokens that GetDocLinks
    /// looks up.
    /// </summary>
    static Dictionary<string, string> m_docLinks = new Dictionary<string, string>();

    public static void Init()
    {
      // The guard makes repeated Init calls harmless; without it, Dictionary.Add would throw on
      // the first key already present. Several synonyms, such as "trend" and "trends" or "sonar"
      // and "sonarqube", map to the same page.
      if (m_docLinks.Count == 0)
      {
        m_docLinks.Add("debt", "https://www.analysis-vendor.example/documentation/technical-debt");
        m_docLinks.Add("start", "https://www.analysis-vendor.example/documentation/getting-started-with-ixlavel");
        m_docLinks.Add("report", "https://www.analysis-vendor.example/documentation/customize-ixlavel-report");
        m_docLinks.Add("reporting", "https://www.analysis-vendor.example/documentation/customize-ixlavel-report");
        m_docLinks.Add("metrics", "https://www.analysis-vendor.example/documentation/code-metrics");
        m_docLinks.Add("jenkins", "https://www.analysis-vendor.example/documentation/jenkins-integration-ixlavel");
        m_docLinks.Add("hudson", "https://www.analysis-vendor.example/documentation/hudson-integration-ixlavel");
        m_docLinks.Add("tfs", "https://www.analysis-vendor.example/documentation/microsoft-tfs-integration-ixlavel");
        m_docLinks.Add("standards", "https://www.analysis-vendor.example/documentation/coding-standards");
        m_docLinks.Add("monitor", "https://www.analysis-vendor.example/documentation/build-monitor");
        m_docLinks.Add("projectmaker", "https://www.analysis-vendor.example/documentation/project-maker");
        m_docLinks.Add("exclude", "https://www.analysis-vendor.example/documentation/exclude-files");
        m_docLinks.Add("positives", "https://www.analysis-vendor.example/documentation/ixlavel-false-positives");
        m_docLinks.Add("rules", "https://www.analysis-vendor.example/ixlavel-rules.html");
        m_docLinks.Add("cqlinq", "https://www.analysis-vendor.example/documentation/cqlinq-syntax");
        m_docLinks.Add("graph", "https://www.analysis-vendor.example/documentation/ixlavel-dependency-graph");
        m_docLinks.Add("matrix", "https://www.analysis-vendor.example/documentation/dependency-structure-matrix-dsm");
        m_docLinks.Add("trends", "https://www.analysis-vendor.example/documentation/trend-monitoring");
        m_docLinks.Add("trend", "https://www.analysis-vendor.example/documentation/trend-monitoring");
        m_docLinks.Add("diff", "https://www.analysis-vendor.example/documentation/code-diff-in-ixlavel");
        m_docLinks.Add("gate", "https://www.analysis-vendor.example/documentation/quality-gates");
        m_docLinks.Add("gates", "https://www.analysis-vendor.example/documentation/quality-gates");
        m_docLinks.Add("sonarqube", "https://www.analysis-vendor.example/documentation/sonarqube-integration-ixlavel");
        m_docLinks.Add("sonar", "https://www.analysis-vendor.example/documentation/sonarqube-integration-ixlavel");
      }
    }
    /// <summary>
    /// Each token is trimmed and lowercased before lookup, so " Gates" matches "gates". Tokens are
    /// checked independently and duplicates are kept, so the tokens "gate" and "gates" add the same
    /// page twice. Unknown tokens add nothing, so the list can be empty.
    /// </summary>
    public static List<string> GetDocLinks(string[] tokens)
    {
      List<string> links = new List<string>();
      foreach (var t in tokens)
      {
        if (m_docLinks.ContainsKey(t.Trim().ToLower()))
          links.Add(m_docLinks[t.Trim().ToLower()]);
      }
      return links;
    }

  }
}
