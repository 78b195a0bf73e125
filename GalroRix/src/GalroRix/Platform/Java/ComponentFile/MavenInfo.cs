/*
 * Reads Maven pom.xml files to find a build's modules, folders and dependencies.
 * GetAllMavenProjects walks the module tree from a root pom and hands each module a copy of its
 * parent's properties. It stores each pom's resolved table in a static map keyed by path, and
 * collects poms without modules as leaves. GetProjectDescription later reuses the table for the
 * same path to expand ${...} placeholders through Evaluate and to locate output, source and
 * local-repository dependency folders, so it sees inherited properties only after the walk has
 * run. GetMavenInfo caches a JavaProjectInfo per path in the shared jar table.
 */
using NDepend.Path;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GalroRix.Platform.Java.ComponentFile
{
  public class MavenInfo : JavaProjectInfo
  {
    /// <summary>
    /// Set to the root pom path by GetAllMavenProjects.
    /// </summary>
    private static string globalbasedir;
    /// <summary>
    /// Overwritten with the current pom path at the start of every GetMavenProjects and
    /// GetProjectDescription call.
    /// </summary>
    private static string projectbasedir;
    /// <summary>
    /// Maps each pom path seen by the module walk to its resolved property table, inherited values
    /// included. GetProjectDescription reuses and extends the entry for the same path string. Keys
    /// are compared as plain strings, so two spellings of one path are separate entries.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> variablesperfile =new Dictionary<string, Dictionary<string, string>>();

    public static string GetMavenProjectName(string fullPath)
    {
      XmlDocument xmlDocument = new XmlDocument();
      string mavenProjectName;
      try
      {
        // A load or parse failure prints the message and returns null. A root with no direct
        // artifactId child also yields null.
        xmlDocument.Load(fullPath);
        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDocument.NameTable);
        bool hasDefaultNamespace = false;
        // XPath treats an unprefixed name as having no namespace. A pom with a default xmlns is
        // therefore queried through the ab prefix bound to that namespace.
        if (xmlDocument.DocumentElement.Attributes["xmlns"] != null)
        {
          string attribute = xmlDocument.DocumentElement.Attributes["xmlns"].Value.ToString();
          nsmgr.AddNamespace("ab", attribute);
          hasDefaultNamespace = true;
        }
        // Only a direct child of the root is read, so an artifactId inside a parent or dependency
        // element is not picked up.
        XmlNode xmlNode = !hasDefaultNamespace ? xmlDocument.DocumentElement.SelectSingleNode("artifactId") : xmlDocument.DocumentElement.SelectSingleNode("ab:artifactId", nsmgr);
        mavenProjectName = xmlNode != null ? xmlNode.InnerText : null;
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
        mavenProjectName = null;
      }
      return mavenProjectName;
    }

    public static bool IsRepositoryFound()
    {
      // The checks run in this order: M2_REPO, then MAVEN_REPO, with null or empty counting as
      // unset, then a .m2 folder in the parent of the application data folder, then one in the
      // user profile. A .m2 folder that has a repository subfolder yields that subfolder.
      string environmentVariable = Environment.GetEnvironmentVariable("M2_REPO");
      if (environmentVariable == null || environmentVariable != null && environmentVariable.Length == 0)
        environmentVariable = Environment.GetEnvironmentVariable("MAVEN_REPO");
      if (environmentVariable == null || environmentVariable != null && environmentVariable.Length == 0)
      {
        string directoryName = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify)).FullName;
        DirectoryInfo[] directories = PathHelpers.ToAbsoluteDirectoryPath(directoryName).DirectoryInfo.GetDirectories(".m2", SearchOption.TopDirectoryOnly);
        // Only the first .m2 match is used.
        if (directories != null && directories.Length != 0)
          environmentVariable = !Directory.Exists(directories[0].FullName + "//repository") ? directories[0].FullName : directories[0].FullName + "//repository";
        if (environmentVariable == null)
        {
          string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
          DirectoryInfo[] profileDirectories = PathHelpers.ToAbsoluteDirectoryPath(folderPath).DirectoryInfo.GetDirectories(".m2", SearchOption.TopDirectoryOnly);
          if (profileDirectories != null && profileDirectories.Length != 0)
            environmentVariable = !Directory.Exists(profileDirectories[0].FullName + "//repository") ? profileDirectories[0].FullName : profileDirectories[0].FullName + "//repository";
        }
      }
      // Only whether a location was found is reported, and the path itself is dropped.
      // GetProjectDescription repeats the same search for each dependency.
      return environmentVariable != null;
    }

    /// <summary>
    /// Entry point for the module walk.
    /// </summary>
    public static bool GetAllMavenProjects(
      string fullPath,
      ref List<string> libs)
    {
      // The return value is true only when the root pom lists modules. Leaf module poms are
      // appended to libs.
      MavenInfo.globalbasedir = fullPath;
      return MavenInfo.GetMavenProjects(fullPath, ref libs, new Dictionary<string, string>());;
    }

    public static bool GetMavenProjects(
      string fullPath,
      ref List<string> libs,
      Dictionary<string, string> parentvariables)
    {
      // Copying the inherited table keeps a module's own properties from leaking into its parent
      // or its siblings.
      Dictionary<string, string> variables = new Dictionary<string, string>();
      foreach (string key in parentvariables.Keys)
        variables[key] = parentvariables[key];
      bool hasDefaultNamespace = false;
      bool hasModules = false;
      MavenInfo.projectbasedir = fullPath;
      if (File.Exists(fullPath))
      {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(fullPath);
        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDocument.NameTable);
        if (xmlDocument.DocumentElement.Attributes["xmlns"] != null)
        {
          string attribute = xmlDocument.DocumentElement.Attributes["xmlns"].Value.ToString();
          nsmgr.AddNamespace("ab", attribute);
          hasDefaultNamespace = true;
        }
        XmlNodeList xmlNodeList = !hasDefaultNamespace ? xmlDocument.DocumentElement.SelectNodes("properties") : xmlDocument.DocumentElement.SelectNodes("ab:properties", nsmgr);
        // Both basedir keys are set to this pom's folder before the properties section is read, so
        // a property with the same name overrides them.
        variables["project.basedir"] = variables["basedir"] = Path.GetDirectoryName(fullPath);
        foreach (XmlNode xmlNode in xmlNodeList)
        {
          if (xmlNode != null)
          {
            // Keys are the element's local name, so <java.version>1.8</java.version> is stored as
            // java.version. Later properties replace earlier and inherited ones.
            foreach (XmlNode childNode in xmlNode.ChildNodes)
              variables[childNode.LocalName] = childNode.InnerText;
          }
        }
        // The // search returns the first modules element anywhere in the document, not just a
        // direct child of the root.
        XmlNode modulesNode = !hasDefaultNamespace ? xmlDocument.DocumentElement.SelectSingleNode("//modules") : xmlDocument.DocumentElement.SelectSingleNode("//ab:modules", nsmgr);
        // The table is stored before the modules are walked. Children receive copies of it, so
        // they leave this table unchanged.
        MavenInfo.variablesperfile[fullPath] = variables;
        if (modulesNode != null)
        {
          foreach (XmlNode childNode in modulesNode.ChildNodes)
          {
            // Example: root r/pom.xml lists modules a and b, a lists c, and b lists none. The walk
            // appends r/a/c/pom.xml and r/b/pom.xml to libs, and the aggregator a is not added
            // itself.
            string moduleName = childNode.InnerText;
                        string modulePom = new FileInfo(fullPath).DirectoryName + "/" + moduleName + "/pom.xml";
            // The flag is set for any child node of modules, so a modules element that holds only
            // a comment still counts.
            hasModules = true;
            // A module pom that is missing is skipped with no message. One that exists and has no
            // modules of its own is a leaf and is added to libs.
            if (File.Exists(modulePom) && !MavenInfo.GetMavenProjects(modulePom, ref libs, variables))
              libs.Add(modulePom);
          }
        }
      }
      return hasModules;
    }

    /// <summary>
    /// Replaces ${key} placeholders, expanding each value recursively. Unknown keys are removed, and
    /// so is a key met again inside its own expansion. An unclosed "${" and what follows it are left
    /// as they are. For example, "${a}/x" with a="${b}" and b="y" gives "y/x".
    /// </summary>
    public static string Evaluate(
      string value,
      Dictionary<string, string> variables,
      string fullname)
    {
      string result = value;
      while (result.Contains("${"))
      {
        int openIndex = result.IndexOf("${");
        // The search for the closing brace begins at the brace of "${", so "${}" yields an empty
        // key. A nested form such as "${a${b}}" takes "a${b" as the key.
        int closeIndex = result.IndexOf("}", openIndex + 1);
        // Without this break, the Contains test would stay true forever on an unclosed "${".
        if (closeIndex < 0) break;
        string key = result.Substring(openIndex + 2, closeIndex - openIndex - 2);
        if (variables.ContainsKey(key))
        {
          // The key is taken out while its value is expanded, so a value that refers to itself,
          // directly or through other keys, sees it as unknown instead of recursing with no end.
          string raw = variables[key];
          variables.Remove(key);
          string expanded = MavenInfo.Evaluate(raw, variables, fullname);
          // Restoring the raw value leaves the caller's table, which is often the shared per-file
          // entry, as it was once the call returns.
          variables[key] = raw;
          // Replace swaps every occurrence of the same placeholder at once, so each key is
          // expanded only once per call.
          result = result.Replace("${" + key + "}", expanded);
        }
        else
          result = result.Replace("${" + key + "}", "");
      }
      return result;
    }

    /// <summary>
    /// Builds the compile view of one pom: its output folder, its source folders and its dependency
    /// folders in the local repository. It starts from the table the module walk stored for this
    /// exact path, or from an empty table. Basedir, property and project.parent.* keys are written
    /// straight into that stored table.
    /// </summary>
    public static ProjectDescription GetProjectDescription(string fullPath)
    {
      string value = string.Empty;
      ProjectDescription projectDescription = new ProjectDescription();
      Dictionary<string, string> variables = new Dictionary<string, string>();
      if (MavenInfo.variablesperfile.ContainsKey(fullPath))
        variables = MavenInfo.variablesperfile[fullPath];
      bool hasDefaultNamespace = false;
      List<string> libs = new List<string>();
      List<string> sources = new List<string>();
      MavenInfo.projectbasedir = fullPath;
      if (File.Exists(fullPath))
      {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(fullPath);
        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDocument.NameTable);
        if (xmlDocument.DocumentElement.Attributes["xmlns"] != null)
        {
          string attribute = xmlDocument.DocumentElement.Attributes["xmlns"].Value.ToString();
          nsmgr.AddNamespace("ab", attribute);
          hasDefaultNamespace = true;
        }
        XmlNodeList xmlNodeList = !hasDefaultNamespace ? xmlDocument.DocumentElement.SelectNodes("properties") : xmlDocument.DocumentElement.SelectNodes("ab:properties", nsmgr);
        variables["project.basedir"] = variables["basedir"] = Path.GetDirectoryName(fullPath);
        foreach (XmlNode xmlNode in xmlNodeList)
        {
          if (xmlNode != null)
          {
            foreach (XmlNode childNode in xmlNode.ChildNodes)
              variables[childNode.LocalName] = childNode.InnerText;
          }
        }
        // The absolute /project/parent path matches only when the root element is named project.
        // Each child becomes project.parent.<name>, for example project.parent.version.
        XmlNode parentNode = !hasDefaultNamespace ? xmlDocument.DocumentElement.SelectSingleNode("/project/parent") : xmlDocument.DocumentElement.SelectSingleNode("/ab:project/ab:parent", nsmgr);
        if (parentNode != null)
        {
          foreach (XmlNode childNode in parentNode.ChildNodes)
            variables["project.parent." + childNode.LocalName] = childNode.InnerText;
        }
        XmlNode outputNode = !hasDefaultNamespace ? xmlDocument.DocumentElement.SelectSingleNode("//build/outputDirectory") : xmlDocument.DocumentElement.SelectSingleNode("//ab:build/ab:outputDirectory", nsmgr);
        // Without an outputDirectory element the default is target//classes. The evaluated value
        // is not combined with the pom folder, so a relative output stays relative.
        value = outputNode == null ? "target//classes" : outputNode.InnerText;
        value = MavenInfo.Evaluate(value, variables, fullPath);
        XmlNode sourceDirectoryNode = !hasDefaultNamespace ? xmlDocument.DocumentElement.SelectSingleNode("//build/sourceDirectory") : xmlDocument.DocumentElement.SelectSingleNode("//ab:build/ab:sourceDirectory", nsmgr);
        if (sourceDirectoryNode != null)
        {
          string sourceDirectory = MavenInfo.Evaluate(sourceDirectoryNode.InnerText, variables, fullPath);
          try
          {
            // Path.Combine returns the second path unchanged when it is rooted, so an absolute
            // sourceDirectory is used as written.
            DirectoryInfo directoryInfo1 = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(fullPath), sourceDirectory));
            if (directoryInfo1.Exists && !sources.Contains(directoryInfo1.FullName))
            {
              sources.Add(directoryInfo1.FullName);
              // Source folders also go into libs, so Libs holds both source folders and dependency
              // folders.
              libs.Add(directoryInfo1.FullName);
            }
          }
          catch (Exception ex)
          {
          }
        }
        else
        {
          try
          {
            FileInfo fileInfo = new FileInfo(fullPath);
            // The fallback order is src/main/java, then src. If neither exists, Sources stays
            // empty.
            DirectoryInfo directoryInfo2 = new DirectoryInfo(fileInfo.DirectoryName + "//src//main//java");
            if (directoryInfo2.Exists)
            {
              if (!sources.Contains(directoryInfo2.FullName))
              {
                sources.Add(directoryInfo2.FullName);
                libs.Add(directoryInfo2.FullName);
              }
            }
            else
            {
              DirectoryInfo directoryInfo3 = new DirectoryInfo(fileInfo.DirectoryName + "//src");
              if (directoryInfo3.Exists && !sources.Contains(directoryInfo3.FullName))
              {
                sources.Add(directoryInfo3.FullName);
                libs.Add(directoryInfo3.FullName);
              }
            }
          }
          catch (Exception ex)
          {
          }
        }
        // The // search picks up every dependency element in the pom, including those nested under
        // other sections such as dependency management or plugins.
        XmlNodeList dependencyNodes = !hasDefaultNamespace ? xmlDocument.DocumentElement.SelectNodes("//dependency") : xmlDocument.DocumentElement.SelectNodes("//ab:dependency", nsmgr);
        if (dependencyNodes != null)
        {
          foreach (XmlNode dependencyNode in dependencyNodes)
          {
            XmlNode groupIdNode = !hasDefaultNamespace ? dependencyNode.SelectSingleNode("groupId") : dependencyNode.SelectSingleNode("ab:groupId", nsmgr);
            XmlNode artifactIdNode = !hasDefaultNamespace ? dependencyNode.SelectSingleNode("artifactId") : dependencyNode.SelectSingleNode("ab:artifactId", nsmgr);
            XmlNode versionNode = !hasDefaultNamespace ? dependencyNode.SelectSingleNode("version") : dependencyNode.SelectSingleNode("ab:version", nsmgr);
            // A dependency without a groupId or an artifactId is skipped without a warning.
            if (groupIdNode != null && artifactIdNode != null)
            {
              // This is the same lookup as IsRepositoryFound, run again for each dependency. If
              // nothing is found, repository stays null, and the path built below starts with the
              // group folders alone.
              string repository = Environment.GetEnvironmentVariable("M2_REPO");
              if (repository == null || repository != null && repository.Length == 0)
                repository = Environment.GetEnvironmentVariable("MAVEN_REPO");
              if (repository == null || repository != null && repository.Length == 0)
              {
                string directoryName = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify)).FullName;
                DirectoryInfo[] directories = PathHelpers.ToAbsoluteDirectoryPath(directoryName).DirectoryInfo.GetDirectories(".m2", SearchOption.TopDirectoryOnly);
                if (directories != null && directories.Length != 0)
                  repository = !Directory.Exists(directories[0].FullName + "//repository") ? directories[0].FullName : directories[0].FullName + "//repository";
                if (repository == null)
                {
                  string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                  DirectoryInfo[] profileDirectories = PathHelpers.ToAbsoluteDirectoryPath(folderPath).DirectoryInfo.GetDirectories(".m2", SearchOption.TopDirectoryOnly);
                  if (profileDirectories != null && profileDirectories.Length != 0)
                    repository = !Directory.Exists(profileDirectories[0].FullName + "//repository") ? profileDirectories[0].FullName : profileDirectories[0].FullName + "//repository";
                }
              }
              string groupId = MavenInfo.Evaluate(groupIdNode.InnerText, variables, fullPath);
              string artifactId = MavenInfo.Evaluate(artifactIdNode.InnerText, variables, fullPath);
              // Example: groupId org.example, artifactId lib and version ${v} with v=1.2 give
              // <repo>/org/example/lib/1.2.
              string artifactPath = repository + "/" + groupId.Replace(".", "/") + "/" + artifactId;
              if (versionNode != null)
              {
                string version = MavenInfo.Evaluate(versionNode.InnerText, variables, fullPath);
                artifactPath = artifactPath + "/" + version;
              }
              else
              {
                // With no version, the first subfolder of the artifact folder, in the order the
                // file system returns it, is taken as the version folder. It is not chosen by
                // version number.
                artifactPath = MavenInfo.Evaluate(artifactPath, variables, fullPath);
                try
                {
                  if (Directory.Exists(artifactPath))
                  {
                    DirectoryInfo directoryInfo = new DirectoryInfo(artifactPath);
                    DirectoryInfo[] array;
                    if (directoryInfo.Exists && (array = directoryInfo.GetDirectories()) != null && array.Length != 0)
                      artifactPath = array[0].FullName;
                  }
                }
                catch (Exception ex)
                {
                }
              }
              try
              {
                // A folder that is found is added once, by its full name. A missing folder is only
                // logged as a warning.
                if (Directory.Exists(artifactPath))
                {
                  DirectoryInfo directoryInfo = new DirectoryInfo(artifactPath);
                  if (directoryInfo.Exists && !libs.Contains(directoryInfo.FullName))
                    libs.Add(directoryInfo.FullName);
                }
                else
                  global::GalroRix.CodeStructureContainer.JavaProvider.JavaProviderImpl.s_pIn.AnalysisLogger.LogWarning.lz("The dependency " + artifactPath + " referenced from the pom file is not found, consider adding the third party folder from settings.");
              }
              catch (Exception ex)
              {
              }
            }
          }
        }
      }
      // For a missing pom, Output is the empty string and both lists are empty.
      projectDescription.Output = value;
      projectDescription.Libs = libs;
      projectDescription.Sources = sources;
      return projectDescription;
    }

    public static JavaProjectInfo GetMavenInfo(string fullPath, bool analyse)
    {
      // The table is shared with other JavaProjectInfo users, so any entry already stored under
      // this path is returned as it is.
      JavaProjectInfo javaProjectInfo = (JavaProjectInfo) JavaProjectInfo._JarInfos[fullPath];
      if (javaProjectInfo == null)
      {
        // A miss creates a plain JavaProjectInfo, not a MavenInfo. It is named after the pom's
        // artifactId, or null if that can't be read, and cached under the path.
        javaProjectInfo = new JavaProjectInfo();
        javaProjectInfo._FullPath = fullPath;
        javaProjectInfo.displayName = MavenInfo.GetMavenProjectName(fullPath);
        JavaProjectInfo._JarInfos.Add(fullPath, javaProjectInfo);
      }
      return javaProjectInfo;
    }
  }
}
