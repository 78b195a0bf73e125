/*
 * Declares a set of tool actions that combine as flags, and an internal interface for components
 * that are set up from the application object.
 */
using System;
using GalveNo.CodeModel;

namespace GalveNo.GUI.Components;

[Flags]
public enum ToolAction
{
    /// <summary>
    /// Each member is its own bit, from 1 up to 1 &lt;&lt; 16, so actions combine with |; None, 0,
    /// is the empty set.
    /// </summary>
    None = 0,
    CriticalIssues = 1 << 0,
    HighIssues = 1 << 1,
    MediumIssues = 1 << 2,
    LowIssues = 1 << 3,
    CodeSmell = 1 << 4,
    Design = 1 << 5,
    CodeInsight = 1 << 6,
    CodeSearch = 1 << 7,
    AIBuilder = 1 << 8,
    CodingSkills = 1 << 9,
    CodeQuery = 1 << 10,
    DSM = 1 << 11,
    DG = 1 << 12,
    CodeMap = 1 << 13,
    QualityGates = 1 << 14,
    CodeDiff = 1 << 15,
    ImplSkills = 1 << 16,
}

internal interface ILorvoraComponent
{
    void InitComponent(CCApplication application);
}
