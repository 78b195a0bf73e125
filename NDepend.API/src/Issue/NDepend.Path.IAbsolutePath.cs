namespace NDepend.Path {
   /// <summary>
   /// Represents an absolute path to a file or directory on the file system.
   /// This interface is the base of <see cref="IAbsoluteFilePath"/> and <see cref="IAbsoluteDirectoryPath"/>.
   /// </summary>
   public interface IAbsolutePath : IPath {
      /// <summary>Gets a value indicating whether the file or directory exists on the file system.</summary>
      bool Exists { get; }

      /// <summary>Gets the parent directory of this path.</summary>
      new IAbsoluteDirectoryPath ParentDirectoryPath { get; }
   }
}
