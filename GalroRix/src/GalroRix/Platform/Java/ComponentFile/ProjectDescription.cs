/*
 * Carries the result of reading one project file: library folders, source folders and an output
 * folder, plus a path and a source flag. The MavenInfo and NetBeansInfo builders set only Libs,
 * Sources and Output. The lists stay null until they are assigned, and IsSource defaults to false.
 */
using System.Collections.Generic;

namespace GalroRix.Platform.Java.ComponentFile
{
    public class ProjectDescription
    {
        private List<string> libs;

        public List<string> Libs
        {
            get { return libs; }
            set { libs = value; }
        }
        private List<string> sources;

        public List<string> Sources
        {
            get { return sources; }
            set { sources = value; }
        }
        private string output;

        public string Output
        {
            get { return output; }
            set { output = value; }
        }
        private string fullPath;

      public string FullPath
      {
        get { return fullPath; }
        set { fullPath = value; }
      }
      private bool isSource=false;

      public bool IsSource
      {
        get { return isSource; }
        set { isSource = value; }
      }
    }
}
