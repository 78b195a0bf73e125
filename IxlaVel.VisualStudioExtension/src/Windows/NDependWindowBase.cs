/*
 * Base tool window for the extension's panels; each subclass passes a panel kind, a caption and a
 * bitmap index. When Visual Studio initializes the pane, it fetches the package and opens the
 * package's DPI scope. Inside that scope it fills m_Control with either the disabled-package
 * control or the control the kernel's windows manager returns for that panel kind. Window hands
 * that control to Visual Studio. The static map from panel kinds to subclasses is given to the
 * package kernel when the kernel is built.
 */
using System;
using Microsoft.VisualStudio.Shell;
using IxlaVel.VisualStudioExtension.Base;
using IxlaVel.VisualStudioExtension.VsApiWrapping.Windows;
using System.Windows.Forms;
using NDepend.Product.ErrorHandling;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IxlaVel.VisualStudioExtension.Windows {
    public abstract class NDependWindowBase : ToolWindowPane, IVsDpiAeware
    {
        /// <summary>
        /// Stored as an int and cast back to VSPanelKind in InitializeWhenPackageEnabled;
        /// subclasses pass (int)VSPanelKind values.
        /// </summary>
        private readonly int m_VSPanelKind;
        /// <summary>
        /// Copy of the caption, reapplied once the kernel is reached and used to label error
        /// messages.
        /// </summary>
        private readonly String m_Caption;
        private Panel myPanel;
        /// <summary>
        /// Returned by Window; null if initialization threw.
        /// </summary>
        private Control m_Control;

        protected NDependWindowBase(int vsPanelKind, String caption, int bitmaptIndex) {
            m_VSPanelKind = vsPanelKind;
            // All windows share bitmap resource 302; bitmaptIndex picks the image within it.
            this.BitmapResourceID = 302;
            this.BitmapIndex = bitmaptIndex;
            this.Caption = caption;
            m_Caption = caption;
        }

        protected override void Initialize() {
            var ndependPackage = CastAsNDependPackage(base.Package);
            // The scope is disposed before base.Initialize runs, so only control creation happens
            // inside it.
            using (ndependPackage.CreateNewVisualStudioDpiAwarenessScope()) {
                if (ndependPackage.IsDisabled) {
                    m_Control = ndependPackage.GetPackageDisabledControl();
                }
                else {
                    InitializeWhenPackageEnabled(ndependPackage);
                }
            }
            base.Initialize();
        }

        /// <summary>
        /// Precondition: the package implements INDependPackageHolder; otherwise the as-cast gives
        /// null and the call throws NullReferenceException.
        /// </summary>
        static INDependPackage CastAsNDependPackage(Object packageUntyped) {
            return (packageUntyped as INDependPackageHolder).GetINDependPackageObj();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitializeWhenPackageEnabled(INDependPackage ndependPackage) {
            try {
                // Note this cast must be performed in a dedicated method with attribute "MethodImplOptions.NoInlining"
                // otherwise when the method calling TryGetPackageKernel is executed no indentifier are available when entering in a debug session
                ndependPackage.TryGetPackageKernel(out IPackageKernel kernel);

                var vsPanelKind = (VSPanelKind)m_VSPanelKind;
                var panelKind =  VSPanelKindHelper.GetPanelKind(vsPanelKind);
                // I don't know why but the caption reset to its intial value "XXX": I reset it to its expected value
                base.Caption = m_Caption;
                // The windows manager builds the control for this panel kind and is given a
                // wrapper around this pane.
                m_Control = kernel.WindowsManager.GetParentControlFromPanelKind(panelKind, new VSToolWindowPane(this));
            } catch (Exception ex) {
                // Exceptions are shown in a modal ErrorForm and leave m_Control null.
                String info = $"Exception on NDependWindowBase.InitializeWhenPackageEnabled({m_Caption})";
                new ErrorForm(info, ex, KindOfErrorForm.Panel).ShowDialog();
            }
        }


        uint IVsDpiAeware.Mode {
            get {
                return 3; // DpiAwareness_PerMonitorAwareV2 (https://msdn.microsoft.com/fr-fr/library/windows/desktop/mt765201.aspx)
            }
        }

        public override System.Windows.Forms.IWin32Window Window {
            get { return m_Control; }
        }

        /// <summary>
        /// Builds a new dictionary on every call. Each of the 14 panel kinds maps to the subclass
        /// whose constructor passes the VSPanelKind of the same name.
        /// </summary>
        internal static IDictionary<NDepend.Base.PanelKind, Type> GetDicoPanelKind2WindowType() {
            return new Dictionary<NDepend.Base.PanelKind, Type>{
                {NDepend.Base.PanelKind.StartPage, typeof(WindowStartPage)},
                {NDepend.Base.PanelKind.Dashboard, typeof(WindowDashboard)},
                {NDepend.Base.PanelKind.AIPanel, typeof(WindowAIPage)},
                {NDepend.Base.PanelKind.Treemap, typeof(WindowTreemap)},
                {NDepend.Base.PanelKind.Matrix, typeof(WindowMatrix)},
                {NDepend.Base.PanelKind.Graph, typeof(WindowGraph)},
                {NDepend.Base.PanelKind.Help, typeof(WindowHelp)},
                {NDepend.Base.PanelKind.QueryExplorer, typeof(WindowQueryExplorer)},
                {NDepend.Base.PanelKind.QueryRuleEditor, typeof(WindowQueryEdit)},
                {NDepend.Base.PanelKind.ClassBrowser, typeof(WindowClassBrowser)},
                {NDepend.Base.PanelKind.Information, typeof(WindowInfo)},
                {NDepend.Base.PanelKind.ProjectProperties, typeof(WindowProjectProperties)},
                {NDepend.Base.PanelKind.ErrorList, typeof(WindowErrorList)},
                {NDepend.Base.PanelKind.Search, typeof(WindowSearch)}};
        }

    }
}
