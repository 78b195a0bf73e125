/*
 * Builds canned example chats from the analyzed application to show request texts next to the
 * answers the chat gives. Each sample pairs user messages with reply messages that hold a CQLinq
 * query, either prefixed with a kind such as "Audit:" or "Graph:" in the form CQlinqManager
 * returns, or unprefixed for plain queries. Init builds every sample from the current application
 * and stores it by name; GetSamples and GetSample read them back. Most samples embed real method,
 * type or project names from the application, so the example fits the user's own code.
 */
using NDepend.Core.CodeModelImpl;
using System;
using System.Collections.Generic;
using BrinoVel.Model;
using System.Linq;

namespace BrinoVel.Controler
{
  class SamplesManager
  {
    /// <summary>
    /// Keyed by chat name and empty until Init runs.
    /// </summary>
    Dictionary<string, BrinoVelChat> m_Samples = new Dictionary<string, BrinoVelChat>();

    /// <summary>
    /// Each dictionary key equals the name passed to the matching BrinoVelChat, so GetSample can
    /// find a chat by its name. Calling Init again replaces every sample.
    /// </summary>
    public void Init(NodeApplication nodeApplication)
    {
      m_Samples["NDependSample_Query Code"] = GetQueriesSample(nodeApplication);
      m_Samples["NDependSample_Audit Code"] = GetAuditSample(nodeApplication);
      m_Samples["NDependSample_Code Metrics"] = GetMetricsSample(nodeApplication);
      m_Samples["NDependSample_Code Fix"] = GetFixSample(nodeApplication);
      m_Samples["NDependSample_Graphs"] = GetGraphsSample(nodeApplication);
      m_Samples["NDependSample_Code Summary"] = GetSummarySample(nodeApplication);
      m_Samples["NDependSample_Issues"] = GetIssuesSample(nodeApplication);
      m_Samples["NDependSample_Statistics"] = GetStatisticsSample(nodeApplication);
      m_Samples["NDependSample_Code Changes"] = GetChangesSample(nodeApplication);
      

    }

    public List<BrinoVelChat> GetSamples()
    {
      return m_Samples.Values.ToList();
    }

    /// <summary>
    /// An unknown name gives null instead of throwing.
    /// </summary>
    public BrinoVelChat? GetSample(string sampleName)
    {
      if (m_Samples.ContainsKey(sampleName)) return m_Samples[sampleName];
      else return null;
    }

    /// <summary>
    /// The user and reply builders differ only in Kind; both keep their text in Query, which for a
    /// reply is the answer query itself.
    /// </summary>
    AIMessage GeUserMessage(string query)
    {
      var aimessage = new AIMessage();
      aimessage.Kind = MessageKind.Query;
      aimessage.Query = query;
      return aimessage;
    }

    AIMessage GetBotMessage(string query)
    {
      var aimessage = new AIMessage();
      aimessage.Kind = MessageKind.Reply;
      aimessage.Query = query;
      return aimessage;
    }

    /// <summary>
    /// Holds two fixed exchanges whose answers are plain CQLinq with no kind prefix.
    /// </summary>
    BrinoVelChat GetQueriesSample(NodeApplication nodeApplication)
    {
      var chat = new BrinoVelChat("NDependSample_Query Code");
      chat.Description = "Query your code using a natural language.";
      chat.IsSample = true;

      chat.Messages.Add(GeUserMessage("most complex methods"));
      string q = "(from m in Methods orderby m.CyclomaticComplexity descending select new {m,m.CyclomaticComplexity}).Take(20)";
      chat.Messages.Add(GetBotMessage(q));

      chat.Messages.Add(GeUserMessage("methods where loc more than 100"));
      q = "from m in Methods where m.NbLinesOfCode>100 select new {m,m.NbLinesOfCode}";
      chat.Messages.Add(GetBotMessage(q));


      return chat;
    }

    BrinoVelChat GetStatisticsSample(NodeApplication nodeApplication)
    {
      var chat = new BrinoVelChat("NDependSample_Statistics");
      chat.Description = "Get some useful statistics about your code base.";
      chat.IsSample = true;

      chat.Messages.Add(GeUserMessage("most 10 big types"));
      string q = "(from t in Types where !t.IsGlobal orderby t.NbLinesOfCode descending select new {t,t.NbLinesOfCode}).Take(10)";
      chat.Messages.Add(GetBotMessage(q));

      chat.Messages.Add(GeUserMessage("top 10 buggy methods"));
      // Ranks methods by the count of all their issues and shows that count in a column named
      // Issues.
      q = "(from m in Methods orderby m.AllIssues().Count() descending select new {m,Issues=m.AllIssues().Count()}).Take(10)";
      chat.Messages.Add(GetBotMessage(q));
      return chat;
    }

    BrinoVelChat GetChangesSample(NodeApplication nodeApplication)
    {
      var chat = new BrinoVelChat("NDependSample_Code Changes");
      chat.Description = "Explore diff changes in your code base.";
      chat.IsSample = true;

      chat.Messages.Add(GeUserMessage("changed methods"));
      string q = "from m in Methods where m.WasChanged() select new {m,m.NbLinesOfCode}";
      chat.Messages.Add(GetBotMessage(q));

      chat.Messages.Add(GeUserMessage("methods where complexity increased"));
      // OlderVersion() is tested for null first, so methods absent from the older version are
      // dropped before their old complexity is read.
      q = "from m in Methods where m.OlderVersion()!=null && m.OlderVersion().CyclomaticComplexity<m.CyclomaticComplexity " +
        "  select new {m,OldComplexity=m.OlderVersion().CyclomaticComplexity,NewComplexity=m.CyclomaticComplexity}";
      chat.Messages.Add(GetBotMessage(q));
      return chat;
    }

    BrinoVelChat GetAuditSample(NodeApplication nodeApplication)
    {
      var chat = new BrinoVelChat("NDependSample_Audit Code");
      chat.Description = "Audit your projects, namespaces, types or methods.";
      chat.IsSample = true;

      // get a method where CC>15
      var methods = nodeApplication.ChildMethods.Where(m => m.CyclomaticComplexity > 15);
      string qt = "";
      NDepend.CodeModel.IMethod selected = null;
      if (methods.Count() > 0) selected = methods.First();
      else if (nodeApplication.ChildMethods.Count() > 0) selected = nodeApplication.ChildMethods.First();

      // FormatQuery turns "audit the foo method" into "audit foo method", for which CQlinqManager
      // builds a lowercased SimpleName match, while this sample answer matches the exact FullName.
      qt = "audit the " + selected.SimpleName + " method";
      chat.Messages.Add(GeUserMessage(qt));

      string q = "Audit:from m in Methods where m.FullName==\"" + selected.FullName + "\" select new {m}";
      chat.Messages.Add(GetBotMessage(q));
      return chat;
    }

    BrinoVelChat GetFixSample(NodeApplication nodeApplication)
    {
      var chat = new BrinoVelChat("NDependSample_Code Fix");
      chat.Description = "Fix your projects, namespaces, types or methods.";
      chat.IsSample = true;

      // get a method where CC>25
      var methods = nodeApplication.ChildMethods.Where(m => m.CyclomaticComplexity > 25);
      string qt = "";
      NDepend.CodeModel.IMethod selected = null;
      if (methods.Count() > 0) selected = methods.First();
      else if (nodeApplication.ChildMethods.Count() > 0) selected = nodeApplication.ChildMethods.First();

      qt = "how to fix the " + selected.SimpleName + " method";
      chat.Messages.Add(GeUserMessage(qt));

      string q = "Fix:from m in Methods where m.FullName==\"" + selected.FullName + "\" select new {m}";
      chat.Messages.Add(GetBotMessage(q));


      return chat;
    }

    BrinoVelChat GetIssuesSample(NodeApplication nodeApplication)
    {
      var chat = new BrinoVelChat("NDependSample_Issues");
      chat.Description = "Get useful infos about the code base issues.";
      chat.IsSample = true;

      // get a method where Loc is high
      var methods = nodeApplication.ChildMethods.OrderByDescending(m => m.NbLinesOfCode);
      string qt = "";
      NDepend.CodeModel.IMethod selected = null;
      if (methods.Count() > 0) selected = methods.First();
      else if (nodeApplication.ChildMethods.Count() > 0) selected = nodeApplication.ChildMethods.First();

      qt = "issues in the " + selected.SimpleName + " method";
      chat.Messages.Add(GeUserMessage(qt));

      // The second from clause flattens the method's issues, giving one row per issue together
      // with its debt.
      string q = "from m in Methods where m.FullName==\"" + selected.FullName + "\" from i in m.AllIssues() select new {i,i.Debt}";
      chat.Messages.Add(GetBotMessage(q));


      return chat;
    }

    BrinoVelChat GetMetricsSample(NodeApplication nodeApplication)
    {
      var chat = new BrinoVelChat("NDependSample_Code Metrics");
      chat.Description = "Get useful metrics about your code base.";
      chat.IsSample = true;

      // get a method where CC>15
      var methods = nodeApplication.ChildMethods.Where(m => m.CyclomaticComplexity > 15);
      string qt = "";
      NDepend.CodeModel.IMethod selected = null;
      if (methods.Count() > 0) selected = methods.First();
      else if (nodeApplication.ChildMethods.Count() > 0) selected = nodeApplication.ChildMethods.First();

      qt = "metrics of the " + selected.SimpleName + " method";
      chat.Messages.Add(GeUserMessage(qt));

      // The "Metrics:" prefix is the kind CQlinqManager assigns to this text once FormatQuery has
      // reduced it to "metrics foo method".
      string q = "Metrics:from m in Methods where m.FullName==\"" + selected.FullName + "\" select new {m}";
      chat.Messages.Add(GetBotMessage(q));

      return chat;
    }

    BrinoVelChat GetSummarySample(NodeApplication nodeApplication)
    {
      var chat = new BrinoVelChat("NDependSample_Code Summary");
      chat.Description = "Get a summary of your projects, namespaces, types or methods.";
      chat.IsSample = true;

      // get a method where CC>15
      var methods = nodeApplication.ChildMethods.Where(m => m.CyclomaticComplexity > 15);
      string qt = "";
      NDepend.CodeModel.IMethod selected = null;
      if (methods.Count() > 0) selected = methods.First();
      else if (nodeApplication.ChildMethods.Count() > 0) selected = nodeApplication.ChildMethods.First();

      // FormatQuery and the "summary" rewrite turn this text into "description foo method", which
      // is why the answer carries the Description kind.
      qt = "summary of the " + selected.SimpleName + " method";
      chat.Messages.Add(GeUserMessage(qt));

      string q = "Description:from m in Methods where m.FullName==\"" + selected.FullName + "\" select new {m}";
      chat.Messages.Add(GetBotMessage(q));

      // get a type where Loc>50
      var types = nodeApplication.ChildTypes.Where(t => t.NbLinesOfCode > 50);
      string qt2 = "";
      NDepend.CodeModel.IType selectedt = null;
      if (types.Count() > 0) selectedt = types.First();
      else if (nodeApplication.ChildTypes.Count() > 0) selectedt = nodeApplication.ChildTypes.First();

      qt2 = "summary of the " + selectedt.Name + " type";
      chat.Messages.Add(GeUserMessage(qt2));

      string q2 = "Description:from t in Types where t.FullName==\"" + selectedt.FullName + "\" select new {t}";
      chat.Messages.Add(GetBotMessage(q2));

      return chat;
    }

    BrinoVelChat GetGraphsSample(NodeApplication nodeApplication)
    {
      var chat = new BrinoVelChat("NDependSample_Graphs");
      chat.Description = "Get a dependency graph or a dependendecy matrix of your code elements.";
      chat.IsSample = true;

      // get a project first
      if (nodeApplication.GetListOfApplicationProjects().Count() > 0)
      {
        var project = nodeApplication.GetListOfApplicationProjects().First();
        chat.Messages.Add(GeUserMessage("graph of the " + project.m_Name + " project"));
        string q = "Graph:from p in Projects where p.Name==\"" + project.m_Name + "\" select new {p}";
        chat.Messages.Add(GetBotMessage(q));

        chat.Messages.Add(GeUserMessage("matrix of the " + project.m_Name + " project"));
        string q2 = "Matrix:from p in Projects where p.Name==\"" + project.m_Name + "\" select new {p}";
        chat.Messages.Add(GetBotMessage(q2));
      }

      return chat;
    }
  }
}
