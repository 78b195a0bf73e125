/*
 * Builds a CodeInsightData snapshot for one code element, filling in size counts, coupling,
 * coverage, maintainability bands, debt, issue counts and short lists of outlier methods and
 * types. GetCodeInsightData is the entry point. It tries the element against several node kinds in
 * turn, and every branch that matches writes its own fields, so a later branch overwrites values
 * set by an earlier one. The protected helpers come in pairs: one reads the direct ChildMethods or
 * ChildTypes of an ICodeElementParent, the other collects children through FindAllChildrenOfKind
 * on a NodeComposite. Every lookup, proxy conversion and comparison goes through the shared
 * XDataProvider.GetInstance() singleton, which must hold a loaded analysis before any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeModel;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.Rules;
using NDepend.Rules;
using XDepend;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Compare;
using GalveNo.API.CodeInsight;

namespace NDepend.Data.Providers
{
    /// <summary>
    /// Holds no fields of its own, so every result depends only on the element passed in and on the
    /// state of the XDataProvider singleton at call time; the helpers are protected, so subclasses
    /// can reuse the same outlier queries.
    /// </summary>
    public class CodeInsightProvider
    {
        /// <summary>
        /// Returns proxies for at most five direct child methods that call more than 20 other
        /// methods, sorted with the heaviest caller first.
        /// </summary>
        protected List<NodeBaseProxy> GetMostCoupledMethods(ICodeElementParent codeContainer)
        {
            // A new list is built on each call and returned even when nothing qualifies, so
            // callers get an empty list rather than null.
            var methodList = new List<NodeBaseProxy>();

            // Worked example: child methods calling 30, 21 and 20 methods give [30, 21], and the
            // one calling exactly 20 is dropped. OrderByDescending is a stable sort, so methods
            // with equal counts keep the order in which ChildMethods yields them.
            var mostMethods = codeContainer.ChildMethods.Where(m => m.NbMethodsCalled > 20)
                    .OrderByDescending(m => m.NbMethodsCalled).Take(5);
            // Count() runs the deferred query once and the foreach runs it again, so the filter
            // and sort are evaluated twice; when nothing matches, the check only skips the loop.
            if (mostMethods.Count() > 0)
            {
                foreach (IMethod method in mostMethods)
                {
                    // Each method is converted to a proxy through the singleton provider; the `as
                    // NodeBase` cast passes null for any element that is not a NodeBase.
                    methodList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(method as NodeBase));
                }
            }
            return methodList;
        }

        /// <summary>
        /// Same rule as the ICodeElementParent overload, but the candidates are the children of
        /// kind Method returned by FindAllChildrenOfKind rather than the ChildMethods property.
        /// </summary>
        protected List<NodeBaseProxy> GetMostCoupledMethods(NodeComposite codeContainer)
        {
            var methodList = new List<NodeBaseProxy>();

            // Cast<IMethod> throws InvalidCastException at enumeration if any returned child is
            // not an IMethod, whereas the OfType calls in other helpers silently skip such
            // children.
            var mostMethods = codeContainer.FindAllChildrenOfKind(KindOfNode.Method).Cast<IMethod>().Where(m => m.NbMethodsCalled > 20)
                    .OrderByDescending(m => m.NbMethodsCalled).Take(5);
            if (mostMethods.Count() > 0)
            {
                foreach (var method in mostMethods)
                    methodList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(method as NodeBase));
            }
            return methodList;
        }

        /// <summary>
        /// Keeps methods with a maintainability index of at most 45 and takes the five lowest,
        /// the least maintainable first.
        /// </summary>
        protected List<NodeBaseProxy> GetHardlyMaintainableMethods(NodeComposite codeContainer)
        {
            var methodList = new List<NodeBaseProxy>();

            // Worked example: indices 12, 30, 45 and 46 give [12, 30, 45]. The bound 45 is
            // inclusive, unlike the strict thresholds the other helpers use, and ascending order
            // puts the lowest index first.
            var mostMethods = codeContainer.FindAllChildrenOfKind(KindOfNode.Method).Cast<IMethod>().Where(m => m.MaintainabilityIndex <= 45)
                    .OrderBy(m => m.MaintainabilityIndex).Take(5);

            if (mostMethods.Count() > 0)
            {
                foreach (var method in mostMethods)
                    methodList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(method as NodeBase));
            }
            return methodList;
        }

        /// <summary>
        /// Direct-children version of the rule in the NodeComposite overload: at most five
        /// ChildMethods with a maintainability index of 45 or less, lowest first.
        /// </summary>
        protected List<NodeBaseProxy> GetHardlyMaintainableMethods(ICodeElementParent codeContainer)
        {
            var methodList = new List<NodeBaseProxy>();

            // A method with index exactly 45 qualifies and one with 45.1 does not; equal indices
            // keep their source order because OrderBy is stable.
            var mostMethods = codeContainer.ChildMethods.Where(m => m.MaintainabilityIndex <= 45)
                    .OrderBy(m => m.MaintainabilityIndex).Take(5);

            if (mostMethods.Count() > 0)
            {
                foreach (var method in mostMethods)
                    methodList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(method as NodeBase));
            }
            return methodList;
        }

        /// <summary>
        /// Returns at most five direct child methods with more than 50 lines of code, the largest
        /// first.
        /// </summary>
        protected List<NodeBaseProxy> GetMostBigMethods(ICodeElementParent codeContainer)
        {
            var methodList = new List<NodeBaseProxy>();

            // Worked example: methods of 120, 51 and 50 lines give [120, 51]; a method of exactly
            // 50 lines is not listed.
            var mostMethods = codeContainer.ChildMethods.Where(m => m.NbLinesOfCode > 50)
                    .OrderByDescending(m => m.NbLinesOfCode).Take(5);

            if (mostMethods.Count() > 0)
            {
                foreach (var method in mostMethods)
                    methodList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(method as NodeBase));
            }
            return methodList;
        }

        /// <summary>
        /// NodeComposite counterpart of the big-method query, applying the same 50-line threshold
        /// to the children of kind Method.
        /// </summary>
        protected List<NodeBaseProxy> GetMostBigMethods(NodeComposite codeContainer)
        {
            var methodList = new List<NodeBaseProxy>();

            // No Cast is applied here, so NbLinesOfCode is read straight off the elements
            // FindAllChildrenOfKind returns.
            var mostMethods = codeContainer.FindAllChildrenOfKind(KindOfNode.Method).Where(m => m.NbLinesOfCode > 50)
                    .OrderByDescending(m => m.NbLinesOfCode).Take(5);

            if (mostMethods.Count() > 0)
            {
                foreach (var method in mostMethods)
                    methodList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(method as NodeBase));
            }
            return methodList;
        }

        /// <summary>
        /// Returns at most five direct child methods whose cyclomatic complexity is above 15, the
        /// most complex first; a method with complexity 15 is excluded and one with 16 is kept.
        /// </summary>
        protected List<NodeBaseProxy> GetMostComplexMethods(ICodeElementParent codeContainer)
        {
            var methodList = new List<NodeBaseProxy>();

            var mostMethods = codeContainer.ChildMethods.Where(m => m.CyclomaticComplexity > 15)
                    .OrderByDescending(m => m.CyclomaticComplexity).Take(5);

            if (mostMethods.Count() > 0)
            {
                foreach (var method in mostMethods)
                    methodList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(method as NodeBase));
            }
            return methodList;
        }

        /// <summary>
        /// NodeComposite counterpart that uses the CC property of NodeMethod instead of the
        /// CyclomaticComplexity property of IMethod.
        /// </summary>
        protected List<NodeBaseProxy> GetMostComplexMethods(NodeComposite codeContainer)
        {
            var methodList = new List<NodeBaseProxy>();

            // OfType<NodeMethod> drops any child of kind Method that is not a NodeMethod, so such
            // children never reach the CC filter and cause no exception.
            var mostMethods = codeContainer.FindAllChildrenOfKind(KindOfNode.Method).OfType<NodeMethod>().Where(m => m.CC > 15)
                    .OrderByDescending(m => m.CC).Take(5);

            if (mostMethods.Count() > 0)
            {
                foreach (var method in mostMethods)
                    methodList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(method as NodeBase));
            }
            return methodList;
        }

        /// <summary>
        /// Returns at most five direct child methods called by more than five methods, the most
        /// called first; six callers qualify and five do not.
        /// </summary>
        protected List<NodeBaseProxy> GetMostUsedMethods(ICodeElementParent codeContainer)
        {
            var methodList = new List<NodeBaseProxy>();

            var mostMethods = codeContainer.ChildMethods.Where(m => m.NbMethodsCallingMe > 5)
                    .OrderByDescending(m => m.NbMethodsCallingMe).Take(5);

            if (mostMethods.Count() > 0)
            {
                foreach (var method in mostMethods)
                    methodList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(method as NodeBase));
            }
            return methodList;
        }

        /// <summary>
        /// NodeComposite counterpart, reading the caller count from NodeMethod.MethodCa with the
        /// same threshold of more than five.
        /// </summary>
        protected List<NodeBaseProxy> GetMostUsedMethods(NodeComposite codeContainer)
        {
            var methodList = new List<NodeBaseProxy>();

            var mostMethods = codeContainer.FindAllChildrenOfKind(KindOfNode.Method).OfType<NodeMethod>().Where(m => m.MethodCa > 5)
                    .OrderByDescending(m => m.MethodCa).Take(5);

            if (mostMethods.Count() > 0)
            {
                foreach (var method in mostMethods)
                    methodList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(method as NodeBase));
            }
            return methodList;
        }

        /// <summary>
        /// Returns up to five direct child types that meet all three conditions at once: LCOM above
        /// 0.8, more than 10 methods and more than 10 fields; types are ranked by LCOM, highest
        /// first.
        /// </summary>
        protected List<NodeBaseProxy> GetNotCohesiveTypes(ICodeElementParent codeContainer)
        {
            var typeList = new List<NodeBaseProxy>();

            // Worked example: LCOM 0.9 with 11 methods and 11 fields qualifies, but the same type
            // with exactly 10 fields does not. Take(5) runs before the NodeType and serializable
            // checks below, so the list can end up shorter than five even when more types qualify.
            var mostTypes = codeContainer.ChildTypes.Where(t => t.LCOM > 0.8 && t.NbMethods > 10 && t.NbFields > 10)
                    .OrderByDescending(t => t.LCOM).Take(5);

            if (mostTypes.Count() > 0)
            {
                foreach (var type in mostTypes)
                {
                    // Types that are not NodeType are skipped silently, and serializable ones are
                    // left out. If the top five include two serializable types, only three proxies
                    // are returned.
                    var baseclass = type as NodeType;
                    if (baseclass != null)
                    {
                        if (!baseclass.IsSerializable)
                        {
                            typeList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(type as NodeBase));
                        }
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// NodeComposite counterpart of the cohesion query; Cast&lt;IType&gt; throws if a child of
        /// kind Type is not an IType.
        /// </summary>
        protected List<NodeBaseProxy> GetNotCohesiveTypes(NodeComposite codeContainer)
        {
            var typeList = new List<NodeBaseProxy>();

            var mostTypes = codeContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => t.LCOM > 0.8 && t.NbMethods > 10 && t.NbFields > 10)
                    .OrderByDescending(t => t.LCOM).Take(5);

            if (mostTypes.Count() > 0)
            {
                foreach (var type in mostTypes)
                {
                    var baseclass = type as NodeType;
                    if (baseclass != null)
                    {
                        if (!baseclass.IsSerializable)
                        {
                            typeList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(type as NodeBase));
                        }
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// Returns up to five direct child types that use more than 15 other types, most
        /// dependencies first, leaving out non-NodeType and serializable types after the top five
        /// are taken.
        /// </summary>
        protected List<NodeBaseProxy> GetMostCoupledTypes(ICodeElementParent codeContainer)
        {
            var typeList = new List<NodeBaseProxy>();

            // Get Most Coupled Types
            var mostTypes = codeContainer.ChildTypes.Where(t => t.NbTypesUsed > 15)
                    .OrderByDescending(t => t.NbTypesUsed).Take(5);

            // The five candidates are fixed before the serializable filter runs, so a serializable
            // type ranked third is removed without the sixth-ranked type taking its place.
            if (mostTypes.Count() > 0)
            {
                foreach (var type in mostTypes)
                {
                    var baseclass = type as NodeType;
                    if (baseclass != null)
                    {
                        if (!baseclass.IsSerializable)
                        {
                            typeList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(type as NodeBase));
                        }
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// NodeComposite counterpart of the coupled-type query, with the same threshold of more
        /// than 15 types used.
        /// </summary>
        protected List<NodeBaseProxy> GetMostCoupledTypes(NodeComposite codeContainer)
        {
            var typeList = new List<NodeBaseProxy>();

            // Get Most Coupled Types
            var mostTypes = codeContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => t.NbTypesUsed > 15)
                    .OrderByDescending(t => t.NbTypesUsed).Take(5);

            if (mostTypes.Count() > 0)
            {
                foreach (var type in mostTypes)
                {
                    var baseclass = type as NodeType;
                    if (baseclass != null)
                    {
                        if (!baseclass.IsSerializable)
                        {
                            typeList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(type as NodeBase));
                        }
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// Returns up to five direct child types used by more than 10 other types, most used first;
        /// a type with exactly 10 users is excluded.
        /// </summary>
        protected List<NodeBaseProxy> GetMostUsedTypes(ICodeElementParent codeContainer)
        {
            var typeList = new List<NodeBaseProxy>();

            var mostTypes = codeContainer.ChildTypes.Where(t => t.NbTypesUsingMe > 10)
                    .OrderByDescending(t => t.NbTypesUsingMe).Take(5);

            // Candidates are again limited to five before the NodeType and serializable checks, so
            // the result holds between zero and five proxies.
            if (mostTypes.Count() > 0)
            {
                foreach (var type in mostTypes)
                {
                    var baseclass = type as NodeType;
                    if (baseclass != null)
                    {
                        if (!baseclass.IsSerializable)
                        {
                            typeList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(type as NodeBase));
                        }
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// NodeComposite counterpart of the most-used-type query, reading NbTypesUsingMe from each
        /// child of kind Type.
        /// </summary>
        protected List<NodeBaseProxy> GetMostUsedTypes(NodeComposite codeContainer)
        {
            var typeList = new List<NodeBaseProxy>();

            var mostTypes = codeContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => t.NbTypesUsingMe > 10)
                    .OrderByDescending(t => t.NbTypesUsingMe).Take(5);

            if (mostTypes.Count() > 0)
            {
                foreach (var type in mostTypes)
                {
                    var baseclass = type as NodeType;
                    if (baseclass != null)
                    {
                        if (!baseclass.IsSerializable)
                        {
                            typeList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(type as NodeBase));
                        }
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// Types with a maintainability index below 60, the five lowest, the least maintainable
        /// first.
        /// </summary>
        protected List<NodeBaseProxy> GetMostComplexTypes(ICodeElementParent codeContainer)
        {
            var typeList = new List<NodeBaseProxy>();

            // Get Most Complex Types
            var mostTypes = codeContainer.ChildTypes.Where(t => t.MaintainabilityIndex < 60)
                    .OrderBy(t => t.MaintainabilityIndex).Take(5);

            // Non-NodeType and serializable types among the five lowest indices are dropped here,
            // so fewer than five may be returned.
            if (mostTypes.Count() > 0)
            {
                foreach (var type in mostTypes)
                {
                    var baseclass = type as NodeType;
                    if (baseclass != null)
                    {
                        if (!baseclass.IsSerializable)
                        {
                            typeList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(type as NodeBase));
                        }
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// NodeComposite counterpart of the complex-type query; the bound is strict, so a type with
        /// index exactly 60 is left out.
        /// </summary>
        protected List<NodeBaseProxy> GetMostComplexTypes(NodeComposite codeContainer)
        {
            var typeList = new List<NodeBaseProxy>();

            // Get Most Complex Types
            var mostTypes = codeContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => t.MaintainabilityIndex < 60)
                    .OrderBy(t => t.MaintainabilityIndex).Take(5);

            if (mostTypes.Count() > 0)
            {
                foreach (var type in mostTypes)
                {
                    var baseclass = type as NodeType;
                    if (baseclass != null)
                    {
                        if (!baseclass.IsSerializable)
                        {
                            typeList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(type as NodeBase));
                        }
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// Returns up to five direct child types with more than 500 lines of code, the largest
        /// first; a 500-line type does not qualify.
        /// </summary>
        protected List<NodeBaseProxy> GetMostBigTypes(ICodeElementParent codeContainer)
        {
            var typeList = new List<NodeBaseProxy>();

            var mostTypes = codeContainer.ChildTypes.Where(t => t.NbLinesOfCode > 500)
                    .OrderByDescending(t => t.NbLinesOfCode).Take(5);

            if (mostTypes.Count() > 0)
            {
                foreach (var type in mostTypes)
                {
                    var baseclass = type as NodeType;
                    if (baseclass != null)
                    {
                        if (!baseclass.IsSerializable)
                        {
                            typeList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(type as NodeBase));
                        }
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// NodeComposite counterpart of the big-type query, applying the same 500-line threshold to
        /// the children of kind Type.
        /// </summary>
        protected List<NodeBaseProxy> GetMostBigTypes(NodeComposite codeContainer)
        {
            var typeList = new List<NodeBaseProxy>();

            var mostTypes = codeContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => t.NbLinesOfCode > 500)
                    .OrderByDescending(t => t.NbLinesOfCode).Take(5);

            if (mostTypes.Count() > 0)
            {
                foreach (var type in mostTypes)
                {
                    var baseclass = type as NodeType;
                    if (baseclass != null)
                    {
                        if (!baseclass.IsSerializable)
                        {
                            typeList.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(type as NodeBase));
                        }
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// Fills one CodeInsightData by testing the element against ICodeBase, NodeBase,
        /// NodeProject, NodePackage, ICodeElementParent, NodePackageContainer, NodeType, NodeMethod
        /// and NodeField in that order. Fields not touched by any matching branch keep whatever
        /// defaults CodeInsightData gives them.
        /// </summary>
        public CodeInsightData GetCodeInsightData(ICodeElement codeElement)
        {
            var codeInsightData = new CodeInsightData();
            // The element's own proxy is set first and unconditionally, so it is present whichever
            // branches match; a non-NodeBase element passes null to the provider.
            codeInsightData.NodeBaseProxy = XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(codeElement as NodeBase);

            // Whole-code-base branch: totals across all projects, plus older totals when a
            // comparison is loaded.
            var icodeBase = codeElement as ICodeBase;
            #region ICodeBase
            if (icodeBase != null)
            {
                // The older counterpart is looked up only when the provider has a CompareContext;
                // if the element has no older version, IsComparing stays as it was.
                ICodeBase olderICodeBase = null;
                if (XDataProvider.GetInstance().CompareContext != null)
                {
                    olderICodeBase = XDataProvider.GetInstance().CompareContext.OlderVersion(icodeBase);
                    if (olderICodeBase != null)
                        codeInsightData.IsComparing = true;
                }
                // Each total counts only elements whose IsThirdParty is false, so referenced
                // third-party assemblies do not inflate the numbers.
                codeInsightData.NbProjects = icodeBase.Projects.Where(p => !p.IsThirdParty).Count();
                codeInsightData.NbNamespaces = icodeBase.Namespaces.Where(n => !n.IsThirdParty).Count();
                codeInsightData.NbTypes = icodeBase.Types.Where(t => !t.IsThirdParty).Count();
                codeInsightData.NbMethods = icodeBase.Methods.Where(m => !m.IsThirdParty).Count();
                // IsComparing is shared by every branch and may already be true from an earlier
                // one, so the inner null check is what prevents reading an older version that was
                // not found.
                if (codeInsightData.IsComparing)
                {
                    if (olderICodeBase != null)
                    {
                        codeInsightData.IsComparing = true;
                        codeInsightData.OldNbProjects = olderICodeBase.Projects.Where(p => !p.IsThirdParty).Count();
                        // The older namespace count is read from Packages, which the
                        // current-version code reaches through Namespaces.
                        codeInsightData.OldNbNamespaces = olderICodeBase.Packages.Where(n => !n.IsThirdParty).Count();
                        codeInsightData.OldNbTypes = olderICodeBase.Types.Where(t => !t.IsThirdParty).Count();
                        codeInsightData.OldNbMethods = olderICodeBase.Methods.Where(m => !m.IsThirdParty).Count();
                        // Unlike the older totals above, the older abstract count is not filtered
                        // by IsThirdParty.
                        codeInsightData.OldNbAbstracts = olderICodeBase.ChildTypes.Where(t => t.IsAbstract).Count();
                        codeInsightData.OldMaintainability = olderICodeBase.MaintainabilityIndex;
                        // The cast to int truncates any fractional part of the line count.
                        codeInsightData.OldLoc = (int)olderICodeBase.NbLinesOfCode;
                    }
                }
            }
            #endregion

            // For any NodeBase, the enclosing project and package are found with GetParentOfKind;
            // when either is absent, that parent proxy is simply left unset.
            var codeElementBase = codeElement as NodeBase;
            if (codeElementBase != null)
            {
                var parentProject = codeElementBase.GetParentOfKind(KindOfNode.Project);
                if (parentProject != null)
                    codeInsightData.ParentProject = XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(parentProject);

                var parentNamespace = codeElementBase.GetParentOfKind(KindOfNode.Package);
                if (parentNamespace != null)
                    codeInsightData.ParentNamespace = XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(parentNamespace);
            }

            #region NodeProject
            // Project branch: these values overwrite the ICodeBase counts if an element matches
            // both.
            var codeElementProject = codeElement as NodeProject;
            if (codeElementProject != null)
            {
                NodeProject olderCodeElementProject = null;
                if (XDataProvider.GetInstance().CompareContext != null)
                {
                    olderCodeElementProject = XDataProvider.GetInstance().CompareContext.OlderVersion(codeElementProject);
                    if (olderCodeElementProject != null)
                        codeInsightData.IsComparing = true;
                }
                // NbPackages feeds NbNamespaces, and each metric is narrowed to int with a cast.
                codeInsightData.NbMethods = (int)codeElementProject.NbMethods;
                codeInsightData.NbFields = (int)codeElementProject.NbFields;
                codeInsightData.NbTypes = (int)codeElementProject.NbTypes;
                codeInsightData.NbNamespaces = (int)codeElementProject.NbPackages;
                // NbUsed and NbUsingMe count the projects this one depends on and the projects
                // depending on it.
                codeInsightData.NbUsed = codeElementProject.ProjectsUsed.Count();
                codeInsightData.NbUsingMe = codeElementProject.ProjectsUsingMe.Count();
                // Efferent and afferent coupling for a project are taken from its type-level
                // TypeCe and TypeCa values.
                codeInsightData.EfferentCoupling = (int)codeElementProject.TypeCe;
                codeInsightData.AfferentCoupling = (int)codeElementProject.TypeCa;
                // Only this branch's own older project is read, so older values from a different
                // node kind are never mixed in.
                if (codeInsightData.IsComparing)
                {
                    if (olderCodeElementProject != null)
                    {
                        // older code element proxy
                        codeInsightData.IsComparing = true;
                        codeInsightData.OldLoc = (int)olderCodeElementProject.NbLinesOfCode;
                        codeInsightData.OldNbMethods = (int)olderCodeElementProject.NbMethods;
                        codeInsightData.OldNbFields = (int)olderCodeElementProject.NbFields;
                        codeInsightData.OldNbTypes = (int)olderCodeElementProject.NbTypes;
                        codeInsightData.OldNbNamespaces = (int)olderCodeElementProject.NbPackages;
                        // The older maintainability is read from the m_MaintainabilityIndex field
                        // directly rather than through a property.
                        codeInsightData.OldMaintainability = olderCodeElementProject.m_MaintainabilityIndex;
                        codeInsightData.OldEfferentCoupling = (int)olderCodeElementProject.TypeCe;
                        codeInsightData.OldAfferentCoupling = (int)olderCodeElementProject.TypeCa;
                        codeInsightData.OldNbAbstracts = olderCodeElementProject.ChildTypes.Where(t => t.IsAbstract).Count();
                    }
                }
            }
            #endregion

            #region NodePackage
            // Package branch: the same set of counts as the project branch, with dependencies
            // counted between packages instead of projects.
            var codeElementPackage = codeElement as NodePackage;
            if (codeElementPackage != null)
            {
                NodePackage olderCodeElementPackage = null;
                if (XDataProvider.GetInstance().CompareContext != null)
                {
                    olderCodeElementPackage = XDataProvider.GetInstance().CompareContext.OlderVersion(codeElementPackage);
                    if (olderCodeElementPackage != null)
                        codeInsightData.IsComparing = true;
                }
                codeInsightData.NbMethods = (int)codeElementPackage.NbMethods;
                codeInsightData.NbFields = (int)codeElementPackage.NbFields;
                codeInsightData.NbTypes = (int)codeElementPackage.NbTypes;
                codeInsightData.NbNamespaces = (int)codeElementPackage.NbPackages;
                codeInsightData.EfferentCoupling = (int)codeElementPackage.TypeCe;
                codeInsightData.AfferentCoupling = (int)codeElementPackage.TypeCa;
                // NbUsed and NbUsingMe come from the PackagesUsed and PackagesUsingMe sequences,
                // each counted in full.
                codeInsightData.NbUsed = codeElementPackage.PackagesUsed.Count();
                codeInsightData.NbUsingMe = codeElementPackage.PackagesUsingMe.Count();
                // Older values are filled only when this package's own older version was found,
                // even if an earlier branch already set IsComparing.
                if (codeInsightData.IsComparing)
                {
                    if (olderCodeElementPackage != null)
                    {
                        codeInsightData.IsComparing = true;
                        codeInsightData.OldLoc = (int)olderCodeElementPackage.NbLinesOfCode;
                        codeInsightData.OldMaintainability = olderCodeElementPackage.m_MaintainabilityIndex;
                        codeInsightData.OldNbMethods = (int)olderCodeElementPackage.NbMethods;
                        codeInsightData.OldNbFields = (int)olderCodeElementPackage.NbFields;
                        codeInsightData.OldNbTypes = (int)olderCodeElementPackage.NbTypes;
                        codeInsightData.OldNbNamespaces = (int)olderCodeElementPackage.NbPackages;
                        codeInsightData.OldEfferentCoupling = (int)olderCodeElementPackage.TypeCe;
                        codeInsightData.OldAfferentCoupling = (int)olderCodeElementPackage.TypeCa;
                        codeInsightData.OldNbAbstracts = olderCodeElementPackage.ChildTypes.Where(t => t.IsAbstract).Count();
                    }
                }
            }
            #endregion

            #region CodeElementParent
            // Runs for any element exposing children, except types that are enumerations, whose
            // members need none of these outlier lists.
            var codeElementParent = codeElement as ICodeElementParent;
            var codeElementAsType = codeElement as IType;
            if (codeElementParent != null && (codeElementAsType == null || !codeElementAsType.IsEnumeration))
            {
                // NbLinesOfCode and NbLinesOfComment are nullable here; when no value is present,
                // the field keeps its previous value.
                if (codeElementParent.NbLinesOfCode.HasValue)
                    codeInsightData.NbLinesOfCode = (int)codeElementParent.NbLinesOfCode.Value;
                if (codeElementParent.NbLinesOfComment.HasValue)
                    codeInsightData.NbLinesOfComment = (int)codeElementParent.NbLinesOfComment.Value;
                // NbAbstracts includes third-party types, while NbGenerics counts only types whose
                // IsThirdParty is false.
                codeInsightData.NbAbstracts = codeElementParent.ChildTypes.Where(t => t.IsAbstract).Count();
                codeInsightData.NbGenerics = codeElementParent.ChildTypes.Where(t => !t.IsThirdParty && t.IsGeneric).Count();

                // Most Complex Methods
                codeInsightData.MostBigMethods = GetMostBigMethods(codeElementParent);
                // Fills all ten outlier lists through the ICodeElementParent overloads, so only
                // direct ChildMethods and ChildTypes are considered.
                codeInsightData.MostComplexMethods = GetMostComplexMethods(codeElementParent);
                codeInsightData.MostUsedMethods = GetMostUsedMethods(codeElementParent);
                codeInsightData.MostCoupledMethods = GetMostCoupledMethods(codeElementParent);
                codeInsightData.MostBigTypes = GetMostBigTypes(codeElementParent);
                codeInsightData.MostComplexTypes = GetMostComplexTypes(codeElementParent);
                codeInsightData.MostCoupledTypes = GetMostCoupledTypes(codeElementParent);
                codeInsightData.MostUsedTypes = GetMostUsedTypes(codeElementParent);
                codeInsightData.MostNotCohesiveTypes = GetNotCohesiveTypes(codeElementParent);
                codeInsightData.HardlyMaintainableMethods = GetHardlyMaintainableMethods(codeElementParent);

                // Counts every type that meets the cohesion rule, with no limit of five and no
                // serializable filter, so this number can exceed the length of
                // MostNotCohesiveTypes.
                codeInsightData.NotCohesive = codeElementParent.ChildTypes.Where(t => t.LCOM > 0.8 && t.NbMethods > 10 && t.NbFields > 10).Count();

                // The maintainability bands are half-open, [20,40), [40,60), [60,80), with the
                // last band closed at 100. A type with index 40 is counted in M3, not M2.
                codeInsightData.M1 = codeElementParent.ChildTypes.Where(t => !t.IsThirdParty && t.MaintainabilityIndex < 20).Count();
                codeInsightData.M2 = codeElementParent.ChildTypes.Where(t => !t.IsThirdParty && t.MaintainabilityIndex >= 20 && t.MaintainabilityIndex < 40).Count();
                codeInsightData.M3 = codeElementParent.ChildTypes.Where(t => !t.IsThirdParty && t.MaintainabilityIndex >= 40 && t.MaintainabilityIndex < 60).Count();
                codeInsightData.M4 = codeElementParent.ChildTypes.Where(t => !t.IsThirdParty && t.MaintainabilityIndex >= 60 && t.MaintainabilityIndex < 80).Count();
                codeInsightData.M5 = codeElementParent.ChildTypes.Where(t => !t.IsThirdParty && t.MaintainabilityIndex >= 80 && t.MaintainabilityIndex <= 100).Count();

                // The threshold here is more than 25 methods called, while MostCoupledMethods uses
                // more than 20: a method calling 22 methods appears in the list but is not counted
                // here.
                codeInsightData.CoupledMethods = codeElementParent.ChildMethods.Where(m => !m.IsThirdParty && m.NbMethodsCalled > 25).Count();
                // Same threshold of more than 15 types as MostCoupledTypes, but uncapped and
                // without the serializable filter.
                codeInsightData.CoupledTypes = codeElementParent.ChildTypes.Where(t => !t.IsThirdParty && t.NbTypesUsed > 15).Count();
                codeInsightData.MaintainabilityIndex = codeElementParent.MaintainabilityIndex;

                // If the coverage is fractional, Convert.ToInt32 rounds it to the nearest whole
                // number, with halves going to the even neighbour: 62.5 becomes 62 and 63.5
                // becomes 64.
                codeInsightData.PercentageCoverage =
                        Convert.ToInt32(codeElementParent.PercentageCoverage);

            #endregion
            }
            #region NodePackageContainer
            // Package-container branch: it repeats the parent-branch statistics through the
            // NodeComposite overloads and FindAllChildrenOfKind, overwriting anything the parent
            // branch set.
            var codeelementPackageContainer = codeElement as NodePackageContainer;
            if (codeelementPackageContainer != null)
            {
                // Here the older-version null check sits outside the CompareContext check, which
                // works because the variable stays null when no context exists.
                NodePackageContainer olderCodeElementPackageContainer = null;
                if (XDataProvider.GetInstance().CompareContext != null)
                    olderCodeElementPackageContainer = XDataProvider.GetInstance().CompareContext.OlderVersion(codeelementPackageContainer);
                if (olderCodeElementPackageContainer != null)
                    codeInsightData.IsComparing = true;
                // Unlike the parent branch, the line counts are cast directly without a HasValue
                // check.
                codeInsightData.NbLinesOfCode = (int)codeelementPackageContainer.NbLinesOfCode;
                codeInsightData.NbLinesOfComment = (int)codeelementPackageContainer.NbLinesOfComment;
                codeInsightData.NbMethods = (int)codeelementPackageContainer.NbMethods;
                codeInsightData.NbFields = (int)codeelementPackageContainer.NbFields;
                codeInsightData.NbTypes = (int)codeelementPackageContainer.NbTypes;
                codeInsightData.NbNamespaces = (int)codeelementPackageContainer.NbPackages;
                codeInsightData.EfferentCoupling = (int)codeelementPackageContainer.TypeCe;
                codeInsightData.AfferentCoupling = (int)codeelementPackageContainer.TypeCa;
                // OfType<NodeType> skips children that are not NodeType; generics exclude types
                // flagged IsInFrameworkProject rather than IsThirdParty.
                codeInsightData.NbAbstracts = codeelementPackageContainer.FindAllChildrenOfKind(KindOfNode.Type).OfType<NodeType>().Where(t => t.IsAbstract).Count();
                codeInsightData.NbGenerics = codeelementPackageContainer.FindAllChildrenOfKind(KindOfNode.Type).OfType<NodeType>().Where(t => !t.IsInFrameworkProject && t.IsGeneric).Count();

                // Most Complex Methods
                codeInsightData.MostBigMethods = GetMostBigMethods((NodeComposite)codeelementPackageContainer);
                // The explicit cast to NodeComposite selects the NodeComposite overloads and
                // throws InvalidCastException if the container is not a NodeComposite.
                codeInsightData.MostComplexMethods = GetMostComplexMethods((NodeComposite)codeelementPackageContainer);
                codeInsightData.MostUsedMethods = GetMostUsedMethods((NodeComposite)codeelementPackageContainer);
                codeInsightData.MostCoupledMethods = GetMostCoupledMethods((NodeComposite)codeelementPackageContainer);
                codeInsightData.MostBigTypes = GetMostBigTypes((NodeComposite)codeelementPackageContainer);
                codeInsightData.MostComplexTypes = GetMostComplexTypes((NodeComposite)codeelementPackageContainer);
                codeInsightData.MostCoupledTypes = GetMostCoupledTypes((NodeComposite)codeelementPackageContainer);
                codeInsightData.MostUsedTypes = GetMostUsedTypes((NodeComposite)codeelementPackageContainer);
                codeInsightData.MostNotCohesiveTypes = GetNotCohesiveTypes((NodeComposite)codeelementPackageContainer);
                codeInsightData.HardlyMaintainableMethods = GetHardlyMaintainableMethods((NodeComposite)codeelementPackageContainer);

                // Cast<IType> requires every child of kind Type to be an IType; the count applies
                // the same three cohesion conditions as GetNotCohesiveTypes, without its limit of
                // five.
                codeInsightData.NotCohesive = codeelementPackageContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => t.LCOM > 0.8 && t.NbMethods > 10 && t.NbFields > 10).Count();

                // Bands match those of the parent branch. A value above 100 falls in no band and
                // one below 0 falls in M1, so M1 to M5 need not add up to the number of types.
                codeInsightData.M1 = codeelementPackageContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => !t.IsThirdParty && t.MaintainabilityIndex < 20).Count();
                codeInsightData.M2 = codeelementPackageContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => !t.IsThirdParty && t.MaintainabilityIndex >= 20 && t.MaintainabilityIndex < 40).Count();
                codeInsightData.M3 = codeelementPackageContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => !t.IsThirdParty && t.MaintainabilityIndex >= 40 && t.MaintainabilityIndex < 60).Count();
                codeInsightData.M4 = codeelementPackageContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => !t.IsThirdParty && t.MaintainabilityIndex >= 60 && t.MaintainabilityIndex < 80).Count();
                codeInsightData.M5 = codeelementPackageContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => !t.IsThirdParty && t.MaintainabilityIndex >= 80 && t.MaintainabilityIndex <= 100).Count();

                // Uses the same strict threshold of more than 25 methods called as the parent
                // branch.
                codeInsightData.CoupledMethods = codeelementPackageContainer.FindAllChildrenOfKind(KindOfNode.Method).Cast<IMethod>().Where(m => !m.IsThirdParty && m.NbMethodsCalled > 25).Count();
                codeInsightData.CoupledTypes = codeelementPackageContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => !t.IsThirdParty && t.NbTypesUsed > 15).Count();

                codeInsightData.PercentageCoverage = Convert.ToInt32(codeelementPackageContainer.PercentageCoverage);
                // Only four older values are filled for a container; the older namespace, type and
                // coupling counts are not read in this branch.
                if (codeInsightData.IsComparing)
                {
                    if (olderCodeElementPackageContainer != null)
                    {
                        codeInsightData.OldLoc = (int)olderCodeElementPackageContainer.NbLinesOfCode;
                        codeInsightData.OldNbMethods = (int)olderCodeElementPackageContainer.NbMethods;
                        codeInsightData.OldNbFields = (int)olderCodeElementPackageContainer.NbFields;
                        codeInsightData.OldNbAbstracts = olderCodeElementPackageContainer.FindAllChildrenOfKind(KindOfNode.Type).Cast<IType>().Where(t => t.IsAbstract).Count();
                    }
                }
            }
            #endregion

            #region NodeType
            // Type branch: per-type metrics plus the method-level outlier lists; any type lists
            // set by an earlier branch are kept.
            var codeElementType = codeElement as NodeType;
            if (codeElementType != null)
            {
                NodeType olderCodeElementType = null;
                if (XDataProvider.GetInstance().CompareContext != null)
                {
                    olderCodeElementType = XDataProvider.GetInstance().CompareContext.OlderVersion(codeElementType);
                    if (olderCodeElementType != null)
                        codeInsightData.IsComparing = true;
                }
                // Only NbLinesOfComment is set here, so NbLinesOfCode for a type comes from the
                // parent branch when that branch ran.
                codeInsightData.NbLinesOfComment = (int)codeElementType.NbLinesOfComment;
                codeInsightData.NbMethods = (int)codeElementType.NbMethods;
                codeInsightData.NbFields = (int)codeElementType.NbFields;

                // Most Complex Methods
                codeInsightData.MostBigMethods = GetMostBigMethods((ICodeElementParent)codeElementType);
                // The explicit ICodeElementParent casts select the direct-children overloads, so
                // only the type's own methods are ranked.
                codeInsightData.MostComplexMethods = GetMostComplexMethods((ICodeElementParent)codeElementType);
                codeInsightData.MostCoupledMethods = GetMostCoupledMethods((ICodeElementParent)codeElementType);
                codeInsightData.MostUsedMethods = GetMostUsedMethods((ICodeElementParent)codeElementType);
                codeInsightData.HardlyMaintainableMethods = GetHardlyMaintainableMethods((ICodeElementParent)codeElementType);

                // A missing LCOM becomes 0, and the value is rounded to two decimals: 0.8567 gives
                // 0.86.
                codeInsightData.LCOM4 = Math.Round(codeElementType.LCOM.GetValueOrDefault(), 2);
                codeInsightData.EfferentCoupling = (int)codeElementType.TypeCe;
                codeInsightData.AfferentCoupling = (int)codeElementType.TypeCa;
                // For a type, NbUsed and NbUsingMe mirror the efferent and afferent coupling
                // values.
                codeInsightData.NbUsed = (int)codeElementType.TypeCe;
                codeInsightData.NbUsingMe = (int)codeElementType.TypeCa;

                // The maintainability bands now count the type's own methods rather than child
                // types, without the third-party filter used at other levels.
                codeInsightData.M1 = codeElementType.ChildMethods.Where(t => t.MaintainabilityIndex < 20).Count();
                codeInsightData.M2 = codeElementType.ChildMethods.Where(t => t.MaintainabilityIndex >= 20 && t.MaintainabilityIndex < 40).Count();
                codeInsightData.M3 = codeElementType.ChildMethods.Where(t => t.MaintainabilityIndex >= 40 && t.MaintainabilityIndex < 60).Count();
                codeInsightData.M4 = codeElementType.ChildMethods.Where(t => t.MaintainabilityIndex >= 60 && t.MaintainabilityIndex < 80).Count();
                codeInsightData.M5 = codeElementType.ChildMethods.Where(t => t.MaintainabilityIndex >= 80 && t.MaintainabilityIndex <= 100).Count();

                // BaseClasses is created only when a base class exists; otherwise it is left
                // unassigned.
                if (codeElementType.BaseClass != null)
                {
                    codeInsightData.BaseClasses = new List<NodeBaseProxy>();
                    codeInsightData.BaseClasses.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(codeElementType.BaseClass));
                }
                codeInsightData.IsStruct = codeElementType.IsStructure;

                codeInsightData.IsAbstract = codeElementType.IsAbstract;
                codeInsightData.IsGeneric = codeElementType.IsGeneric;
                // Reads the m_MaintainabilityIndex field directly, replacing the parent-level
                // index set earlier.
                codeInsightData.MaintainabilityIndex = codeElementType.m_MaintainabilityIndex;

                codeInsightData.PercentageCoverage =
                        Convert.ToInt32(codeElementType.PercentageCoverage);
                // Older values are taken only from the type's own older version, guarded
                // separately because IsComparing may already be true.
                if (codeInsightData.IsComparing)
                {
                    if (olderCodeElementType != null)
                    {
                        codeInsightData.IsComparing = true;
                        codeInsightData.OldLoc = (int)olderCodeElementType.NbLinesOfCode;
                        codeInsightData.OldMaintainability = olderCodeElementType.m_MaintainabilityIndex;
                        codeInsightData.OldEfferentCoupling = (int)olderCodeElementType.TypeCe;
                        codeInsightData.OldAfferentCoupling = (int)olderCodeElementType.TypeCa;
                        codeInsightData.OldNbMethods = (int)olderCodeElementType.NbMethods;
                        codeInsightData.OldNbFields = (int)olderCodeElementType.NbFields;
                    }
                }
            }
            #endregion

            #region NodeMethod
            // Method branch: size, Halstead-style operand and operator counts, complexity,
            // coupling and the parent type.
            var codeElementMethod = codeElement as NodeMethod;
            if (codeElementMethod != null)
            {
                NodeMethod olderCodeElementMethod = null;
                if (XDataProvider.GetInstance().CompareContext != null)
                {
                    olderCodeElementMethod = XDataProvider.GetInstance().CompareContext.OlderVersion(codeElementMethod);
                    if (olderCodeElementMethod != null)
                        codeInsightData.IsComparing = true;
                }
                codeInsightData.NbLinesOfComment = (int)codeElementMethod.NbLinesOfComment;
                codeInsightData.NbLinesOfCode = (int)codeElementMethod.NbLinesOfCode;
                codeInsightData.NbParams = (int)codeElementMethod.NbParameters;
                codeInsightData.NbVars = (int)codeElementMethod.NbVariables;

                // The four operand and operator counts are read from m_ fields of NodeMethod and
                // narrowed to int.
                codeInsightData.UOperands = (int)codeElementMethod.m_NbUniqueOperands;
                codeInsightData.UOperators = (int)codeElementMethod.m_NbUniqueOperators;
                codeInsightData.Operands = (int)codeElementMethod.m_NbOperands;
                codeInsightData.Operators = (int)codeElementMethod.m_NbOperators;
                codeInsightData.CC = (int)codeElementMethod.CC;
                codeInsightData.EfferentCoupling = (int)codeElementMethod.MethodCe;
                codeInsightData.AfferentCoupling = (int)codeElementMethod.MethodCa;
                // As with types, NbUsed and NbUsingMe repeat the efferent and afferent coupling
                // values.
                codeInsightData.NbUsed = (int)codeElementMethod.MethodCe;
                codeInsightData.NbUsingMe = (int)codeElementMethod.MethodCa;
                codeInsightData.MaintainabilityIndex = codeElementMethod.m_MaintainabilityIndex;

                codeInsightData.PercentageCoverage =
                        Convert.ToInt32(codeElementMethod.PercentageCoverage);


                // For a method, the enclosing type is found with GetParentOfKind; if there is
                // none, ParentType stays unset.
                var parentType = codeElementMethod.GetParentOfKind(KindOfNode.Type);
                if (parentType != null)
                    codeInsightData.ParentType = XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(parentType);
                // Among the older values, only lines, maintainability, variables, complexity and
                // coupling are compared for methods.
                if (codeInsightData.IsComparing)
                {
                    if (olderCodeElementMethod != null)
                    {
                        codeInsightData.IsComparing = true;
                        codeInsightData.OldLoc = (int)olderCodeElementMethod.NbLinesOfCode;
                        codeInsightData.OldMaintainability = olderCodeElementMethod.m_MaintainabilityIndex;
                        codeInsightData.OldNbVars = (int)olderCodeElementMethod.NbVariables;
                        codeInsightData.OldCC = (int)olderCodeElementMethod.CC;
                        codeInsightData.OldEfferentCoupling = (int)olderCodeElementMethod.MethodCe;
                        codeInsightData.OldAfferentCoupling = (int)olderCodeElementMethod.MethodCa;
                    }
                }

            }
            #endregion

            #region NodeField
            // Field branch: it sets only the parent type and usage counts.
            var codeElementField = codeElement as NodeField;
            if (codeElementField != null)
            {
                var parentType = codeElementField.GetParentOfKind(KindOfNode.Type);
                if (parentType != null)
                    codeInsightData.ParentType = XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(parentType);
                // EfferentCoupling and NbUsingMe both hold the number of methods using the field,
                // and AfferentCoupling holds the number of methods assigning it.
                codeInsightData.EfferentCoupling = codeElementField.MethodsUsingMe.Count();
                codeInsightData.NbUsingMe = codeElementField.MethodsUsingMe.Count();
                codeInsightData.AfferentCoupling = codeElementField.MethodsAssigningMe.Count();
            }
            #endregion

            // Coverage availability and debt are set for every element, whichever branches
            // matched.
            codeInsightData.IsCoverageAvailable = XDataProvider.GetInstance().IsCoverageAvailable;
            codeInsightData.Debt = XDataProvider.GetInstance().GetDebtForCodeElement(codeElement);

            // For a package container, the issue counts are sums over every package found beneath
            // it, and DebRating is not set.
            var codeElementPackageContainer2 = codeElement as NodePackageContainer;
            if (codeElementPackageContainer2 != null)
            {
                // Worked example: two packages with 1 and 3 critical issues give NbCriticalIssues
                // = 4, added onto whatever value the field held before.
                foreach (NodeBase package in codeElementPackageContainer2.FindAllChildrenOfKind(KindOfNode.Package))
                {
                    codeInsightData.NbCriticalIssues += XDataProvider.GetInstance().GetNbCriticalIssuesForCodeElement(package);
                    codeInsightData.NbHighIssues += XDataProvider.GetInstance().GetNbHighIssuesForCodeElement(package);
                    codeInsightData.NbMediumIssues += XDataProvider.GetInstance().GetNbMediumIssuesForCodeElement(package);
                    codeInsightData.NbLowIssues += XDataProvider.GetInstance().GetNbLowIssuesForCodeElement(package);
                    codeInsightData.NbIssues += XDataProvider.GetInstance().GetNbIssuesForCodeElement(package);
                }
            }
            else
            {
                // Any other element gets its debt rating and issue counts assigned directly from
                // the provider, replacing earlier values.
                codeInsightData.DebRating = XDataProvider.GetInstance().GetDebtRatingForCodeElement(codeElement);
                codeInsightData.NbCriticalIssues = XDataProvider.GetInstance().GetNbCriticalIssuesForCodeElement(codeElement);
                codeInsightData.NbHighIssues = XDataProvider.GetInstance().GetNbHighIssuesForCodeElement(codeElement);
                codeInsightData.NbMediumIssues = XDataProvider.GetInstance().GetNbMediumIssuesForCodeElement(codeElement);
                codeInsightData.NbLowIssues = XDataProvider.GetInstance().GetNbLowIssuesForCodeElement(codeElement);
                codeInsightData.NbIssues = XDataProvider.GetInstance().GetNbIssuesForCodeElement(codeElement);
            }
            // This checks the provider's own IsComparing rather than the data object's, so new and
            // fixed issue counts are filled even when this element has no older version.
            if (XDataProvider.GetInstance().IsComparing)
            {
                codeInsightData.NewIssues = XDataProvider.GetInstance().GetNbNewIssuesForCodeElement(codeElement);
                codeInsightData.FixedIssues = XDataProvider.GetInstance().GetNbFixedIssuesForCodeElement(codeElement);
            }

            // The same populated object is returned whichever branches matched; no field is
            // cleared before return.
            return codeInsightData;
        }
    }
}
