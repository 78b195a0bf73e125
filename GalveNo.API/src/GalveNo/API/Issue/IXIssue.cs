/*
 * Describes one reported issue: its severity, code element, rule, file path and line, plus two
 * yes-or-no checks.
 */
namespace GalveNo.API.Issue
{
	public interface IXIssue
	{
		public Severity Severity { get; }
		public GalveNo.API.CodeModel.NodeBaseProxy CodeElement { get; }
		public IXRule Rule { get; }
		public string FilePath { get; }
		public int Line { get; }

		public bool WasAdded();
		public bool WasFixed();
	}
}
