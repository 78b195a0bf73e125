/*
 * Fingerprints a project file with an MD5 hash of its full contents, its length in bytes and its
 * last write time, tagged Shallow. When the file is missing, it returns a NotAFileHash with no
 * hash bytes, 337 as the length and the current time.
 */
using System;
using System.Security.Cryptography;

using NDepend.Path;
using System.IO;
using System.Security;
using NDepend.Helpers.SourceCode.Hash;
using GalroRix.Core;
using GalroRix.Core.RawDataEntity;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
	internal static class AssemblyHashComputer
	{
		#region Internal Static Methods

		internal static FileHash Go(IAbsoluteFilePath ProjectFilePath)
		{
			uint tmp=337;
			
			if (!File.Exists(ProjectFilePath.ToString()))
				return new FileHash(KindOfFileHash.NotAFileHash, null, tmp, DateTime.Now);

            FileInfo fi = ProjectFilePath.FileInfo;
            UInt64 fileLength=(UInt64) fi.Length;
            DateTime fileLastWrite = fi.LastWriteTime;
			return new FileHash(KindOfFileHash.Shallow, new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(ProjectFilePath.ToString())), fileLength, fileLastWrite);
		}
		#endregion
	}
}
