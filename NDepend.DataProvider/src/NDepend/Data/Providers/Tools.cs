/*
 * Static helpers for splitting a command line into arguments, deleting and creating folders,
 * extracting a zip archive into a folder, and hashing strings. SplitCommandLine builds on the
 * Split and TrimMatchingQuotes extension methods defined alongside it. The folder and zip helpers
 * call System.IO directly.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace NDepend.Data.Providers
{
    


    public static  class Tools
    {
        #region Public Methods
        //https://www.javacodegeeks.com/2012/07/java-command-line-arguments-parsing.html
        public static IEnumerable<string> SplitCommandLine(string commandLine)
        {
            // Captured by the lambda below and toggled on each quote, so spaces inside a quoted
            // run do not split. The split is lazy, so the flag changes only as the result is
            // enumerated. Example: a "b c"  d splits into a, "b c", an empty piece and d; the
            // empty piece is dropped and the quotes are trimmed, giving a, b c, d.
            bool inQuotes = false;
            
            return commandLine.Split(c => {
                 if (c == '\"')
                     inQuotes = !inQuotes;
                 return !inQuotes && c == ' ';
             })
            .Select(arg => arg.Trim().TrimMatchingQuotes('\"'))
            .Where(arg => !string.IsNullOrEmpty(arg));
        }

        public static IEnumerable<string> Split(this string str, Func<char,bool> controller)
        {
            int nextPiece = 0;

            // Each character for which controller returns true ends a piece and is itself dropped.
            for (int c = 0; c < str.Length; c++)
            {
                if (controller(str[c]))
                {
                    yield return str.Substring(nextPiece, c - nextPiece);
                    nextPiece = c + 1;
                }
            }

            // The tail is always yielded, so an empty string gives one empty piece and a trailing
            // separator gives an empty last piece.
            yield return str.Substring(nextPiece);
        }


        public static string TrimMatchingQuotes(this string input, char quote)
        {
            // Requiring a length of at least 2 keeps a lone quote unchanged. A string of just two
            // quotes becomes empty.
            if ((input.Length >= 2) &&
                (input[0] == quote) && (input[input.Length - 1] == quote))
                return input.Substring(1, input.Length - 2);

            return input;
        }
        #endregion

        public static void DeleteDirectory(string target_dir)
        {
            string[] files = Directory.GetFiles(target_dir);
            string[] dirs = Directory.GetDirectories(target_dir);

            foreach (string file in files)
            {
                // Attributes are reset to Normal first because File.Delete fails on read-only
                // files.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }

            foreach (string dir in dirs)
            {
                DeleteDirectory(dir);
            }

            // The non-recursive delete works because the files and subfolders were removed above.
            Directory.Delete(target_dir, false);
        }


        public static void CreateDirectory(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
        public static void UnzipSources(string sources, string outputpath)
        {
            // An empty output path means the current directory. A trailing separator is added so
            // that a sibling folder such as out2 does not pass the prefix check for out.
            var baseDirectory = System.IO.Path.GetFullPath(string.IsNullOrEmpty(outputpath) ? "." : outputpath);
            if (!baseDirectory.EndsWith(System.IO.Path.DirectorySeparatorChar))
                baseDirectory += System.IO.Path.DirectorySeparatorChar;

            using (ZipArchive archive = ZipFile.OpenRead(sources))
            {
                foreach (var entry in archive.Entries)
                {
                    // Combining with an empty outputpath keeps the entry path relative, and
                    // GetFullPath resolves it against the same current directory as the base.
                    var filePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(outputpath, entry.FullName));
                    // Entries whose names use .. or an absolute path resolve outside the base and
                    // stop the whole extraction with an IOException. Entries extracted before that
                    // point stay on disk.
                    if (!filePath.StartsWith(baseDirectory, StringComparison.Ordinal))
                        throw new IOException($"Zip entry '{entry.FullName}' resolves outside of the output folder.");
                    // An entry with an empty Name is a folder entry, whose full name ends in a
                    // separator.
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(filePath);
                        continue;
                    }
                    try
                    {

                        // Deleting first lets ExtractToFile, which does not overwrite, write the
                        // entry. A failed delete is ignored, and ExtractToFile then throws for the
                        // existing file.
                        if (File.Exists(filePath)) File.Delete(filePath);

                    }
                    catch (Exception)
                    {

                    }
                    // Parent folders are created for each file entry, since an archive need not
                    // list its folder entries.
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
                    entry.ExtractToFile(filePath);
                }
            }
        }
        private static Dictionary<string,string> files= new Dictionary<string,string>();

        public static int HashWithSHA1(string stringToHash)
        {
            int value = 0;
            SHA1 sha1 = SHA1.Create();
            var bytes = Encoding.UTF8.GetBytes(stringToHash) ;
            var hash = sha1.ComputeHash(bytes);
            // The result is the plain sum of the 20 SHA-1 bytes, so it lies between 0 and 20 × 255
            // = 5100, and many inputs share a value.
            for (int i = 0; i < hash.Length; i++)
            {
                value += hash[i];
            }

            return Math.Abs(value);
        }

        /// <summary>
        /// Returns the SHA-1 digest as 40 uppercase hex characters, two per byte through the X2
        /// format. Example: a byte of 0x0A appends "0A".
        /// </summary>
        public static string HashWithMD5(string stringToHash)
        {
            SHA1 sha1 = SHA1.Create();
            var bytes = Encoding.UTF8.GetBytes(stringToHash);
            var hash = sha1.ComputeHash(bytes);
            var sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }

            return sb.ToString();
        }
    }
}
