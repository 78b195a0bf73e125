/*
 * Serves code-model data to a client UI through callbacks: metric sheets for single code elements,
 * dependency-graph payloads, round-trips between element ids and scoped full-name strings, and
 * treemap sessions. Code elements are looked up by integer id in the shared allnodes dictionary,
 * and ids missing from it are skipped or answered with null rather than raising. Issue and debt
 * figures come from IssuesSet and fall back to "0" or an empty string when it is null. Graphs are
 * built by m_GraphController, and treemaps live in TreemapControllers under ids handed out by
 * CreateTreemap. Every other treemap method does nothing for an id that CreateTreemap has not
 * registered, so CreateTreemap must be called first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.TechnicalDebt;
using NDepend.UI.ExternalApplicationAccess;
using NDepend.UI.Panels.DependencyMatrix;
using NDepend.UI.Panels.Diagram;
using NDepend.UI.Panels.MetricRules;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.API.Graph;
using NDepend.Proxy;
using NDepend.Proxy.Graph;
using NDepend.Analysis;
using NDepend.Base;
using NDepend.UI.Top.Startup;
using NDepend.UI.Top.KernelImpl;
using NDepend.Product.Activation;
using NDepend.Product.KernelInterface;
using NDepend.Product.Server;
using NDepend.UI.Base.KernelInterface;
using NDepend.CodeModel;
using NDepend.Core.CodeModelImpl;
using NDepend.Issue;
using NDepend.Proxy.Util.Extensions;
using NDepend.Proxy.Util;
using NDepend.Data.Providers;
using GalveNo.API.Treemap;
using NDepend.Proxy.Graph.Treemap;
using NDepend.UI.Panels.Treemap;
using NDepend.UI.Panels.Treemap.Base;
using NDepend.Data;
using NDepend.UI.Base.UserControls;
using NDepend.UI.Panels.Treemap.MetricView;
using GalveNo.API.Licensing;


namespace NDepend.Data.Providers
{
    public partial class XDataProvider 
    {
        /// <summary>
        /// Builds a CCMetricData for the element with this id and passes it to the callback. Values
        /// are stored as display strings, sorted into implementation, design, issue and coverage
        /// dictionaries. The callback receives null instead of data for an unknown id, for an issue
        /// node, and for framework or third-party code.
        /// </summary>
        public void GetMetrics(int nodeBase, Action<CCMetricData> action)
        {
            CCMetricData tempData = new CCMetricData();
            // An id that is not in allnodes falls through to the else branch, which invokes the
            // callback with null.
            if (allnodes.ContainsKey(nodeBase))
            {
                NodeBase result = allnodes[nodeBase];
                // Issue nodes and framework code return early with null, so the caller must handle
                // null both here and for unknown ids.
                if (result is IImportedIssue || result is IIssue || result.IsInFrameworkProject || result.IsFrameworkProject)
                {
                    action?.Invoke(null);
                    return;
                }

                // Only the first source declaration supplies the file. If the element has no
                // declaration, or that declaration has no SourceFile, FilePath and FileName are
                // left unset.
                if (result.SourceDecls != null && result.SourceDecls.Any() && result.SourceDecls.First().SourceFile != null)
                {
                    tempData.FilePath = result.SourceDecls.First().SourceFile.FilePathString;
                    tempData.FileName = result.SourceDecls.First().SourceFile.FileName;
                }

                tempData.Kind = XDataProvider.GetKindOfElement(result);
                tempData.NodeBaseProxy = XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(result);
                tempData.IsThirdParty = result.IsFrameworkProject || result.IsInFrameworkProject;
                tempData.ImplementationData["LOC"] = result.NbLinesOfCode.ToString();
                // A missing comment percentage becomes 0 through GetValueOrDefault. Math.Round
                // with no mode rounds halves to even, so 12.5 shows as "12" and 13.5 as "14".
                tempData.ImplementationData["Comments"] = Math.Round(result.PercentageComment.GetValueOrDefault(), 0).ToString();
                // "EC" holds the number of nodes this element uses, and "AC" holds the number of
                // nodes that use it. Either one is "0" when its sequence is null.
                tempData.DesignData["EC"] = (result.NodesThatIUse != null) ? result.NodesThatIUse.Count().ToString() : "0";
                tempData.DesignData["AC"] = (result.NodesWhichUseMe != null) ? result.NodesWhichUseMe.Count().ToString() : "0";
                // The result of the "as" cast is passed straight on. Both helpers return an empty
                // string when IssuesSet is null.
                tempData.IssuesData["debt"] = GetDebtForCodeElement(result as ICodeElement);
                tempData.IssuesData["rating"] = GetDebtRatingForCodeElement(result as ICodeElement);
                // Each count enumerates AllIssuesIn again, once for the total and once per
                // severity. Blocker issues are counted only in the total, not in any of the four
                // severity keys.
                tempData.IssuesData["issues"] = (IssuesSet == null) ? "0" : IssuesSet.AllIssuesIn(result).Count().ToString();
                tempData.IssuesData["critical"] = (IssuesSet == null) ? "0" : IssuesSet.AllIssuesIn(result).Where(i => i.Severity == Severity.Critical).Count().ToString();
                tempData.IssuesData["high"] = (IssuesSet == null) ? "0" : IssuesSet.AllIssuesIn(result).Where(i => i.Severity == Severity.High).Count().ToString();
                tempData.IssuesData["medium"] = (IssuesSet == null) ? "0" : IssuesSet.AllIssuesIn(result).Where(i => i.Severity == Severity.Medium).Count().ToString();
                tempData.IssuesData["low"] = (IssuesSet == null) ? "0" : IssuesSet.AllIssuesIn(result).Where(i => i.Severity == Severity.Low).Count().ToString();

                // Each kind-specific block below tests its own "as" cast, so a node only gets the
                // extra keys for the classes it actually is. A node that matched more than one
                // cast would have shared keys overwritten by the later block.
                NodeProject project = result as NodeProject;
                if (project != null)
                {
                    tempData.ImplementationData["NbPackages"] = project.NbPackages.ToString();
                    tempData.ImplementationData["NbTypes"] = project.NbTypes.ToString();
                    tempData.ImplementationData["NbMethods"] = project.NbMethods.ToString();
                    tempData.ImplementationData["Maintainability"] = project.m_MaintainabilityIndex.ToString();
                    // Abstractness is rounded to two places, so 0.456 becomes "0.46", printed with
                    // the current culture's decimal separator. Instability is printed unrounded.
                    tempData.DesignData["Abstractness"] = Math.Round(project.Abstractness.GetValueOrDefault(), 2).ToString();
                    tempData.DesignData["Instability"] = project.Instability.ToString();
                    tempData.CoverageData["Covered"] = project.NbLinesOfCodeCovered.ToString();
                    // Coverage percent is rounded to a whole number and suffixed with "%", so 72.6
                    // becomes "73%". A missing value shows as "0%".
                    tempData.CoverageData["CoveragePercent"] = Math.Round(project.PercentageCoverage.GetValueOrDefault(), 0).ToString() + "%";
                }

                NodePackage pack = result as NodePackage;
                if (pack != null)
                {
                    tempData.ImplementationData["NbTypes"] = pack.NbTypes.ToString();
                    tempData.ImplementationData["NbMethods"] = pack.NbMethods.ToString();
                    tempData.ImplementationData["Maintainability"] = pack.m_MaintainabilityIndex.ToString();
                    tempData.CoverageData["Covered"] = pack.NbLinesOfCodeCovered.ToString();
                    tempData.CoverageData["CoveragePercent"] = Math.Round(pack.PercentageCoverage.GetValueOrDefault(), 0).ToString() + "%";
                    // Project is the name of the nearest Assembly ancestor. This line assumes such
                    // an ancestor exists.
                    tempData.Project = pack.GetParentOfKind(KindOfNode.Assembly).m_Name; ;
                }

                NodeType type = result as NodeType;
                if (type != null)
                {
                    tempData.ImplementationData["NbFields"] = type.NbFields.ToString();
                    tempData.ImplementationData["NbMethods"] = type.NbMethods.ToString();
                    tempData.DesignData["cohesion"] = Math.Round(type.LCOMHS.GetValueOrDefault(), 2).ToString();
                    tempData.ImplementationData["Maintainability"] = type.m_MaintainabilityIndex.ToString();
                    tempData.CoverageData["Covered"] = type.NbLinesOfCodeCovered.ToString();
                    tempData.CoverageData["CoveragePercent"] = Math.Round(type.PercentageCoverage.GetValueOrDefault(), 0).ToString() + "%";
                    tempData.Project = type.GetParentOfKind(KindOfNode.Assembly).m_Name;
                    // Types also report their enclosing namespace, taken from the nearest
                    // Namespace ancestor.
                    tempData.Namespace = type.GetParentOfKind(KindOfNode.Namespace).m_Name;
                }

                NodeMethod method = result as NodeMethod;
                if (method != null)
                {
                    tempData.ImplementationData["NbParams"] = method.NbParameters.ToString();
                    tempData.ImplementationData["NbLocalVars"] = method.NbVariables.ToString();
                    tempData.ImplementationData["CC"] = method.CC.ToString();
                    tempData.ImplementationData["Maintainability"] = method.m_MaintainabilityIndex.ToString();
                    tempData.CoverageData["Covered"] = method.NbLinesOfCodeCovered.ToString();
                    tempData.CoverageData["CoveragePercent"] = Math.Round(method.PercentageCoverage.GetValueOrDefault(), 0).ToString() + "%";
                    tempData.Project = method.GetParentOfKind(KindOfNode.Assembly).m_Name;
                    tempData.Namespace = method.GetParentOfKind(KindOfNode.Namespace).m_Name;
                    // For methods, Type uses the parent's SimpleName, while Project and Namespace
                    // use m_Name.
                    tempData.Type = method.GetParentOfKind(KindOfNode.Type).SimpleName;
                }

                // Every metric key present in the four dictionaries is also written to
                // MetricDescriptions, with the key itself as its description. Keys repeated across
                // dictionaries just overwrite one another with the same value.
                foreach (var metric in tempData.ImplementationData.Concat(tempData.DesignData).Concat(tempData.IssuesData).Concat(tempData.CoverageData))
                    tempData.MetricDescriptions[metric.Key] = metric.Key;
                action?.Invoke(tempData);
            }
            else {
                action?.Invoke(null);
            }
        }

        public void GetGraphDependencies(int idGraph, int codeEntity)
        {
        }

        /// <summary>
        /// Maps a node to a display kind through an ordered chain of checks, where the first match
        /// wins. Constructors are tested before ordinary methods, and within methods virtual is
        /// tested before static, which comes before plain. A public virtual static method therefore
        /// reports MethodPublicVirtual.
        /// </summary>
        public static KindOfElement GetKindOfElement(NodeBase codeNode)
        {
            if (codeNode is IImportedIssue)
                return KindOfElement.ImportedIssue;

            // Constructor checks come before the NodeMethod checks. Without them, a constructor
            // could be classified as an ordinary method of the same visibility.
            if (codeNode.IsConstructor && codeNode.IsPublic)
                return KindOfElement.MethodConstructorPublic;
            if (codeNode.IsConstructor && codeNode.IsProtected)
                return KindOfElement.MethodConstructorProtected;
            if (codeNode.IsConstructor && codeNode.IsPrivate)
                return KindOfElement.MethodConstructorPrivate;
            // The static-constructor kind is reached only when the constructor is not flagged
            // public, protected or private.
            if (codeNode.IsConstructor && codeNode.IsStatic)
                return KindOfElement.MethodConstructorStatic;

            if (codeNode is NodeMethod && codeNode.IsPublic && codeNode.IsVirtual)
                return KindOfElement.MethodPublicVirtual;
            if (codeNode is NodeMethod && codeNode.IsPublic && codeNode.IsStatic)
                return KindOfElement.MethodPublicStatic;
            if (codeNode is NodeMethod && codeNode.IsPublic)
                return KindOfElement.MethodPublicPlain;

            if (codeNode is NodeMethod && codeNode.IsProtected && codeNode.IsVirtual)
                return KindOfElement.MethodProtectedVirtual;
            if (codeNode is NodeMethod && codeNode.IsProtected && codeNode.IsStatic)
                return KindOfElement.MethodProtectedStatic;
            if (codeNode is NodeMethod && codeNode.IsProtected)
                return KindOfElement.MethodProtectedPlain;

            if (codeNode is NodeMethod && codeNode.IsPrivate && codeNode.IsVirtual)
                return KindOfElement.MethodPrivateVirtual;
            if (codeNode is NodeMethod && codeNode.IsPrivate && codeNode.IsStatic)
                return KindOfElement.MethodPrivateStatic;
            if (codeNode is NodeMethod && codeNode.IsPrivate)
                return KindOfElement.MethodPrivatePlain;

            // A method carrying none of the three visibility flags is reported as public plain.
            if (codeNode is NodeMethod)
                return KindOfElement.MethodPublicPlain;

            if (codeNode is NodeField && codeNode.IsPublic && codeNode.IsStatic)
                return KindOfElement.FieldPublicStatic;
            if (codeNode is NodeField && codeNode.IsPublic)
                return KindOfElement.FieldPublicPlain;

            if (codeNode is NodeField && codeNode.IsProtected && codeNode.IsStatic)
                return KindOfElement.FieldProtectedStatic;
            if (codeNode is NodeField && codeNode.IsProtected)
                return KindOfElement.FieldProtectedPlain;

            if (codeNode is NodeField && codeNode.IsPrivate && codeNode.IsStatic)
                return KindOfElement.FieldPrivateStatic;
            if (codeNode is NodeField && codeNode.IsPrivate)
                return KindOfElement.FieldPrivatePlain;

            // Structure, enumeration, enum value and interface are tested before visibility. A
            // public struct therefore reports TypeStructure, not TypePublicClass.
            if (codeNode is NodeType && codeNode.IsStructure)
                return KindOfElement.TypeStructure;
            if (codeNode is NodeType && codeNode.IsEnumeration)
                return KindOfElement.TypeEnumeration;
            if (codeNode is NodeType && codeNode.IsEnumValue)
                return KindOfElement.EnumValue;
            if (codeNode is NodeType && codeNode.IsInterface)
                return KindOfElement.TypeInterface;
            if (codeNode is NodeType && codeNode.IsPublic)
                return KindOfElement.TypePublicClass;
            if (codeNode is NodeType && codeNode.IsProtected)
                return KindOfElement.TypeProtectedClass;
            if (codeNode is NodeType && codeNode.IsPrivate)
                return KindOfElement.TypePrivateClass;
            // A type with no visibility flag is reported as a private class.
            if (codeNode is NodeType)
                return KindOfElement.TypePrivateClass;

            if (codeNode is NodeProject)
                return KindOfElement.ProjectAssembly;
            // NodePackageContainer is tested before the broader IPackage check. The order matters
            // if a container also implements IPackage.
            if (codeNode is NodePackageContainer)
                return KindOfElement.NamespaceRootLevelNamespace;
            if (codeNode is IPackage)
                return KindOfElement.Namespace;

            // Any node matching none of the checks above is reported as FieldPublicPlain.
            return KindOfElement.FieldPublicPlain; 
        }

        /// <summary>
        /// Returns the node stored under this id, or null when the id is unknown.
        /// </summary>
        public NodeBase GetNodeBaseById(int id)
        {
            if (allnodes.ContainsKey((int)id))
                return allnodes[(int)id];
            return null;
        }
        #region Get Dependencies
        /// <summary>
        /// Encodes an element as a scoped name string: "Code:" plus a kind letter, then the full
        /// name, then ":P:" and the assembly name. For example, type Foo.Bar in assembly Lib gives
        /// "Code:T:Foo.Bar:P:Lib", and an assembly itself gives just "Code:P:" plus its full name.
        /// </summary>
        public static String GetFullNameWithScope(NodeBase codeElement)
        {
            // The assembly ancestor is looked up before the kind is known. Every branch except the
            // Assembly one reads its m_Name.
            NodeBase assembly = codeElement.GetParentOfKind(KindOfNode.Assembly);
            if (codeElement.m_KindOfNode == KindOfNode.Assembly)
                return "Code:P:" + codeElement.FullName;
            if (codeElement.m_KindOfNode == KindOfNode.Namespace)
                return "Code:N:" + codeElement.FullName + ":P:" + assembly.m_Name;
            // Type, Method and Field are tested as bit flags on m_KindOfNode. Any kind value
            // sharing a bit with one of them takes that branch, and Type is checked first.
            if (((uint)codeElement.m_KindOfNode & (uint)KindOfNode.Type) != 0)
                return "Code:T:" + codeElement.FullName + ":P:" + assembly.m_Name;
            if (((uint)codeElement.m_KindOfNode & (uint)KindOfNode.Method) != 0)
                return "Code:M:" + codeElement.FullName + ":P:" + assembly.m_Name;
            if (((uint)codeElement.m_KindOfNode & (uint)KindOfNode.Field) != 0)
                return "Code:F:" + codeElement.FullName + ":P:" + assembly.m_Name;

            // A node of any other kind produces an empty string.
            return "";
        }

        /// <summary>
        /// Converts three lists of node ids into scoped full names, keeping the three lists
        /// separate and in order. Ids missing from allnodes are dropped, so an output list can be
        /// shorter than its input. The callback always receives three non-null lists.
        /// </summary>
        public void GetGraphStateDataWithFullNames(List<int> nodes, List<int> addednodes, List<int> appendednodes, Action<List<String>, List<String>, List<String>> action)
        {
            List<String> l1 = new List<String>();
            List<String> l2 = new List<String>();
            List<String> l3 = new List<String>();
            foreach (var n in nodes)
                if (allnodes.ContainsKey(n))
                {
                    NodeBase codeElement = allnodes[n];
                    l1.Add(XDataProvider.GetFullNameWithScope(codeElement));
                }
            foreach (var n in addednodes)
                if (allnodes.ContainsKey(n))
                {
                    NodeBase codeElement = allnodes[n];
                    l2.Add(XDataProvider.GetFullNameWithScope(codeElement));
                }
            foreach (var n in appendednodes)
                if (allnodes.ContainsKey(n))
                {
                    NodeBase codeElement = allnodes[n];
                    l3.Add(XDataProvider.GetFullNameWithScope(codeElement));
                }

            action?.Invoke(l1, l2, l3);
        }

        /// <summary>
        /// Reverse of GetGraphStateDataWithFullNames: resolves scoped names back to node ids. Names
        /// that GetCodeElementByFullName cannot resolve are silently skipped, so a saved graph
        /// state survives elements that no longer exist.
        /// </summary>
        public void GetGraphStateData(List<String> extended_nodes, List<String> extended_addednodes, List<String> extended_appendednodes, Action<List<int>, List<int>, List<int>> action)
        {
            List<int> l1 = new List<int>();
            List<int> l2 = new List<int>();
            List<int> l3 = new List<int>();
            foreach (var n in extended_nodes)
            {
                NodeBase codeElement = GetCodeElementByFullName(n);
                if (codeElement != null)
                    l1.Add(codeElement.m_Id);
            }
            foreach (var n in extended_addednodes)
            {
                NodeBase codeElement = GetCodeElementByFullName(n);
                if (codeElement != null)
                    l2.Add(codeElement.m_Id);
            }
            foreach (var n in extended_appendednodes)
            {
                NodeBase codeElement = GetCodeElementByFullName(n);
                if (codeElement != null)
                    l3.Add(codeElement.m_Id);
            }
            action?.Invoke(l1, l2, l3);
        }
        #endregion
        /// <summary>
        /// Builds a diagram of the children of one element. The whole solution shows its projects,
        /// a project shows its packages, a package shows its types, and a type shows its members.
        /// Any other node is shown on its own.
        /// </summary>
        public void UpdateGraphInsideElement(int idGraph, int currentNode, GraphDep graphDep, HashSet<int> addedNodes, bool isMetricsVisible, bool isThirdPartyVisible, bool isNewState, int elementCenter, int maxNodes, Action<GraphData> action)
        {
            List<NodeBase> nodes = new List<NodeBase>();
            NodeBase rootNode = null;

            // An id of -1 stands for the whole code base, so every project becomes a node and no
            // root node is set.
            if (currentNode == -1)
            {
                foreach (IProject a in CodeBase.Projects)
                {
                    nodes.Add(a as NodeBase);
                }
            }
            else
            {
                // An id that is neither -1 nor in allnodes leaves both the node list and rootNode
                // empty. The graph is still built and returned, but with no name or parent fields
                // set.
                if (allnodes.ContainsKey((int)currentNode))
                {
                    rootNode = allnodes[(int)currentNode];
                    IProject pr = rootNode as IProject;
                    if (pr != null)
                    {
                        NodeBase nbase = allnodes[(int)currentNode];
                        IEnumerable<IPackage> packages = pr.ChildPackages;
                        foreach (var package in packages)
                        {
                            nodes.Add(package as NodeBase);
                        }
                    }
                    else
                    {
                        IPackage package = rootNode as IPackage;
                        if (package != null)
                        {
                            // Types whose IsSerializable flag is set are left out of the package
                            // view. The cast to NodeType assumes every child type is one.
                            IEnumerable<IType> typesNositive = package.ChildTypes.Where(t => (t as NodeType).IsSerializable == false);
                            foreach (var type in typesNositive)
                            {
                                nodes.Add(type as NodeBase);
                            }
                        }
                        else
                        {
                            IType type = rootNode as IType;
                            if (type != null)
                            {
                                foreach (IMember member in type.ChildMembers)
                                {
                                    nodes.Add(member as NodeBase);
                                }
                            }
                            else
                            {
                                // A leaf element such as a method or field has no child level
                                // here, so it is shown by itself.
                                nodes.Add(rootNode);
                            }
                        }
                    }
                }
            }

            // The diagram view passes an empty appendix list, unlike UpdateGraphFromNodes.
            GraphData graphData = m_GraphController.BuildGraphFromNodes(nodes, graphDep, addedNodes, new List<NodeBase>(), isMetricsVisible, isThirdPartyVisible,maxNodes);
            // The requested id is echoed back, including -1, so the client can match the reply to
            // its request.
            graphData.RequestedNodes = new List<int>() { currentNode };
            graphData.NewState = isNewState;
            graphData.ElementCenter = elementCenter;
            graphData.GraphId = idGraph;
            graphData.GraphKind = GraphKind.Diagram;
            // The solution-level diagram gets a fixed name, because there is no root node to take
            // it from.
            if (currentNode == -1)
            {
                graphData.Name = "XDepend_Solution";
            }
            // The parent project, namespace and type are filled in only for ancestors that exist.
            // For a project root, all three may stay unset.
            if (rootNode != null)
            {
                graphData.Name = rootNode.m_Name;
                graphData.KindOfNode = GetKindOfElement(rootNode);
                NodeBase p = rootNode.GetParentOfKind(KindOfNode.Assembly);
                if (p != null) graphData.ParentProject = p.m_Name;
                NodeBase n = rootNode.GetParentOfKind(KindOfNode.Namespace);
                if (n != null) graphData.ParentNamespace = n.m_Name;
                NodeBase t = rootNode.GetParentOfKind(KindOfNode.Type);
                if (t != null) graphData.ParentType = t.m_Name;
            }

            action?.Invoke(graphData);
        }
        /// <summary>
        /// Builds a dependency graph from an explicit set of node ids plus a separate appendix
        /// list. Unknown ids in either list are dropped before the graph controller sees them.
        /// </summary>
        public void UpdateGraphFromNodes(int idGraph, List<int> currentNodes, GraphDep graphDep, HashSet<int> addedNodes, List<int> appendedNodes, bool isMetricsVisible, bool isThirdPartyVisible, bool isNewState, int elementCenter, int maxNodes, Action<GraphData> action)
        {
            List<NodeBase> nodes = new List<NodeBase>();
            List<NodeBase> appendix = new List<NodeBase>();

            foreach (int n in currentNodes)
                if (allnodes.ContainsKey(n))
                {
                    nodes.Add(allnodes[(int)n]);
                }
            foreach (int n in appendedNodes)
                if (allnodes.ContainsKey(n))
                {
                    appendix.Add(allnodes[(int)n]);
                }
            GraphData graphData = m_GraphController.BuildGraphFromNodes(nodes, graphDep, addedNodes, appendix, isMetricsVisible, isThirdPartyVisible, maxNodes);
            // RequestedNodes is the caller's original list, which may include ids that were
            // dropped above.
            graphData.RequestedNodes = currentNodes;
            graphData.NewState = isNewState;
            graphData.ElementCenter = elementCenter;
            graphData.GraphId = idGraph;
            graphData.GraphKind = GraphKind.DependencyGraph;
            action?.Invoke(graphData);
        }

        /// <summary>
        /// A new formatter is created from the session's debt settings on every access, so it
        /// always reflects the current settings.
        /// </summary>
        public IDebtFormatter DebtFormatter { get { return m_Kernel.Session.Issues.DebtSettings.CreateDebtFormatter(); } }

        public bool IsComparing { get { return m_Kernel.Session.State.DiffMode == DiffMode.Comparing; } }
        /// <summary>
        /// Coverage availability is read from the JustMyCodeNew code base of the session state.
        /// </summary>
        public bool IsCoverageAvailable { get { return m_Kernel.Session.State.JustMyCodeNew.CodeBase.CoverageDataAvailable; } }
        /// <summary>
        /// Resolved through the current analysis properties on every access, as is each property
        /// here.
        /// </summary>
        public NDepend.Analysis.IAnalysisResultRef  AnalysisResultRef { get { return GetCurrentAnalysisProperties().AnalysisResult.AnalysisResultRef; } }


        private IAnalysisProperties GetCurrentAnalysisProperties()
        {
            ISessionState state = m_Kernel.Session.State;
            return state.CurrentAnalysisProperties;
        }
        
        /// <summary>
        /// Formats the total debt in the element as text with a new DebtFormatter. It returns an
        /// empty string when IssuesSet is null.
        /// </summary>
        public String GetDebtForCodeElement(ICodeElement codeElement)
        {
            if (IssuesSet == null) return "";
            return DebtFormatter.ToString((TimeSpan)IssuesSet.AllDebtIn(codeElement));
        }

        /// <summary>
        /// Returns the element's debt rating as text, or an empty string when IssuesSet is null.
        /// </summary>
        public String GetDebtRatingForCodeElement(ICodeElement codeElement)
        {
            if (IssuesSet == null) return "";
            return IssuesSet.DebtRating(codeElement).ToString();
        }

        /// <summary>
        /// These count helpers return 0 when IssuesSet is null, mirroring the "0" strings used in
        /// GetMetrics.
        /// </summary>
        public int GetNbIssuesForCodeElement(ICodeElement codeElement)
        {
            if (IssuesSet == null) return 0;
            return IssuesSet.AllIssuesIn(codeElement).Count();
        }

        /// <summary>
        /// Only issues of Blocker severity are counted.
        /// </summary>
        public int GetNbBlockerIssuesForCodeElement(ICodeElement codeElement)
        {
            if (IssuesSet == null) return 0;
            return IssuesSet.AllIssuesIn(codeElement).Where(i => i.Severity == Severity.Blocker).Count();
        }

        /// <summary>
        /// Hands out a new treemap id by incrementing m_TreemapId, then registers a fresh
        /// controller under it. Ids are never reused within this provider, and the callback
        /// receives the new id.
        /// </summary>
        public void CreateTreemap(Action<int> action)
        {
            m_TreemapId++;
            TreemapController treemapController = new TreemapController(m_TreemapId, m_Kernel, null);
            TreemapControllers[m_TreemapId] = treemapController;
            action?.Invoke(m_TreemapId);
        }

        /// <summary>
        /// Sets the controller's initial state, then applies the root node. With nodeId -1,
        /// ResetMetricViewWithMe sets the initial state a second time. An unregistered id does
        /// nothing.
        /// </summary>
        public void InitTreemap(int id, int nodeId, int width, int height, CityData cityData)
        {
            if (TreemapControllers.ContainsKey(id))
            {
                TreemapControllers[id].SetInitialSessionContextState(width, height, cityData);
                ResetMetricViewWithMe(id, nodeId, width, height, cityData);
            }
        }

        #region
        /// <summary>
        /// Attempts manual trial activation with the raw response text. The resulting activation
        /// status is converted through GetLicenseData and handed to the callback.
        /// </summary>
        public void TryManualActivation(String manualResponse, Action<LicenseData> action)
        {
            string plainText;
            String mail = ServerAccess.TryDecryptResponse(manualResponse, out plainText) ? plainText: "";
            IActivationStatus a = entryPointStandalone.ActivateManualTrial(manualResponse);
            LicenseData b = GetLicenseData(a);
            action?.Invoke(b);
        }
        #endregion
        #region

        /// <summary>
        /// Changes the detail level of a registered treemap. An unknown id is ignored.
        /// </summary>
        public void DoUpdateTreemapLevel(int id, DetailLevel detailLevel, int width, int height, CityData cityData)
        {
            if (TreemapControllers.ContainsKey(id))
                TreemapControllers[id].DoUpdateDetailLevel(detailLevel, width, height, cityData);
        }

        /// <summary>
        /// Resolves the selected ids into a set, dropping unknown ids and duplicates, and refreshes
        /// the treemap at the given detail level with that selection.
        /// </summary>
        public void HighlightOnTreemap(int id, DetailLevel detailLevel, int width, int height, List<int> selectedNodes)
        {
            HashSet<NodeBase> selectedCodeElements = new HashSet<NodeBase>();

            foreach (int key in selectedNodes)
                if (allnodes.ContainsKey((int)key))
                    selectedCodeElements.Add(allnodes[(int)key]);

            if (TreemapControllers.ContainsKey(id))
                TreemapControllers[id].DoUpdateDetailLevel(detailLevel, width, height, selectedCodeElements);
        }

        /// <summary>
        /// Wraps the chosen size metric in a TreemapMetricApplied and re-lays out the treemap,
        /// keeping the resolved selection.
        /// </summary>
        public void DoUpdateTreemapSize(int id, MetricApplied metric, int width, int height, CityData cityData,List<int> selectedNodes)
        {
            if (TreemapControllers.ContainsKey(id))
            {
                HashSet<NodeBase> selectedCodeElements = new HashSet<NodeBase>();

                foreach (int key in selectedNodes)
                    if (allnodes.ContainsKey((int)key))
                        selectedCodeElements.Add(allnodes[key]);

                TreemapControllers[id].DoUpdateSizeMetricApplied(new TreemapMetricApplied(metric), width, height, cityData, selectedCodeElements);
            }
        }

        /// <summary>
        /// With nodeId -1, resets the treemap to the initial session view. Otherwise it focuses the
        /// treemap on that node, provided the node is known. An unknown node id leaves the treemap
        /// unchanged.
        /// </summary>
        public void ResetMetricViewWithMe(int id, int nodeId, int width, int height, CityData cityData)
        {
            if (TreemapControllers.ContainsKey(id))
            {
                if (nodeId == -1)
                {
                    TreemapControllers[id].SetInitialSessionContextState(width, height, cityData);
                }
                else {
                    if (allnodes.ContainsKey(nodeId))
                    {
                        TreemapControllers[id].ResetMetricViewWithMe(allnodes[nodeId], width, height, cityData);
                    }
                }
            }
        }

        /// <summary>
        /// Hit-tests the point on a treemap and reports metrics for the element found there. Unlike
        /// GetMetrics, the callback is never invoked when the treemap id is unknown or no element
        /// lies at the point.
        /// </summary>
        public void GetMovedPointIntreemap(int id, int x, int y, Action<CCMetricData> action)
        {
            if (TreemapControllers.ContainsKey(id))
            {
                // The element found is looked up again by its m_Id, so GetMetrics can still answer
                // null for an issue or framework element.
                NodeBase codeElement = TreemapControllers[id].GetMovedPointIntreemap((int)x, (int)y);
                if (codeElement != null)
                    GetMetrics(codeElement.m_Id, action);
             }
        }

        #endregion

    }
}
