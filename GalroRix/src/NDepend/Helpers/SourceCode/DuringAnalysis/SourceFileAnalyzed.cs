/*
 * Holds an analyzed source file's path and language, starting with an empty hash; internal setters
 * later replace the language and the content hash.
 */
using NDepend.Path;
using NDepend.Helpers.SourceCode.Hash;
using Mono.Cecil.Cil;

namespace NDepend.Helpers.SourceCode.DuringAnalysis {
	public class SourceFileAnalyzed : SourceFile{

		internal SourceFileAnalyzed(IAbsoluteFilePath path, DocumentLanguage languageType) : base(path,languageType,FileHash.Empty) { }

		internal void SetLanguageType(DocumentLanguage languageType) {
			m_DocumentLanguage = languageType;
		}

		internal void SetSourceFileHash(FileHash hash) {
			this.m_Hash = hash;
		}
	}
}
