// Stand-in for the engine's path library (NDepend.Path): PathHelpers and the absolute file and
// directory path classes behind the NDepend.API IAbsoluteFilePath / IAbsoluteDirectoryPath interfaces.
using System;
using System.IO;
using System.Linq;
using NDepend.Helpers;

namespace NDepend.Path
{
    public static class PathHelpers
    {
        public static IAbsoluteFilePath ToAbsoluteFilePath(this string path)
        {
            if (!TryGetAbsoluteFilePath(path, out var filePath, out var reason))
            {
                throw new ArgumentException(reason);
            }
            return filePath;
        }

        public static IAbsoluteDirectoryPath ToAbsoluteDirectoryPath(this string path)
        {
            if (!IsAbsolute(path, out var reason))
            {
                throw new ArgumentException(reason);
            }
            return new AbsoluteDirectoryPath(Normalize(path));
        }

        public static bool TryGetAbsoluteFilePath(this string path, out IAbsoluteFilePath filePath, out string failureReason)
        {
            filePath = null;
            if (!IsAbsolute(path, out failureReason))
            {
                return false;
            }
            filePath = new AbsoluteFilePath(Normalize(path));
            return true;
        }

        static bool IsAbsolute(string path, out string failureReason)
        {
            failureReason = null;
            if (string.IsNullOrWhiteSpace(path))
            {
                failureReason = "The path is empty.";
                return false;
            }
            if (!System.IO.Path.IsPathRooted(path) && !(path.Length > 1 && path[1] == ':'))
            {
                failureReason = "The path {" + path + "} is not an absolute path.";
                return false;
            }
            return true;
        }

        static string Normalize(string path)
        {
            path = path.Trim();
            if (System.IO.Path.DirectorySeparatorChar == '/')
            {
                path = path.Replace('\\', '/');
            }
            if (path.Length > 1 && path[1] != ':')
            {
                path = System.IO.Path.GetFullPath(path);
            }
            return path.Length > 1 ? path.TrimEnd('/', '\\') : path;
        }
    }

    abstract class AbsolutePathBase : IAbsolutePath
    {
        protected readonly string m_Path;

        protected AbsolutePathBase(string path)
        {
            m_Path = path;
        }

        public abstract bool Exists { get; }
        public bool IsAbsolutePath => true;
        public bool IsRelativePath => false;
        public bool IsEnvVarPath => false;
        public bool IsVariablePath => false;
        public abstract bool IsDirectoryPath { get; }
        public bool IsFilePath => !IsDirectoryPath;
        public PathMode PathMode => PathMode.Absolute;
        public bool HasParentDirectory => System.IO.Path.GetDirectoryName(m_Path) != null;

        public IAbsoluteDirectoryPath ParentDirectoryPath
        {
            get
            {
                var dir = System.IO.Path.GetDirectoryName(m_Path);
                return dir == null ? null : new AbsoluteDirectoryPath(dir);
            }
        }

        IDirectoryPath IPath.ParentDirectoryPath => ParentDirectoryPath;

        public bool IsChildOf(IDirectoryPath parentDirectory)
        {
            var parent = parentDirectory?.ToString();
            return parent != null && m_Path.Length > parent.Length + 1 && m_Path.StartsWith(parent.TrimEnd('/', '\\') + System.IO.Path.DirectorySeparatorChar);
        }

        public IAbsoluteFilePath GetBrotherFileWithName(string fileName) => ParentDirectoryPath.GetChildFileWithName(fileName);
        public IAbsoluteDirectoryPath GetBrotherDirectoryWithName(string directoryName) => ParentDirectoryPath.GetChildDirectoryWithName(directoryName);

        public override string ToString() => m_Path;
        public override bool Equals(object obj) => obj is AbsolutePathBase other && other.IsDirectoryPath == IsDirectoryPath && other.m_Path == m_Path;
        public bool NotEquals(object obj) => !Equals(obj);
        public override int GetHashCode() => m_Path.GetHashCode();
    }

    sealed class AbsoluteFilePath : AbsolutePathBase, IAbsoluteFilePath
    {
        internal AbsoluteFilePath(string path) : base(path) { }

        public override bool Exists => File.Exists(m_Path);
        public override bool IsDirectoryPath => false;
        public FileInfo FileInfo => new FileInfo(m_Path);
        public string FileName => System.IO.Path.GetFileName(m_Path);
        public string FileNameWithoutExtension => System.IO.Path.GetFileNameWithoutExtension(m_Path);
        public string FileExtension => System.IO.Path.GetExtension(m_Path);
        public bool HasExtension(string extension) => string.Equals(FileExtension, extension, StringComparison.OrdinalIgnoreCase);
        public IAbsoluteFilePath UpdateExtension(string newExtension) => new AbsoluteFilePath(System.IO.Path.ChangeExtension(m_Path, newExtension));
        public IRelativeFilePath GetRelativePathFrom(IAbsoluteDirectoryPath pivotDirectory) => throw new NotSupportedException();

        IFilePath IFilePath.GetBrotherFileWithName(string fileName) => GetBrotherFileWithName(fileName);
        IDirectoryPath IFilePath.GetBrotherDirectoryWithName(string directoryName) => GetBrotherDirectoryWithName(directoryName);
        IFilePath IFilePath.UpdateExtension(string newExtension) => UpdateExtension(newExtension);
    }

    sealed class AbsoluteDirectoryPath : AbsolutePathBase, IAbsoluteDirectoryPath
    {
        internal AbsoluteDirectoryPath(string path) : base(path) { }

        public override bool Exists => Directory.Exists(m_Path);
        public override bool IsDirectoryPath => true;
        public DirectoryInfo DirectoryInfo => new DirectoryInfo(m_Path);
        public string DirectoryName => System.IO.Path.GetFileName(m_Path);

        public NDepend.Helpers.IReadOnlyList<IAbsoluteFilePath> ChildrenFilesPath =>
            Directory.GetFiles(m_Path).Select(f => (IAbsoluteFilePath)new AbsoluteFilePath(f)).ToList().ToReadOnlyWrappedList();

        public NDepend.Helpers.IReadOnlyList<IAbsoluteDirectoryPath> ChildrenDirectoriesPath =>
            Directory.GetDirectories(m_Path).Select(d => (IAbsoluteDirectoryPath)new AbsoluteDirectoryPath(d)).ToList().ToReadOnlyWrappedList();

        public IAbsoluteFilePath GetChildFileWithName(string fileName) => new AbsoluteFilePath(System.IO.Path.Combine(m_Path, fileName));
        public IAbsoluteDirectoryPath GetChildDirectoryWithName(string directoryName) => new AbsoluteDirectoryPath(System.IO.Path.Combine(m_Path, directoryName));
        public IRelativeDirectoryPath GetRelativePathFrom(IAbsoluteDirectoryPath pivotDirectory) => throw new NotSupportedException();

        IFilePath IDirectoryPath.GetBrotherFileWithName(string fileName) => GetBrotherFileWithName(fileName);
        IDirectoryPath IDirectoryPath.GetBrotherDirectoryWithName(string directoryName) => GetBrotherDirectoryWithName(directoryName);
        IFilePath IDirectoryPath.GetChildFileWithName(string fileName) => GetChildFileWithName(fileName);
        IDirectoryPath IDirectoryPath.GetChildDirectoryWithName(string directoryName) => GetChildDirectoryWithName(directoryName);
    }
}
