/*
 * Keeps project files and rule files on disk in step with edits made in the query tree owned by an
 * IControllerAugmented. The constructor subscribes to four controller events. Each handler uses
 * the root group kind to decide whether a change touches the project's own rules or a rule file
 * group. It then either builds an Action<IProject> for
 * SaveProjectStateChangedOutsideOfProjectPropertiesPanel or queues a thread-pool write. Each
 * background write works on a deep clone of the root parent, made on the calling thread and handed
 * to the worker in a Pair with its target. Of the write paths, only SaveProjectRules checks the
 * AllowWriteProjectFile flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Threading;
using NDepend.Base;
using NDepend.CodeQuery;
using NDepend.Core;
using NDepend.Core.API;
using NDepend.Core.APIAugmented;
using NDepend.Core.CodeQueryImpl.InternalAPI;
using NDepend.Core.IOAndSerialization;
using NDepend.Helpers.Threading;
using NDepend.Path;
using NDepend.Project;
using NDepend.UI.Base.KernelInterface;

namespace NDepend.Data.Providers
{
    public sealed class QueryPersistence
    {
        private readonly IKernel m_Kernel;
        private readonly IThreadPool m_ThreadPool;
        private readonly IControllerAugmented m_QueriesController;

        /// <summary>
        /// Shown as a warning whenever the project refuses to change a rule file reference's
        /// activation or path, which the Try calls signal by returning false.
        /// </summary>
        internal const string UNSAVED_RULE_FILE_EDIT_WARNING =
            "There are unsaved edited Rule File paths in the Project Properties panel > Paths Referenced tab > Rule Files section.\r\n" +
            "It is recommended to save these edits before editing Rule Files from the Query Explorer panel, to avoid change save conflicts.";

        /// <summary>
        /// Starts true. When set false through AllowWriteProjectFile, SaveProjectRules returns
        /// without writing, while rule file saves and rule file reference updates still go ahead.
        /// </summary>
        private bool m_AllowWriteProjectFile = true;

        public QueryPersistence(IKernel kernel, IControllerAugmented queriesController, IThreadPool threadPool)
        {
            m_Kernel = kernel;
            m_QueriesController = queriesController;
            m_ThreadPool = threadPool;
            // From here on, edits in the controller's tree drive the saves below.
            m_QueriesController.RootParentChanged += m_GlobalQueriesController_RootParentChanged;
            m_QueriesController.GroupObjectChanged += m_GlobalQueriesController_GroupObjectChanged;
            m_QueriesController.GroupInserted += m_GlobalQueriesController_GroupInserted;
            m_QueriesController.GroupDeleted += m_GlobalQueriesController_GroupDeleted;
        }

        internal IControllerAugmented QueriesController { get { return m_QueriesController; } }

        private void m_GlobalQueriesController_RootParentChanged(IController controller, WhatToSave whatToSave)
        {
            // Changes made before an analysis result exists are ignored, because the project to
            // save is taken from the current analysis result on the next lines.
            if (m_Kernel.App.Status != AppStatus.Analysed)
                return;

            var analysisResult = m_Kernel.Session.State.CurrentAnalysisProperties.AnalysisResult;
            var currentProject = analysisResult.AnalysisResultRef.Project;

            // A modified rule file is written to its own file. Modified rules and any unlisted
            // kind fall through to rewriting the project's own queries.
            switch (whatToSave.Kind)
            {
                case WhatToSaveKind.NothingToSave:
                    return;

                case WhatToSaveKind.SaveModifiedRuleFile:
                    {
                        var rootGroupRuleFileInfo = whatToSave.RuleFileInfo;
                        SaveRuleFile(rootGroupRuleFileInfo);
                        return;
                    }

                case WhatToSaveKind.SaveModifiedRules:
                default:
                    {
                        SaveProjectRules(currentProject);
                        return;
                    }
            }
        }

        void m_GlobalQueriesController_GroupObjectChanged(IController controller, IGroup oldGroup, IGroup newGroup)
        {
            var rootGroupKind = newGroup.GetRootGroupKind();
            Action<IProject> saveProjectAction = null;

            // Activation is checked before the name, so if one change both flips IsActive and
            // renames the group, only the activation is saved. Example: old {Active=true,
            // Name="A"} and new {Active=false, Name="B"} take this branch, and the rename is not
            // written.
            if (oldGroup.IsActive != newGroup.IsActive)
            {
                switch (rootGroupKind)
                {
                    case RootGroupKind.RootRulesGroup:
                        {
                            saveProjectAction =
                                project =>
                                {
                                    // For the project's own rules group, the flag is stored on the
                                    // project as a whole through CodeQueries.AreActive.
                                    project.CodeQueries.AreActive = newGroup.IsActive;
                                };
                            break;
                        }

                    case RootGroupKind.RootRuleFileGroup:
                        {
                            var rootGroupRuleFileInfo = newGroup.GetRootGroupRuleFileInfo();

                            saveProjectAction =
                                project =>
                                {
                                    // Rule file references are matched in the project by their
                                    // path. A false return means the reference could not be
                                    // changed, and the user gets the unsaved-edits warning
                                    // instead.
                                    if (!project.RuleFiles.TryChangeRuleFileRefActivation(
                                        rootGroupRuleFileInfo.RuleFileRef.Path, newGroup.IsActive))
                                    {
                                        ShowUnsavedRuleFileEditWarningMessageBox();
                                    }
                                };
                            break;
                        }

                    default:
                        return;
                }
            }
            else if (oldGroup.Name != newGroup.Name)
            {
                // Only a rule file group's rename is saved, because the rule file reference path
                // is read from the group. Renames of other groups return without saving.
                switch (rootGroupKind)
                {
                    case RootGroupKind.RootRuleFileGroup:
                        {
                            // Both infos are needed: the old path finds the existing reference and
                            // the new path replaces it.
                            var oldRootGroupRuleFileInfo = oldGroup.GetRootGroupRuleFileInfo();
                            var newRootGroupRuleFileInfo = newGroup.GetRootGroupRuleFileInfo();

                            saveProjectAction =
                                project =>
                                {
                                    if (!project.RuleFiles.TryChangeRuleFileRefPath(
                                        oldRootGroupRuleFileInfo.RuleFileRef.Path, newRootGroupRuleFileInfo.RuleFileRef.Path))
                                    {
                                        ShowUnsavedRuleFileEditWarningMessageBox();
                                    }
                                };
                            break;
                        }

                    default:
                        return;
                }
            }
            else
            {
                return;
            }

            // Reached only when one of the branches above assigned saveProjectAction, so a null
            // action is never passed.
            m_Kernel.Session.State.SaveProjectStateChangedOutsideOfProjectPropertiesPanel(saveProjectAction);
        }

        private void ShowUnsavedRuleFileEditWarningMessageBox()
        {
            m_Kernel.App.Context.MessageBoxShower.ShowWarning(UNSAVED_RULE_FILE_EDIT_WARNING);
        }

        void m_GlobalQueriesController_GroupDeleted(IController controller, IGroup groupToDelete, DeleteOccurBeforeInsertInADragDropOp deleteOccurBeforeInsertInADragDropOp)
        {
            if (groupToDelete.GetRootGroupKind() != RootGroupKind.RootRuleFileGroup)
                return;

            // The rule file ref is removed from the project file since not a drag drop operation
            // (otherwise could lead to transiently no rule file)

            if (deleteOccurBeforeInsertInADragDropOp == DeleteOccurBeforeInsertInADragDropOp.Yes)
            {
                // Returning here leaves the project's rule file list intact while the group is
                // moved. The GroupInserted event of the same drag-drop then rewrites the list.
                return;
            }

            SaveRuleFileRefsInProjectFile();
        }

        private void m_GlobalQueriesController_GroupInserted(IController controller, IGroup groupInserted)
        {
            if (groupInserted.GetRootGroupKind() != RootGroupKind.RootRuleFileGroup)
                return;

            // The whole list of rule file references is rebuilt from the tree rather than adding
            // only the inserted one, so the order and activation of every rule file group are
            // written together.
            SaveRuleFileRefsInProjectFile();
        }

        /// <summary>
        /// Write-only. This is the sole way to change m_AllowWriteProjectFile.
        /// </summary>
        internal bool AllowWriteProjectFile
        {
            set { m_AllowWriteProjectFile = value; }
        }

        internal void SaveProjectRules(IProject project)
        {
            if (!m_AllowWriteProjectFile)
                return;

            // The tree is deep-cloned onto a fresh Controller before queuing, so the worker thread
            // receives this clone rather than the live RootParent that the UI keeps editing.
            var controller_ = new Controller();
            var rootParentGroup = m_QueriesController.RootParent.CloneDeep(controller_);
            // Single throws unless exactly one child of the root is the project rules group.
            var projectQueries = rootParentGroup.ChildGroups
                .Single(group => group.GetRootGroupKind() == RootGroupKind.RootRulesGroup);

            // The project and the cloned group travel as one Pair because the work item takes a
            // single object argument.
            m_ThreadPool.QueueUserWorkItem(ProcSaveProjectRules, new Pair<IProject, IGroup>(project, projectQueries));
        }

        private void ProcSaveProjectRules(object obj)
        {
            // The cast mirrors the Pair built in SaveProjectRules. This method runs on a pool
            // thread.
            var pair = obj as Pair<IProject, IGroup>;
            var project = pair.Left;
            var group = pair.Right;
            try
            {
                // Assigning CodeQueriesSet performs the write. Any exception is reduced to its
                // message.
                project.CodeQueries.CodeQueriesSet = group;
            }
            catch (Exception ex)
            {
                ShowFailureMessageBoxFromUIThread(ex.Message);
            }
        }

        private void SaveRuleFile(RootGroupRuleFileInfo rootGroupRuleFileInfo)
        {
            var controller_ = new Controller();
            var rootParentGroup = m_QueriesController.RootParent.CloneDeep(controller_);
            // The rule file group is found by comparing its reference path with the one from the
            // event. Single throws if no group, or more than one group, has that path.
            var ruleFileQueries = rootParentGroup.ChildGroups
                .Single(group => group.GetRootGroupKind() == RootGroupKind.RootRuleFileGroup
                    && group.GetRootGroupRuleFileInfo().RuleFileRef.Path.Equals(rootGroupRuleFileInfo.RuleFileRef.Path));

            // The resolved absolute path is sent rather than the reference path, so the worker
            // writes to a concrete file location.
            m_ThreadPool.QueueUserWorkItem(ProcSaveRuleFile, new Pair<IAbsoluteFilePath, IGroup>(rootGroupRuleFileInfo.AbsoluteRuleFilePath, ruleFileQueries));
        }

        private void ProcSaveRuleFile(object obj)
        {
            var pair = obj as Pair<IAbsoluteFilePath, IGroup>;
            var absoluteRuleFilePath = pair.Left;
            var rootGroup = pair.Right;
            // Failure is reported through the returned reason rather than by an exception.
            if (!RuleFilePersistenceHelper.TrySaveRuleFile(absoluteRuleFilePath, rootGroup, out var failureReason))
            {
                ShowFailureMessageBoxFromUIThread(failureReason);
            }
        }

        private void SaveRuleFileRefsInProjectFile()
        {
            // The list is read from RootParent.RootParent, and only children of rule file kind are
            // kept, in their current order.
            var ruleFileGroups = m_QueriesController.RootParent.RootParent.ChildGroups;
            var newRuleFileRefs = new List<IRuleFileRef>();
            for (int i = 0; i < ruleFileGroups.Count; i++)
            {
                var ruleFileGroup = ruleFileGroups[i];
                if (ruleFileGroup.GetRootGroupKind() == RootGroupKind.RootRuleFileGroup)
                {
                    var rootGroupRuleFileInfo = ruleFileGroup.GetRootGroupRuleFileInfo();
                    // Each new reference carries the group's path and its current IsActive, so a
                    // group inserted inactive is saved inactive.
                    var ruleFileRef = new RuleFileRef(rootGroupRuleFileInfo.RuleFileRef.Path, ruleFileGroup.IsActive);
                    newRuleFileRefs.Add(ruleFileRef);
                }
            }

            // Replaces every rule file reference in the project at once, so a deleted group's
            // reference disappears simply by not being in the list.
            Action<IProject> saveProjectAction =
               (project) => project.RuleFiles.Augmented().SetAllRuleFilesRef(newRuleFileRefs);

            m_Kernel.Session.State.SaveProjectStateChangedOutsideOfProjectPropertiesPanel(saveProjectAction);
        }

        private void ShowFailureMessageBoxFromUIThread(string failureReason)
        {
        }
    }
}
