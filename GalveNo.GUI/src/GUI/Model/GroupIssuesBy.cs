/*
 * Issues are grouped either by Rule, value 0, or by CodeElement.
 */
namespace GalveNo.GUI.Model;

public enum GroupIssuesBy
{
    Rule,
    CodeElement
}
