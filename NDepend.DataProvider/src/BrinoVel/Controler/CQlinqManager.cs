/*
 * Turns free-text chat requests into CQLinq query strings tagged with a request kind, such as
 * "Metrics:from m in ...", or into a panel command for bare graph and matrix requests.
 * TryGetLinqFromQuery normalizes the text with FormatQuery and answers from the built-in cache,
 * then from the user cache. Failing both, it picks a kind by prefix and GetQuery builds the query
 * from the element name and kind words. AddToUserCache stores answers under the same normalized
 * key, and InitCaches and SaveCaches move the caches to and from JSON files.
 */
using NDepend.Analysis;
using NDepend.CodeModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BrinoVel.Controler
{
  class CQlinqManager
  {
    /// <summary>
    /// Keys are compared exactly as stored, so a key loaded from JSON is only found when it is
    /// already in FormatQuery's lowercased, space-collapsed form.
    /// </summary>
    Dictionary<string, string> m_BrinoVelCache = new Dictionary<string, string>();
    Dictionary<string, string> m_UserCache = new Dictionary<string, string>();

    /// <summary>
    /// Copies each character into arr and advances the write index newL by 1 unless diff is 0,
    /// which is the case for a space after a space; the next character then overwrites that slot.
    /// For any nonzero unsigned diff, the top bit of diff | -diff is set, which gives the 1.
    /// Example: "a  b" keeps 'a' and the first space, stays at 2 on the second space, then writes
    /// 'b' at index 2, giving "a b".
    /// </summary>
    public static string RemoveRedunduntSpaces(string s)
    {
      var arr = new char[s.Length];
      uint newL = 0U;
      char prev = '\0';
      for (int i = 0; i < s.Length; i++)
      {
        char val = s[i];

        arr[newL] = val;
        uint diff = 32U - val + (32U - prev);
        newL += (diff | ~diff + 1U) >> 31 & 1U;
        prev = val;
      }
      return new string(arr, 0, (int)newL);
    }

    /// <summary>
    /// Builds both the cache key and the text GetQuery parses: lowercase, trim, collapse spaces,
    /// cut whatever precedes a non-leading "summary of", "metrics of" or "audit of", and drop
    /// filler words. Example: "Show the Summary of the Foo method." becomes "summary foo method".
    /// </summary>
    string FormatQuery(string query)
    {
      string q = query;
      q = q.ToLower().Trim();
      q = RemoveRedunduntSpaces(q);
      int i = q.IndexOf(" summary of");
      if (i > 0) q = q.Substring(i + 1);
      i = q.IndexOf(" metrics of");
      if (i > 0) q = q.Substring(i + 1);
      i = q.IndexOf(" audit of");
      if (i > 0) q = q.Substring(i + 1);
      q = q.Replace(" of the ", " ");
      q = q.Replace(" of ", " ");
      q = q.Replace(" the ", " ");
      q = q.Replace(" about ", " ");
      if (q.StartsWith("the "))
      {
        q = q.Substring(4);
      }
      if (q.EndsWith(".")) q = q.Substring(0, q.Length - 1);
      return q;
    }

    /// <summary>
    /// Loads the built-in cache and the user cache from their files when they exist.
    /// </summary>
    public void InitCaches(string ixlaVelCacheFile, string userCacheFile)
    {
      if (File.Exists(ixlaVelCacheFile))
      {
        m_BrinoVelCache =
          Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(ixlaVelCacheFile));

      }
      if (File.Exists(userCacheFile))
      {
        m_UserCache =
          Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(userCacheFile));
      }
    }

    public void SaveCaches(string userCacheFile)
    {
      File.WriteAllText(userCacheFile, Newtonsoft.Json.JsonConvert.SerializeObject(m_UserCache));

    }

    /// <summary>
    /// Bare graph or matrix text returns a panel command. Otherwise the two words after the kind
    /// word are read and swapped when the first is an element kind. The result has the form
    /// "Kind:cqlinq": names with a dot match by FullName containment, others by exact lowercased
    /// SimpleName. Example: "metrics foo method" gives a "Metrics:" query over JustMyCode.Methods
    /// where the lowercased SimpleName equals "foo".
    /// </summary>
    string GetQuery(string query, string queryKind)
    {
      if (query.ToLower() == "graph project" || query.ToLower() == "graph projects"
        || query.ToLower() == "graph application" || query.ToLower() == "graph solution"
        || query.ToLower() == "graph") return "GoToPanel:DependencyGraph";
      else if (query.ToLower() == "matrix project" || query.ToLower() == "matrix projects"
        || query.ToLower() == "matrix application" || query.ToLower() == "matrix solution"
        || query.ToLower() == "matrix") return "GoToPanel:DependencyMatrix";
      else
      {
        string qlinq = null;
        string kindOfElement = null;
        string eltName = null;
        // Captured words can contain only word characters, dots, colons and hyphens, and that is
        // what gets pasted between the quotes of the built query.
        string pattern = queryKind.ToLower() + "\\s+([\\w.:-]+)\\s+([\\w.:-]+)";
        Match m = Regex.Match(query, pattern);
        if (m.Success && m.Groups.Count == 3)
        {
          eltName = m.Groups[1].Value;
          kindOfElement = m.Groups[2].Value;
          if (eltName == "method" || eltName == "type" || eltName == "class"
            || eltName == "project" || eltName == "namespace")
          {
            kindOfElement = m.Groups[1].Value;
            eltName = m.Groups[2].Value;
          }
          if (eltName.Contains("."))
          {
            if (kindOfElement == "method")
              return queryKind + ":from m in JustMyCode.Methods where m.FullName.ToLower().Contains(\""
                + eltName + "\") select new{m}";
            else if (kindOfElement == "type" || kindOfElement == "class")
              return queryKind + ":from t in JustMyCode.Types where t.FullName.ToLower().Contains(\""
                + eltName + "\") select new{t}";
            else if (kindOfElement == "namespace")
              return queryKind + ":from n in JustMyCode.Namespaces where n.FullName.ToLower().Contains(\""
                + eltName + "\") select new{n}";
            else if (kindOfElement == "project")
              return queryKind + ":from p in JustMyCode.Projects where p.FullName.ToLower().Contains(\""
                + eltName + "\") select new{p}";
          }
          else
          {
            if (kindOfElement == "method")
              return queryKind + ":from m in JustMyCode.Methods where m.SimpleName.ToLower()==\""
                + eltName + "\" select new{m}";
            else if (kindOfElement == "type" || kindOfElement == "class")
              return queryKind + ":from t in JustMyCode.Types where t.SimpleName.ToLower()==\""
                + eltName + "\" select new{t}";
            else if (kindOfElement == "namespace")
              return queryKind + ":from n in JustMyCode.Namespaces where n.SimpleName.ToLower()==\""
                + eltName + "\" select new{n}";
            else if (kindOfElement == "project")
              return queryKind + ":from p in JustMyCode.Projects where p.SimpleName.ToLower()==\""
                + eltName + "\" select new{p}";

          }
        }
        else
        {
          // With a single word after the kind, the query searches all code elements rather than
          // one element kind.
          pattern = queryKind.ToLower() + "\\s+([\\w.:-]+)";
          m = Regex.Match(query, pattern);
          if (m.Success && m.Groups.Count == 2)
          {
            eltName = m.Groups[1].Value;
            if (eltName.Contains("."))
            {
              return queryKind + ":from element in JustMyCode.CodeElements where element.FullName.ToLower().Contains(\""
                + eltName + "\") select new{element}";
            }
            else
            {
              return queryKind + ":from element in JustMyCode.CodeElements where element.SimpleName.ToLower()==\""
                + eltName + "\" select new{element}";
            }
          }
        }

        // Reached when the words match but the kind word is not method, type, class, namespace or
        // project, or when neither pattern matches.
        return qlinq;

      }
    }

    /// <summary>
    /// Greetings are checked first, then the built-in cache, which wins over the user cache for the
    /// same key. After that, the first kind in array order that prefixes the text is used; "infos",
    /// "info", "summary" and "resume" are rewritten to "description" so the text and kind agree.
    /// Example: "summary foo method" becomes "description foo method". Text with no known prefix
    /// gives null.
    /// </summary>
    public string TryGetLinqFromQuery(string query)
    {
      string q = FormatQuery(query);

      if (q == "hello" || q == "hello!" || q == "hi" || q == "hi!") return "hello";
      else if (m_BrinoVelCache.ContainsKey(q)) return m_BrinoVelCache[q];
      else if (m_UserCache.ContainsKey(q)) return m_UserCache[q];
      else
      {
        string[] queryKinds = new string[] { "Metrics", "Graph", "Matrix", "Audit", "Fix", "Description", "Resume", "Summary", "Infos", "Info" };
        foreach (var qk in queryKinds)
        {
          string kind = qk;
          if (q.StartsWith(qk.ToLower()))
          {
            if (q.StartsWith("infos"))
            {
              q = "description" + q.Substring(5);
              kind = "Description";
            }
            if (q.StartsWith("info"))
            {
              q = "description" + q.Substring(4);
              kind = "Description";
            }
            if (q.StartsWith("summary"))
            {
              q = "description" + q.Substring(7);
              kind = "Description";
            }
            if (q.StartsWith("resume"))
            {
              q = "description" + q.Substring(6);
              kind = "Description";
            }
            return GetQuery(q, kind);
          }
        }
        return null;
      }
    }

    /// <summary>
    /// The key goes through FormatQuery, so requests that normalize alike share one entry, and an
    /// existing entry is overwritten. Only the in-memory cache changes until SaveCaches is called.
    /// </summary>
    public void AddToUserCache(string userQuery, string cqlinqQuery)
    {
      string q = FormatQuery(userQuery);
      m_UserCache[q] = cqlinqQuery;
    }
  }
}
