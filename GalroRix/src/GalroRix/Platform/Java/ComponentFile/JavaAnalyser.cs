/*
 * Scans compiled Java class files for the class names they refer to and maps those names to the
 * packages or locations that provide them. LoadAndAnalyseDirectory drives one analysis. It reads
 * each .class file in a project's build folder and collects raw reference strings. It then
 * registers ContainedClasses in the static _GlobalPackages index under the project path, removes
 * self-references and resolves the rest. Because _GlobalPackages is static, a reference maps to a
 * location only if the project providing it was registered earlier in the same process; otherwise
 * its package name is kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace GalroRix.Platform.Java.ComponentFile
{
    /// <summary>
    /// A JarFile contains:
    /// ContainedClasses if any
    /// ContainedPackages if any
    /// ReferencedClasses : class not contained, to be resolved in one of the next passes
    /// ReferencedPackages if any : package not contained, to be resolved in other jar
    /// ReferencedJars if any : package not contained, to be resolved in other jar
    /// (note that class dependencies are not supported because we can't
    /// make them appears in the UI as we did for .Net, at least it will not brings an interesting view )
    /// </summary>
    internal class JavaAnalyser
    {
        /// <summary>
        /// Full class names with dots; whatever this holds when scanning ends is what gets
        /// registered and excluded from ReferencedClasses.
        /// </summary>
        public List<string> ContainedClasses = new List<string>();
        public List<string> ContainedPackages = new List<string>();
        public List<string> ReferencedClasses = new List<string>();
        public List<string> ReferencedPackagesOrJars = new List<string>();

        /// <summary>
        /// Null until an error is recorded; ErrorOccured only tests for null.
        /// </summary>
        private string _ErrorString;

        public bool ErrorOccured
        {
            get
            {
                return _ErrorString != null;
            }
        }

        public string ErrorString
        {
            get
            {
                return _ErrorString;
            }
        }

        static JavaAnalyser()
        {
            _GlobalPackages = new Hashtable();
        }

        /// <summary>
        /// A Hashtable where entries are package names, values are a Hashtable class name, entries are a List of location.
        /// </summary>
        private static Hashtable _GlobalPackages;

        /// <summary>
        /// Splits at the last dot but keeps the dot on the class part, matching how
        /// RefineContainedClasses stores keys: java.util.List looks up package java.util and class
        /// .List.
        /// </summary>
        public static string GetClassLocation(string classFullName)
        {
            int index = classFullName.LastIndexOf('.');
            return GetClassLocation(classFullName.Substring(0, index), classFullName.Substring(index));
        }

        /// <summary>
        /// Returns the first location registered for the class, or null when the package or the
        /// class is unknown.
        /// </summary>
        public static string GetClassLocation(string nameSpace, string className)
        {
            Hashtable packageHash = (Hashtable)_GlobalPackages[nameSpace];
            if (packageHash != null)
            {
                List<string> list = (List<string>)packageHash[className];
                if (list != null)
                    return list[0];
            }
            return null;
        }

        /// <summary>
        /// Reads class files from bin beside fullPath when iseclipse is true, else from
        /// target\classes, including subfolders; nothing happens when that folder is missing. Files
        /// of 4 bytes or less are skipped. The first file without the class-file magic number sets
        /// ErrorString and ends the analysis before any refinement or resolution.
        /// </summary>
        public void LoadAndAnalyseDirectory(string fullPath,bool iseclipse)
        {
            List<string> Libs = new List<string>();

            FileInfo info = new FileInfo(fullPath);
            DirectoryInfo dinfo = null;

            if (iseclipse) dinfo = new DirectoryInfo(info.DirectoryName + @"\bin");
            else dinfo = new DirectoryInfo(info.DirectoryName + @"\target\classes");

            if (dinfo.Exists)
            {
                FileInfo[] files = dinfo.GetFiles("*.class", System.IO.SearchOption.AllDirectories);

                foreach (FileInfo fi in files)
                {
                    //empty file...
                    if (fi.Length > 4)
                    {
                        // read the file
                        System.IO.FileStream fileStream = fi.OpenRead();
                        byte[] bytes = new byte[fi.Length];
                        fileStream.Read(bytes, 0, (int)fi.Length);

                        //check header
                        if (bytes[0] != 0xCA || bytes[1] != 0xFE || bytes[2] != 0xBA || bytes[3] != 0xBE)
                        {
                            _ErrorString = "Invalid Java class (bad magic number)";
                            return;
                        }
                        DetectCalledClasses(bytes, Libs);
                        fileStream.Close();
                    }
                }
                // Contained classes enter the global index before references are resolved, and
                // RefineReferences removes them from the reference list so a project's own classes
                // are not reported as references.
                RefineContainedClasses(fullPath);
                ReferencedClasses = RefineReferences(Libs, ContainedClasses);
                ReferencedPackagesOrJars = ResolveReferences(ReferencedClasses);
            }
        }

        /// <summary>
        /// Sorts the raw names, turns '/' into '.', and skips names the project contains. A name
        /// equal to the last one kept is skipped, which relies on the sort. Example:
        /// [java/util/List, java/util/List, com/a/B] with com.a.B contained gives [java.util.List].
        /// </summary>
        private static List<string> RefineReferences(List<string> foundReferences, List<string> containedClasses)
        {
            foundReferences.Sort();
            List<string> refinedReferences = new List<string>();
            Hashtable temp = new Hashtable();
            foreach (string s in containedClasses)
                temp.Add(s, 0);
            foreach (string key in foundReferences)
            {
                string tkey = key.Replace('/', '.');
                if ((refinedReferences.Count == 0 || tkey != refinedReferences[refinedReferences.Count - 1])
                    && !temp.ContainsKey(tkey))
                    refinedReferences.Add(tkey);
            }
            return refinedReferences;
        }

        /// <summary>
        /// Scans every byte after the four-byte header. A byte 76 opens a run, or restarts it at
        /// that byte when no byte 47 has come since the run began. A byte below 33 drops the open
        /// run. A byte 59 or 60 closes it, and the bytes between the opening byte and the closing
        /// one become characters. That string is kept only if it contains a '/'.
        /// </summary>
        private static void DetectCalledClasses(byte[] bytes, List<string> foundReferences)
        {
            int start = -1;
            int lastSep = -1;
            for (int i = 4; i < bytes.Length; i++)
            {
                if (bytes[i] == 47)
                    lastSep = i;
                if (bytes[i] == 76)
                {
                    if (start == -1)
                        start = i;
                    if (lastSep < start)
                        start = i;
                }
                if (start != -1 && bytes[i] < 33)
                    start = -1;
                if ((bytes[i] == 59 || bytes[i] == 60) && start != -1)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int j = start + 1; j < i; j++)
                        sb.Append((char)bytes[j]);
                    string result = sb.ToString();
                    if (result.Contains("/"))
                        foundReferences.Add(result);
                    start = -1;
                }
            }
        }

        private static void DebugDump(List<string> list)
        {
            foreach (string s in list)
            {
                
            }
        }

        /// <summary>
        /// ClassNames : key  = full name for class including package
        ///              value = location
        /// </summary>
        /// <param name="fullPath"></param>
        public void RefineContainedClasses(string fullPath)
        {
            // A package is added only when it differs from the last one added, so with the sorted
            // list consecutive classes of one package give a single entry.
            ContainedClasses.Sort();
            foreach (string key in ContainedClasses)
            {
                int index = key.LastIndexOf('.');
                string packageName = index != -1 ? key.Substring(0, index) : "";

                if (ContainedPackages.Count == 0 || packageName != ContainedPackages[ContainedPackages.Count - 1])
                    ContainedPackages.Add(packageName);

                Hashtable packageHash = (Hashtable)_GlobalPackages[packageName];
                if (packageHash == null)
                {
                    packageHash = new Hashtable();
                    _GlobalPackages.Add(packageName, packageHash);
                }
                // The class key keeps its leading dot (.List for java.util.List); a name without a
                // dot is stored under package "" with the whole name as key.
                string className = index != -1 ? key.Substring(index) : key;

                List<string> locationList = (List<string>)packageHash[className];
                if (locationList == null)
                {
                    locationList = new List<string>();
                    packageHash.Add(className, locationList);
                }

                // The path is appended on every call, so analysing one project twice lists it
                // twice; GetClassLocation uses only the first entry.
                locationList.Add(fullPath);
            }
        }

        /// <summary>
        /// Maps each class to the file name, without extension, of its registered location, or else
        /// to its package. Example: java.util.List with no registration gives java.util, and
        /// com.a.B registered at C:/p/core.jar gives core. Each name is added once, in first-seen
        /// order.
        /// </summary>
        public static List<string> ResolveReferences(List<string> classes)
        {
            List<string> ResolvedReferencesNames = new List<string>();

            if (classes.Count > 0)
            {
                foreach (string key in classes)
                {
                    //package name without last element
                    string packageName = key.Substring(0, key.LastIndexOf('.'));
                    string location = JavaAnalyser.GetClassLocation(key);
                    if (location != null)
                        packageName = Path.GetFileNameWithoutExtension(location);
                    if (
                        (ResolvedReferencesNames.Count == 0 || packageName != ResolvedReferencesNames[ResolvedReferencesNames.Count - 1])
                        && !ResolvedReferencesNames.Contains(packageName))
                        ResolvedReferencesNames.Add(packageName);
                }
            }

            return ResolvedReferencesNames;
        }
    }
}
