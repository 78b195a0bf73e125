using BrinoVel.Controler;
using BrinoVel.Controler.Models;
using BrinoVel.Utils;
using NDepend;
using NDepend.Analysis;
using NDepend.Analysis.AnalysisDiff;
using NDepend.Analysis.Trend;
using NDepend.CodeModel;
using NDepend.CodeModel.WebQuery;
using NDepend.Core;
using NDepend.Core.AnalysisImpl;
using NDepend.Core.AnalysisResultImpl;
using NDepend.Core.AreasImpl;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeQueryImpl;
using NDepend.Core.CoreHelpers;
using NDepend.Core.NotificationsImpl;
using NDepend.Core.ProjectImpl;
using NDepend.Core.ResourceImpl;
using NDepend.Core.UI;
using NDepend.Core.UIProvidersLink.NavigationImpl;
using NDepend.Core.UIProvidersLink.SuggestionsImpl;
using NDepend.Core.UIProvidersLink.TreeMapImpl;
using NDepend.Data;
using NDepend.Diagram;
using NDepend.Factories;
using NDepend.Issue;
using NDepend.Path;
using NDepend.Project;
using NDepend.Proxy.CodeQuery;
using NDepend.RuleManager;
using NDepend.UI;
using NDepend.UI.Base;
using NDepend.UI.DockableElts;
using NDepend.UI.Panels.Matrix;
using NDepend.UI.Panels.Matrix.Header;
using NDepend.UI.Panels.Matrix.SessionContext;
using NDepend.UI.Panels.Matrix.SubMatrix;
using NDepend.UI.Providers.File;
using NDepend.UI.Providers.TreeMap;
using NDepend.UI.Top;
using NDepend.UI.UIProvidersLink;
using NDepend.Util;
using NDepend.Web.WSCommon;
using System;
using System.Collections.Generic;
using XDepend;
using GalveNo.API;
using GalveNo.API.Application;
using GalveNo.API.CodeModel;
using GalveNo.API.Common;
using GalveNo.API.Issue;
using GalveNo.CodeModel;

namespace NDepend.Data.Providers
{
    public partial class XDataProvider
    {

        #region Singleton

        private static XDataProvider m_Instance = null;

        #endregion

        #region Methods

        public void GetAllQualityGatesDesc(Action<Dictionary<String, String>> action)
        {
            Dictionary<string, string> qualityGateResult = new Dictionary<string, string>();

            // Keyed by gate name, so a later gate with the same name overwrites an earlier one.
            foreach (var qg in IssuesSet.AllQualityGates)
            {
                qualityGateResult[qg.Name] = NDepend.Core.AnalysisImpl.AnalysisLogging.LogStringFormatter.GetQualityGateThatFailDesc(qg);
            }

            action?.Invoke(qualityGateResult);
        }

        /// <summary>
        /// The action is always invoked. If the project fails to load, it gets an empty list and an
        /// empty string, and the string also stays empty when no most recent result exists.
        /// </summary>
        public void GetAllAnalysis(string path, Action<List<string>, string> action)
        {
            List<string> analysisResultsRefs = new List<string>();
            string result = "";

            if (NDepend.Core.ProjectImpl.ProjectHelper.TryLoadProjectFromFile(path.ToAbsoluteFilePath(), out var projectRef, out var loadProblem))
            {
                NDepend.Helpers.IReadOnlyList<NDepend.Analysis.IAnalysisResultRef> anResults = projectRef.GetAvailableAnalysisResultsRefs();

                foreach (var analysisResult in anResults)
                {
                    analysisResultsRefs.Add(analysisResult.AnalysisResultFilePath.ToString());
                }

                if (projectRef.TryGetMostRecentAnalysisResultRef(out var ar))
                {
                    result = ar.AnalysisResultFilePath.ToString();
                }
            }

            action?.Invoke(analysisResultsRefs, result);
        }

        public List<CCAnalysis> GetAllProjectAnalysis()
        {
            List<CCAnalysis> analysis = new List<CCAnalysis>();

            var anResults = m_Kernel.Session.State.CurrentProject.GetAvailableAnalysisResultsRefs();

            foreach (var analysisResult in anResults)
            {
               // The long date string follows the current culture, so the label text differs
               // between machines.
               var test = new CCAnalysis(analysisResult.Date.ToLongDateString(), analysisResult.AnalysisResultFilePath.ToString());

                analysis.Add(test);
            }

            return analysis;
        }

        /// <summary>
        /// A rule missing from the current issues set is looked up in the older set of the diff, so
        /// a rule removed in the newer analysis still reports its earlier state. A rule in neither
        /// set, or with no diff, counts as not violated.
        /// </summary>
        public bool IsViolatedRule(IRule rule)
        {
            // Deal with Rule removed in the newer analysis
            if (IssuesSet.IsRulePresent(rule))
                return IssuesSet.IsViolated(rule);
            else if (IssuesSetDiff != null && IssuesSetDiff.OlderIssuesSet != null && IssuesSetDiff.OlderIssuesSet.IsRulePresent(rule))
                return IssuesSetDiff.OlderIssuesSet.IsViolated(rule);

            return false;
        }
        #endregion

        #region Event

        private void AsyncComputer_OnJustMyCodeComputed(NDepend.Core.CodeQueryImpl.InternalAPI.JustMyCodeBoth obj)
        {
        }
        /// <summary>
        /// Handles only the issues computed while the core is still starting up; any later
        /// computation is ignored here.
        /// </summary>
        void OnIssuesComputedHandler(NDepend.Issue.IIssuesSet issuesSet, NDepend.Issue.IIssuesSetDiff issuesSetDiff)
        {
            if (m_Kernel.App.Status != NDepend.UI.Base.KernelInterface.AppStatus.CoreStartingUp)
            {
                return;
            }
            // The session takes the issues before the provider and the matrix, graph and AI
            // controllers are built, and listeners are told last, after all of these exist.
            m_Kernel.Session.Issues.OnIssuesComputed(issuesSet, issuesSetDiff);

            GetInstance().InitIssues(issuesSet, issuesSetDiff);

            // The sub-matrix and header controllers from the out parameters are not kept.
            m_MatrixControler = new MatrixController(m_Kernel, null, out var subMatrixControler, out var headerControlHorizontal, out var headerControlVertical);

            m_MatrixControler.SessionContextMatrixController.SetUndoMatrixItems(new List<SessionContextStateMatrixItem>(), null);

            m_GraphController = new Proxy.Graph.GraphController();

            m_AIController = new AIControler(m_Kernel);


            m_ProxyNotifications.IssuesComputed(GetDashboardData(true));
        }
        #endregion


        public void SaveQuery(IXQuery query)
        {
        }

        private static readonly string[] SupportedDateFormats =
        {
            "M/d/yyyy h:mm:ss tt",
            "MM/dd/yyyy hh:mm:ss tt",
            "dd.MM.yyyy HH:mm:ss",
            "d.M.yyyy HH:mm:ss",
            "yyyy-MM-dd HH:mm:ss",
            "yyyy-MM-ddTHH:mm:ss"
        };
    }
}
