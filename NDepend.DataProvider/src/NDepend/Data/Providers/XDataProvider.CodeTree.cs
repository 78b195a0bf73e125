using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using GalveNo.API.CodeModel;
using NDepend.CodeModel;
using NDepend.Path;
using NDepend.Core.CodeModelImpl;

namespace NDepend.Data.Providers
{
    public partial class XDataProvider
    {
        private void PopulateChildPackages(ref CodeTreeData codeTreeInitialData, NodePackage nodeNamespace) {
            if (nodeNamespace == null) return;
            // Packages in the model don't nest: the children of "A" are the project's packages
            // named below it ("A.B", "A.B.C"), of which GetFilteredPackages keeps the nearest.
            var childPkgs = GetFilteredPackages(nodeNamespace.ParentProject.ChildPackages.Where(p => p.Name.StartsWith(nodeNamespace.Name + ".", StringComparison.Ordinal)))
                .OrderBy(ns => ns?.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                .ToList();
            // Every visited package gets a key, even an empty one, so callers can look up any
            // shown package.
            if (!codeTreeInitialData.Childs.ContainsKey(nodeNamespace.m_Id)) codeTreeInitialData.Childs[nodeNamespace.m_Id] = new List<NodeBaseProxy>();
            foreach (var c in childPkgs) {
                var child = GetNodeBaseProxyFromNodeBase(c);
                codeTreeInitialData.Childs[nodeNamespace.m_Id].Add(child);
                // Recursion depth follows the nesting depth of packages.
                PopulateChildPackages(ref codeTreeInitialData, c);
            }
            if (codeTreeInitialData.Childs.TryGetValue(nodeNamespace.m_Id, out List<NodeBaseProxy> list)) {
                // Fields sort first because false orders before true. Every other kind then sorts
                // by case-insensitive name.
                codeTreeInitialData.Childs[nodeNamespace.m_Id] = list
                    .OrderBy(c => c.KindOfNode != KindOfElement.Field)
                    .ThenBy(c => c.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }
        }
        public static List<NodePackage> GetFilteredPackages(IEnumerable<IPackage> allPackages) {
            var listOfFilteredPackages = new List<NodePackage>();
            // Sorting by name length puts every parent name ahead of its longer sub-names, so the
            // prefix check below already sees a kept parent. With "A", "A.B" and "AB", "A" and
            // "AB" are kept; "A.B" is left for PopulateChildPackages to show below "A".
            var sortedPackages = allPackages
                .OrderBy(n => n.Name.Length)
                .ThenBy(n => n.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();
            foreach (var ns in sortedPackages) {
                // The "." suffix keeps only true sub-names out. "AB" does not start with "A." and
                // stays.
                bool isSubOfSome = listOfFilteredPackages.Any(existing => ns.Name.StartsWith(existing.m_Name + ".", StringComparison.Ordinal));
                if (isSubOfSome) continue;
                if (ns is NodePackage concreteNs) {
                    listOfFilteredPackages.Add(concreteNs);
                }
            }
            return listOfFilteredPackages;
        }
        private void BuildNamespaceContainerMap(NodeComposite root, Dictionary<int, NodePackageContainer> map) {
            if (root == null) return;
            if (root.Children != null) {
                foreach (var container in root.Children.OfType<NodePackageContainer>()) {
                    foreach (var ns in container.Children.OfType<NodePackage>()) {
                        // The first container that holds a package keeps the mapping. Later
                        // containers holding the same id are ignored.
                        if (!map.ContainsKey(ns.m_Id)) map[ns.m_Id] = container;
                    }
                    // Only containers are walked further. Packages are never descended into here.
                    BuildNamespaceContainerMap(container, map);
                }
            }
        }
        /// <summary>
        /// Returns true when oldId can be reached from newId through childs. Moving oldId's
        /// children under newId would then put a node inside its own subtree. oldId equal to newId
        /// also returns true.
        /// </summary>
        private bool CreatesCycle(
            int oldId,
            int newId,
            Dictionary<int, List<NodeBaseProxy>> childs) {
            var stack = new Stack<int>();
            var visited = new HashSet<int>();

            stack.Push(newId);

            while (stack.Count > 0) {
                int id = stack.Pop();

                // The visited set stops the walk from looping when childs already holds a cycle.
                if (!visited.Add(id))
                    continue;

                if (id == oldId)
                    return true;

                if (childs.TryGetValue(id, out var list)) {
                    foreach (var m in list)
                        stack.Push(m.Id);
                }
            }

            return false;
        }
        /// <summary>
        /// Parents is keyed by id, so a parent shared by many nodes overwrites its entry instead of
        /// adding a duplicate. Kinds not listed here add nothing.
        /// </summary>
        private void AddParentNodes(NodeBase item, ref NodeDependenciesResult result) {
            if (item == null || result == null) return;
            switch (item.m_KindOfNode) {
                case KindOfNode.Type:
                    var droppedParent1 = item.GetParentOfKind(KindOfNode.Package);
                    if (droppedParent1 != null) result.Parents[droppedParent1.m_Id] = GetNodeBaseProxyFromNodeBase(droppedParent1);
                    break;
                case KindOfNode.Method:
                    var droppedParent2 = item.GetParentOfKind(KindOfNode.Package);
                    if (droppedParent2 != null) result.Parents[droppedParent2.m_Id] = GetNodeBaseProxyFromNodeBase(droppedParent2);
                    var droppedParent3 = item.GetParentOfKind(KindOfNode.Type);
                    if (droppedParent3 != null) result.Parents[droppedParent3.m_Id] = GetNodeBaseProxyFromNodeBase(droppedParent3);
                    break;
                case KindOfNode.Field:
                case KindOfNode.Event:
                    var droppedParent4 = item.GetParentOfKind(KindOfNode.Package);
                    if (droppedParent4 != null) result.Parents[droppedParent4.m_Id] = GetNodeBaseProxyFromNodeBase(droppedParent4);
                    var droppedParent5 = item.GetParentOfKind(KindOfNode.Type);
                    if (droppedParent5 != null) result.Parents[droppedParent5.m_Id] = GetNodeBaseProxyFromNodeBase(droppedParent5);
                    var droppedParent6 = item.GetParentOfKind(KindOfNode.Method);
                    if (droppedParent6 != null) result.Parents[droppedParent6.m_Id] = GetNodeBaseProxyFromNodeBase(droppedParent6);
                    break;
            }
        }
		public void GetFullNodeDependencies (int codeEntity, Action<NodeDependenciesResult> action) {
            // An unknown id returns without calling action.
            if (!allnodes.TryGetValue(codeEntity, out var droppedNodeBase)) return;
            var droppedNodeBaseProxy = GetNodeBaseProxyFromNodeBase(droppedNodeBase);
            var droppedNodeDependenciesResult = new NodeDependenciesResult();
            if (droppedNodeBase.NodesThatIUse != null) droppedNodeDependenciesResult.DirectUsed.AddRange(droppedNodeBase.NodesThatIUse.Select(GetNodeBaseProxyFromNodeBase));
            if (droppedNodeBase.NodesWhichUseMe != null) droppedNodeDependenciesResult.DirectUsingMe.AddRange(droppedNodeBase.NodesWhichUseMe.Select(GetNodeBaseProxyFromNodeBase));
            if (droppedNodeBase.NodesThatIUse != null) {
                foreach (var _droppedNodeBase in droppedNodeBase.NodesThatIUse) AddParentNodes(_droppedNodeBase, ref droppedNodeDependenciesResult);
            }
            if (droppedNodeBase.NodesWhichUseMe != null) {
                foreach (var _droppedNodeBase in droppedNodeBase.NodesWhichUseMe) AddParentNodes(_droppedNodeBase, ref droppedNodeDependenciesResult);
            }
            Func<NodeBaseProxy, IEnumerable<NodeBaseProxy>> getUsedNodes =
                proxy => allnodes.TryGetValue(proxy.Id, out var node)
                    ? node.NodesThatIUse?.Select(GetNodeBaseProxyFromNodeBase) ?? Enumerable.Empty<NodeBaseProxy>()
                    : Enumerable.Empty<NodeBaseProxy>();
            // Distance 0 marks the start node itself in the used map.
            droppedNodeDependenciesResult.UsedDistances[droppedNodeBaseProxy] = 0;
            ComputeIndirectDependencies(
                droppedNodeBaseProxy,
                getUsedNodes,
                droppedNodeDependenciesResult.UsedDistances);
            Func<NodeBaseProxy, IEnumerable<NodeBaseProxy>> getUsingMeNodes =
                proxy => allnodes.TryGetValue(proxy.Id, out var node)
                    ? node.NodesWhichUseMe?.Select(GetNodeBaseProxyFromNodeBase) ?? Enumerable.Empty<NodeBaseProxy>()
                    : Enumerable.Empty<NodeBaseProxy>();
            droppedNodeDependenciesResult.UsingMeDistances[droppedNodeBaseProxy] = 0;
            ComputeIndirectDependencies(
                droppedNodeBaseProxy,
                getUsingMeNodes,
                droppedNodeDependenciesResult.UsingMeDistances);
            // A node at distance 1 in both directions is listed as a direct cycle, any other node
            // reached both ways as an indirect one.
            foreach (var kv in droppedNodeDependenciesResult.UsedDistances) {
                if (kv.Value == 1 &&
                    droppedNodeDependenciesResult.UsingMeDistances.TryGetValue(kv.Key, out var d2) && d2 == 1) {
                    droppedNodeDependenciesResult.DirectCycles.Add(kv.Key);
                }
            }
            foreach (var kv in droppedNodeDependenciesResult.UsedDistances) {
                if (droppedNodeDependenciesResult.UsingMeDistances.TryGetValue(kv.Key, out var d2) && (kv.Value > 1 || d2 > 1)) {
                    droppedNodeDependenciesResult.IndirectCycles.Add(kv.Key);
                }
            }
            // Parents are added for every node reached in either direction, not just direct
            // neighbours. The start node is skipped in the used direction.
            foreach (var proxy in droppedNodeDependenciesResult.UsedDistances.Keys) {
                if (proxy.Id != droppedNodeBase.m_Id) {
                    if (allnodes.ContainsKey(proxy.Id)) AddParentNodes(allnodes[proxy.Id], ref droppedNodeDependenciesResult);
                }
            }
            foreach (var proxy in droppedNodeDependenciesResult.UsingMeDistances.Keys) {
                if (allnodes.ContainsKey(proxy.Id)) AddParentNodes(allnodes[proxy.Id], ref droppedNodeDependenciesResult);
            }
            // When action is null, all the work is done but the result is never delivered.
            if (action == null) return;
            action(droppedNodeDependenciesResult);
        }
		public void GetCodeTreeInitialData (Action<CodeTreeData> action) {
            var droppedCodeTreeInitialData = new CodeTreeData();
            // Third-party projects are left out of the tree. The remaining projects are ordered by
            // name, ignoring case.
            var projectNames = CodeBase.Projects
		            .Where(p => !p.IsThirdParty)
		            .OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
		            .ToList();
            foreach( var proj in projectNames) {
            	droppedCodeTreeInitialData.Parents.Add(GetNodeBaseProxyFromNodeBase(proj as NodeBase));
                // Packages named exactly "__Violations" or "Violations" are left out, and the
                // match is case-sensitive.
                var childPkgs = GetFilteredPackages(
                                        proj.ChildPackages.Where(p => p.Name != "__Violations" && p.Name != "Violations"))
                    .OrderBy(ns => ns?.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                    .ToList();
                foreach (var child in childPkgs) {
                    // A project gets a Childs entry only when it has at least one package left
                    // after filtering.
                    if (!droppedCodeTreeInitialData.Childs.ContainsKey(proj.UniqueID)) droppedCodeTreeInitialData.Childs[proj.UniqueID] = new List<NodeBaseProxy>();
                    droppedCodeTreeInitialData.Childs[proj.UniqueID].Add(GetNodeBaseProxyFromNodeBase(child));
                    PopulateChildPackages(ref droppedCodeTreeInitialData, child);
                }
            }
            // Project lists are built unsorted above, so every list is sorted here. Package lists
            // are sorted again as well.
            foreach (var id in droppedCodeTreeInitialData.Childs.Keys.ToList()) {
                droppedCodeTreeInitialData.Childs[id] = droppedCodeTreeInitialData.Childs[id]
                    .OrderBy(c => c.KindOfNode != KindOfElement.Field)
                    .ThenBy(c => c.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }
            var mergedClasses = new Dictionary<int,int>();
            var namespaceContainer = new Dictionary<int, NodePackageContainer>();
            foreach (var child in CodeBase.Projects.OfType<NodeComposite>()) {
                BuildNamespaceContainerMap(child, namespaceContainer);
            }
            // Each merge first checks for a cycle, then appends oldId's children to newId and
            // removes oldId's entry.
            foreach (var ( oldId, newId ) in mergedClasses) {
                if (CreatesCycle(oldId, newId, droppedCodeTreeInitialData.Childs))
                    continue;
                if (!droppedCodeTreeInitialData.Childs.TryGetValue(oldId, out var list))
                    continue;
                if (!droppedCodeTreeInitialData.Childs.ContainsKey(newId))
                    droppedCodeTreeInitialData.Childs[newId] = new List<NodeBaseProxy>();

                droppedCodeTreeInitialData.Childs[newId].AddRange(list);
                droppedCodeTreeInitialData.Childs.Remove(oldId);
            }
            // Lists are sorted again because children appended by a merge end up after newId's own
            // children.
            foreach (var id in droppedCodeTreeInitialData.Childs.Keys.ToList()) {
                droppedCodeTreeInitialData.Childs[id] = droppedCodeTreeInitialData.Childs[id]
                    .OrderBy(c => c.KindOfNode != KindOfElement.Field)
                    .ThenBy(c => c.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }
            if (action == null) return;
            action(droppedCodeTreeInitialData);
        }
        /// <summary>Whether the file is a compilation database the C/C++ platform reads: a JSON array of entries with "directory", "file", and "command" or "arguments".</summary>
        public void CheckIfValidCMake (string filepath, Action<bool> action) {
            if (action == null) return;
            bool valid;
            try {
                using var document = JsonDocument.Parse(File.ReadAllText(filepath));
                valid = document.RootElement.ValueKind == JsonValueKind.Array && document.RootElement.GetArrayLength() > 0 && document.RootElement.EnumerateArray().All(e => e.ValueKind == JsonValueKind.Object
                    && e.TryGetProperty("directory", out _) && e.TryGetProperty("file", out _) && (e.TryGetProperty("command", out _) || e.TryGetProperty("arguments", out _)));
            } catch (Exception) { valid = false; }
            action(valid);
        }
        public void GetSolutionConfigurations (string filepath, Action<List<string>, List<string>, string> action) {
            List<string> cpus = new List<string>();
            List<IAbsoluteFilePath> visualStudioSolutionFiles = new List<IAbsoluteFilePath>();
            string activeSolutionFile = "";
            List<string> platforms = new List<string>();
            // The solution's C/C++ project files, and its configurations (a .sln's SolutionConfigurationPlatforms, e.g. "Debug|x64"; the first is the active one).
            if (File.Exists(filepath) && Regex.IsMatch(filepath, "\\.slnx?$", RegexOptions.IgnoreCase)) {
                visualStudioSolutionFiles.AddRange(IxlaVel.Platform.Cpp.CppProviderImpl.SolutionProjects(filepath).Select(p => p.ToAbsoluteFilePath()));
                cpus.AddRange(Regex.Match(File.ReadAllText(filepath), "GlobalSection\\(SolutionConfigurationPlatforms\\)[^\\n]*\\n(.*?)EndGlobalSection", RegexOptions.Singleline).Groups[1].Value
                    .Split('\n').Select(l => l.Split('=')[0].Trim()).Where(l => l != ""));
                activeSolutionFile = cpus.FirstOrDefault() ?? "";
            }
            foreach (var item in visualStudioSolutionFiles) {
                platforms.Add(item.ToString());
            }
            if (action == null) return;
            action(platforms, cpus, activeSolutionFile);
        }
    }
}
