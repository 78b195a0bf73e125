/*
 * A plain record of one function's name, first line and counts, with no logic.
 */
namespace GalroRix.CodeStructureContainer.JavaProvider
{
	public sealed class FunctionMetric
	{
		public string name { get; set; }
		/// <summary>
		/// Starts at -1 until a caller assigns a line.
		/// </summary>
		public int firstLine { get; set; } = -1;
		public int ncss { get; set; }
		public int ccn { get; set; }
		public int multiLn { get; set; }
		public int singleLn { get; set; }
		public int javadocsLn { get; set; }
	}
}
