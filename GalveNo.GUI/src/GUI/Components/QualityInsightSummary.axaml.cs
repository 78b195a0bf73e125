/*
 * Declares per-instance fields for a partial Avalonia user control, plus one static delegate field
 * shared by every instance.
 */
using System;
using Avalonia.Controls;
using ContextMenu = Avalonia.Controls.ContextMenu;

namespace GalveNo.GUI.Components;

public partial class QualityInsightSummary : UserControl
{
    private MainView m_MainView;
    private bool m_isInitialized;
    private ContextMenu _lastOpenContextMenu;

    private string m_currentScope;

    private static Action<object> dru;
}
