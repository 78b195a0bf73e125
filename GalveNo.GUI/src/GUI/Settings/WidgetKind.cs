/*
 * Twelve widget kinds, numbered implicitly from Query 0 to VSCode 11.
 */
namespace GalveNo.GUI.Settings;

public enum WidgetKind
{
    Query,
    Chart,
    Metric,
    Rule,
    Link,
    Text,
    Skill,
    Issues,
    Gate,
    Graph,
    Summary,
    VSCode
}
