/*
 * Lists the kinds of widget a WidgetConfig can be created as.
 */
namespace GalveNo.CodeModel
{
	public enum WidgetKind
	{
        Grid, Chart, Metric, Rule, Link, Text, Skill, Issues, Gates, Graph, Summary, Synthesis
	} 
}
