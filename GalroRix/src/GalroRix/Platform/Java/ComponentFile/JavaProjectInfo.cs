/*
 * Holds what is known about one jar or project: its path, its referenced and contained classes and
 * packages, and its version and title strings. A static table keyed by full path, shared with
 * subclasses, caches instances. MavenInfo.GetMavenInfo fills and reads that table, and
 * ResolveReferencesForAll walks every entry in it. Version is derived from StringVersion on each
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

#nullable disable
namespace GalroRix.Platform.Java.ComponentFile
{
  public class JavaProjectInfo
  {
    /// <summary>
    /// Entries are keyed by full path. The Hashtable indexer returns null for a missing key, and
    /// GetMavenInfo uses that null to detect a miss.
    /// </summary>
    protected static readonly Hashtable _JarInfos = new Hashtable();
    public string _FullPath;
    public List<string> _ReferencedClasses = new List<string>();
    public List<string> _ReferencedPackages = new List<string>();
    public List<string> _ContainedClasses = new List<string>();
    public List<string> _ContainedPackages = new List<string>();
    public string _ImplementationVersion;
    public string _ImplementationTitle;
    public string _SpecificationTitle;
    public string _SpecificationVersion;
    public string ErrorString;
    public bool _HasBeenUpdated;
    public string displayName;
    public string outputFolder;

    public bool HasBeenUpdated => this._HasBeenUpdated;

    public string StringVersion
    {
      get
      {
        // The implementation version wins, then the specification version, else an empty string.
        // The result is therefore never null, and a jar with neither version parses to 0.0.0.0.
        if (this._ImplementationVersion != null)
          return this._ImplementationVersion;
        return this._SpecificationVersion != null ? this._SpecificationVersion : "";
      }
    }

    public Version Version => JavaHelper.ParseJavaStringVersion(this.StringVersion);

    public int ContainedClassesCount => this._ContainedClasses.Count;

    public string FullPath
    {
      get => this._FullPath;
      set => this._FullPath = value;
    }

    public string ImplementationVersion
    {
      get => this._ImplementationVersion;
      set => this._ImplementationVersion = value;
    }

    public string ImplementationTitle
    {
      get => this._ImplementationTitle;
      set => this._ImplementationTitle = value;
    }

    public string SpecificationTitle
    {
      get => this._SpecificationTitle;
      set => this._SpecificationTitle = value;
    }

    public string SpecificationVersion
    {
      get => this._SpecificationVersion;
      set => this._SpecificationVersion = value;
    }

    public List<string> ReferencedPackages
    {
      get => this._ReferencedPackages;
      set => this._ReferencedPackages = value;
    }

    public void AddContainedClass(string pName) => this._ContainedClasses.Add(pName);

    /// <summary>
    /// Replaces each cached entry's referenced package list with one that JavaAnalyser computes
    /// from the entry's referenced class names. Only entries present at the time of the call are
    /// covered.
    /// </summary>
    protected static void ResolveReferencesForAll()
    {
      foreach (JavaProjectInfo javaProjectInfo in JavaProjectInfo._JarInfos.Values)
        javaProjectInfo.ResolveReferences();
    }

    private void ResolveReferences()
    {
      this._ReferencedPackages = JavaAnalyser.ResolveReferences(this._ReferencedClasses);
    }
  }
}
