// Stand-in for the engine's source-file helpers (NDepend.Helpers.SourceCode and .Hash): the
// source files and positions that the platforms attach to code-model nodes, and file hashes.
using System;
using Mono.Cecil.Cil;
using NDepend.CodeModel;
using NDepend.Core.CodeModelImpl;
using NDepend.Helpers.SourceCode.Hash;
using NDepend.Path;

namespace NDepend.Helpers.SourceCode.Hash
{
    public enum KindOfFileHash
    {
        NotAFileHash,
        Shallow,
    }

    public sealed class FileHash
    {
        public static readonly FileHash Empty = new FileHash(KindOfFileHash.NotAFileHash, null, 0, DateTime.MinValue);

        public FileHash(KindOfFileHash kind, byte[] hash, ulong fileLength, DateTime lastWrite)
        {
            Kind = kind;
            Hash = hash;
            FileLength = fileLength;
            LastWrite = lastWrite;
        }

        public KindOfFileHash Kind { get; }
        public byte[] Hash { get; }
        public ulong FileLength { get; }
        public DateTime LastWrite { get; }
    }
}

namespace NDepend.Helpers.SourceCode
{
    /// <summary>A source file of the analysed code; its Id is given by the platform's IdGenerator.</summary>
    public class SourceFile : ISourceFile
    {
        protected internal DocumentLanguage m_DocumentLanguage;
        protected internal FileHash m_Hash;

        public SourceFile(IAbsoluteFilePath path, DocumentLanguage languageType, FileHash hash)
        {
            FullPath = path;
            m_DocumentLanguage = languageType;
            m_Hash = hash;
        }

        public uint Id { get; set; }
        public IAbsoluteFilePath FullPath { get; }
        public FileHash Hash => m_Hash;

        public IAbsoluteFilePath FilePath => FullPath;
        public string FilePathString => FullPath.ToString();
        public string DirectoryPath => System.IO.Path.GetDirectoryName(FullPath.ToString());
        public string FileName => FullPath.FileName;
        public string FileNameWithoutExtension => FullPath.FileNameWithoutExtension;
        public string FileNameExtension => FullPath.FileExtension;
        public uint FileId => Id;

        /// <summary>Java sources are read with the Cpp document language (Cecil has no Java), so the extension decides.</summary>
        public SourceFileLanguage Language
        {
            get
            {
                switch (FileNameExtension.ToLowerInvariant())
                {
                    case ".java": return SourceFileLanguage.Java;
                    case ".cs": return SourceFileLanguage.CSharp;
                    case ".vb": return SourceFileLanguage.VBNet;
                    case ".fs": return SourceFileLanguage.FSharp;
                    case ".xaml": return SourceFileLanguage.Xaml;
                }
                return m_DocumentLanguage == DocumentLanguage.Cpp ? SourceFileLanguage.Cpp : SourceFileLanguage.Other;
            }
        }

        public override string ToString() => FilePathString;
    }

    /// <summary>Where a code element is declared: a file and its first and last lines.</summary>
    public sealed class PositionInSourceFile : IPositionInSourceFile
    {
        public PositionInSourceFile(SourceFile sourceFile, uint line, uint endLine)
        {
            SourceFileImpl = sourceFile;
            Line = line;
            EndLine = endLine;
        }

        public SourceFile SourceFileImpl { get; }
        public ISourceFile SourceFile => SourceFileImpl;
        public uint Line { get; }
        public uint EndLine { get; }
        public uint Column => 0;
    }
}

namespace NDepend.Core.CodeModelImpl
{
    public interface IPositionInSourceFile : ISourceDecl
    {
    }
}
