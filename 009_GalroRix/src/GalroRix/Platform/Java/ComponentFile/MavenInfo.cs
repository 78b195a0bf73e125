using NDepend.Path;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GalroRix.Platform.Java.ComponentFile
{
  /// <summary>
  /// Reads Maven pom.xml files. It gathers properties per file, walks modules recursively, and
  /// derives sources, libraries and output.
  /// </summary>
  public class MavenInfo : JavaProjectInfo
  {
    /// <summary>
    /// Static state shared across calls, so these methods are not reentrant and must not run on
    /// several threads at once.
    /// </summary>
    private static string globalbasedir;
    private static string projectbasedir;
    private static Dictionary<string, Dictionary<string, string>> variablesperfile =new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// Returns the top-level artifactId. It returns null when that element is missing or the file
    /// fails to load or parse.
    /// </summary>
    public static string GetMavenProjectName(string fullPath)
    {
      XmlDocument xmlDocument = new XmlDocument();
      string mavenProjectName;
      try
      {
        xmlDocument.Load(fullPath);
        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDocument.NameTable);
        bool flag = false;
        // A default xmlns on the root forces every XPath to use a prefix. "ab" is bound to it
        // here, and the flag picks the prefixed query form.
        if (xmlDocument.DocumentElement.Attributes["xmlns"] != null)
        {
          string attribute = xmlDocument.DocumentElement.Attributes["xmlns"].Value.ToString();
          nsmgr.AddNamespace("ab", attribute);
          flag = true;
        }
        XmlNode xmlNode = (XmlNode) null;
        xmlNode = !flag ? xmlDocument.DocumentElement.SelectSingleNode("artifactId") : xmlDocument.DocumentElement.SelectSingleNode("ab:artifactId", nsmgr);
        mavenProjectName = xmlNode != null ? xmlNode.InnerText : (string) null;
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
        mavenProjectName = (string) null;
      }
      return mavenProjectName;
    }

    /// <summary>
    /// Looks for a repository in this order: M2_REPO, then MAVEN_REPO, then .m2 under the parent of
    /// the roaming app-data folder, then .m2 under the user profile. The first .m2 found is used,
    /// preferring its "repository" subfolder.
    /// </summary>
    public static bool IsRepositoryFound()
    {
      string environmentVariable = Environment.GetEnvironmentVariable("M2_REPO");
      if (environmentVariable == null || environmentVariable != null && environmentVariable.Length == 0)
        environmentVariable = Environment.GetEnvironmentVariable("MAVEN_REPO");
      if (environmentVariable == null || environmentVariable != null && environmentVariable.Length == 0)
      {
        string directoryName = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName;
        DirectoryInfo[] directories = PathHelpers.ToAbsoluteDirectoryPath(directoryName).DirectoryInfo.GetDirectories(".m2", SearchOption.TopDirectoryOnly);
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
      return environmentVariable != null;
    }

    /// <summary>
    /// Entry point for the module walk.
    /// </summary>
    public static bool GetAllMavenProjects(
      string fullPath,
      ref List<string> libs)
    {
      MavenInfo.globalbasedir = fullPath;
      return MavenInfo.GetMavenProjects(fullPath, ref libs, new Dictionary<string, string>());;
    }

    /// <summary>
    /// Each module gets a copy of its parent's variables, so child properties never leak back to
    /// siblings. Returns true when this pom declares at least one module.
    /// </summary>
    public static bool GetMavenProjects(
      string fullPath,
      ref List<string> libs,
      Dictionary<string, string> parentvariables)
    {
      Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
      foreach (string key in parentvariables.Keys)
        dictionary1[key] = parentvariables[key];
      bool flag1 = false;
      bool flag2 = false;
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
          flag1 = true;
        }
        XmlNodeList xmlNodeList = !flag1 ? xmlDocument.DocumentElement.SelectNodes("properties") : xmlDocument.DocumentElement.SelectNodes("//ab:properties", nsmgr);
        // These are set before the properties are read, so a properties element with the same name
        // overrides them.
        dictionary1["project.basedir"] = dictionary1["basedir"] = Path.GetDirectoryName(fullPath);
        foreach (XmlNode xmlNode in xmlNodeList)
        {
          if (xmlNode != null)
          {
            foreach (XmlNode childNode in xmlNode.ChildNodes)
              dictionary1[childNode.LocalName] = childNode.InnerText;
          }
        }
        XmlNode xmlNode2 = !flag1 ? xmlDocument.DocumentElement.SelectSingleNode("//modules") : xmlDocument.DocumentElement.SelectSingleNode("//ab:modules", nsmgr);
        // Stored so that GetProjectDescription can later resolve ${...} placeholders for this file
        // with inherited values.
        MavenInfo.variablesperfile[fullPath] = dictionary1;
        if (xmlNode2 != null)
        {
          foreach (XmlNode childNode in xmlNode2.ChildNodes)
          {
            string path2 = childNode.InnerText;
                        string str = new FileInfo(fullPath).DirectoryName + "/" + path2 + "/pom.xml";
            flag2 = true;
            // Only leaf modules, meaning those with no modules of their own, are added to libs.
            // Aggregator poms are walked but not listed.
            if (File.Exists(str) && !MavenInfo.GetMavenProjects(str, ref libs, dictionary1))
              libs.Add(str);
          }
        }
      }
      return flag2;
    }

    /// <summary>
    /// Replaces ${key} placeholders, expanding each value recursively. Unknown keys are removed.
    /// For example, "${a}/x" with a="${b}" and b="y" gives "y/x".
    /// </summary>
    public static string Evaluate(
      string value,
      Dictionary<string, string> variables,
      string fullname)
    {
      string str1 = value;
      while (str1.Contains("${"))
      {
        int num1 = str1.IndexOf("${");
        // If there is no closing brace, num2 is -1 and Substring throws. A variable that refers to
        // itself recurses with no end.
        int num2 = str1.IndexOf("}", num1 + 1);
        string key = str1.Substring(num1 + 2, num2 - num1 - 2);
        if (variables.ContainsKey(key))
        {
          string str2 = MavenInfo.Evaluate(variables[key], variables, fullname);
          str1 = str1.Replace("${" + key + "}", str2);
        }
        else
          str1 = str1.Replace("${" + key + "}", "");
      }
      return str1;
    }

    /// <summary>
    /// Builds sources, libraries and output for one pom. Sources are also added to Libs, so Libs is
    /// a superset of Sources.
    /// </summary>
    public static ProjectDescription GetProjectDescription(string fullPath)
    {
      string value = string.Empty;
      ProjectDescription projectDescription = new ProjectDescription();
      Dictionary<string, string> variables = new Dictionary<string, string>();
      // The dictionary stored for this file is reused and changed in place. Values written below
      // persist for later calls.
      if (MavenInfo.variablesperfile.ContainsKey(fullPath))
        variables = MavenInfo.variablesperfile[fullPath];
      bool flag = false;
      List<string> stringList1 = new List<string>();
      List<string> stringList2 = new List<string>();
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
          flag = true;
        }
        XmlNodeList xmlNodeList = !flag ? xmlDocument.DocumentElement.SelectNodes("properties") : xmlDocument.DocumentElement.SelectNodes("//ab:properties", nsmgr);
        variables["project.basedir"] = variables["basedir"] = Path.GetDirectoryName(fullPath);
        foreach (XmlNode xmlNode in xmlNodeList)
        {
          if (xmlNode != null)
          {
            foreach (XmlNode childNode in xmlNode.ChildNodes)
              variables[childNode.LocalName] = childNode.InnerText;
          }
        }
        XmlNode xmlNode2 = !flag ? xmlDocument.DocumentElement.SelectSingleNode("/project/parent") : xmlDocument.DocumentElement.SelectSingleNode("/ab:project/ab:parent", nsmgr);
        if (xmlNode2 != null)
        {
          foreach (XmlNode childNode in xmlNode2.ChildNodes)
            variables["project.parent." + childNode.LocalName] = childNode.InnerText;
        }
        XmlNode xmlNode4 = !flag ? xmlDocument.DocumentElement.SelectSingleNode("//build/outputDirectory") : xmlDocument.DocumentElement.SelectSingleNode("//ab:build/ab:outputDirectory", nsmgr);
        // When no outputDirectory is given, "target//classes" is used. It is relative and is not
        // resolved against the pom folder.
        value = xmlNode4 == null ? "target//classes" : xmlNode4.InnerText;
        value = MavenInfo.Evaluate(value, variables, fullPath);
        XmlNode xmlNode6 = !flag ? xmlDocument.DocumentElement.SelectSingleNode("//build/sourceDirectory") : xmlDocument.DocumentElement.SelectSingleNode("//ab:build/ab:sourceDirectory", nsmgr);
        if (xmlNode6 != null)
        {
          string str = MavenInfo.Evaluate(xmlNode6.InnerText, variables, fullPath);
          try
          {
            DirectoryInfo directoryInfo1 = new DirectoryInfo(str);
            if (directoryInfo1.Exists && !stringList2.Contains(directoryInfo1.FullName))
            {
              stringList2.Add(directoryInfo1.FullName);
              stringList1.Add(directoryInfo1.FullName);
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
            // Without sourceDirectory, src/main/java is used. If that is missing, src is used.
            DirectoryInfo directoryInfo2 = new DirectoryInfo(fileInfo.DirectoryName + "//src//main//java");
            if (directoryInfo2.Exists)
            {
              if (!stringList2.Contains(directoryInfo2.FullName))
              {
                stringList2.Add(directoryInfo2.FullName);
                stringList1.Add(directoryInfo2.FullName);
              }
            }
            else
            {
              DirectoryInfo directoryInfo3 = new DirectoryInfo(fileInfo.DirectoryName + "//src");
              if (directoryInfo3.Exists && !stringList2.Contains(directoryInfo3.FullName))
              {
                stringList2.Add(directoryInfo3.FullName);
                stringList1.Add(directoryInfo3.FullName);
              }
            }
          }
          catch (Exception ex)
          {
          }
        }
        XmlNodeList xmlNodeList2 = !flag ? xmlDocument.DocumentElement.SelectNodes("//dependency") : xmlDocument.DocumentElement.SelectNodes("//ab:dependency", nsmgr);
        if (xmlNodeList2 != null)
        {
          foreach (XmlNode xmlNode7 in xmlNodeList2)
          {
            XmlNode xmlNode9 = !flag ? xmlNode7.SelectSingleNode("groupId") : xmlNode7.SelectSingleNode("ab:groupId", nsmgr);
            XmlNode xmlNode11 = !flag ? xmlNode7.SelectSingleNode("artifactId") : xmlNode7.SelectSingleNode("ab:artifactId", nsmgr);
            XmlNode xmlNode13 = !flag ? xmlNode7.SelectSingleNode("version") : xmlNode7.SelectSingleNode("ab:version", nsmgr);
            if (xmlNode9 != null && xmlNode11 != null)
            {
              // Repository lookup is repeated for every dependency. The order matches
              // IsRepositoryFound.
              string str1 = Environment.GetEnvironmentVariable("M2_REPO");
              if (str1 == null || str1 != null && str1.Length == 0)
                str1 = Environment.GetEnvironmentVariable("MAVEN_REPO");
              if (str1 == null || str1 != null && str1.Length == 0)
              {
                string directoryName = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName;
                DirectoryInfo[] directories = PathHelpers.ToAbsoluteDirectoryPath(directoryName).DirectoryInfo.GetDirectories(".m2", SearchOption.TopDirectoryOnly);
                if (directories != null && directories.Length != 0)
                  str1 = !Directory.Exists(directories[0].FullName + "//repository") ? directories[0].FullName : directories[0].FullName + "//repository";
                if (str1 == null)
                {
                  string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                  DirectoryInfo[] profileDirectories = PathHelpers.ToAbsoluteDirectoryPath(folderPath).DirectoryInfo.GetDirectories(".m2", SearchOption.TopDirectoryOnly);
                  if (profileDirectories != null && profileDirectories.Length != 0)
                    str1 = !Directory.Exists(profileDirectories[0].FullName + "//repository") ? profileDirectories[0].FullName : profileDirectories[0].FullName + "//repository";
                }
              }
              string str2 = MavenInfo.Evaluate(xmlNode9.InnerText, variables, fullPath);
              string str3 = MavenInfo.Evaluate(xmlNode11.InnerText, variables, fullPath);
              // The groupId dots become folders, so g.h with artifact a maps to <repo>/g/h/a.
              string path3 = str1 + "/" + str2.Replace(".", "/") + "/" + str3;
              if (xmlNode13 != null)
              {
                string str4 = MavenInfo.Evaluate(xmlNode13.InnerText, variables, fullPath);
                path3 = path3 + "/" + str4;
              }
              else
              {
                // Without a version, the first subfolder of the artifact folder is used. Its order
                // depends on the file system.
                path3 = MavenInfo.Evaluate(path3, variables, fullPath);
                try
                {
                  if (Directory.Exists(path3))
                  {
                    DirectoryInfo directoryInfo = new DirectoryInfo(path3);
                    DirectoryInfo[] array;
                    if (directoryInfo.Exists && (array = directoryInfo.GetDirectories()) != null && array.Length != 0)
                      path3 = array[0].FullName;
                  }
                }
                catch (Exception ex)
                {
                }
              }
              try
              {
                if (Directory.Exists(path3))
                {
                  DirectoryInfo directoryInfo = new DirectoryInfo(path3);
                  if (directoryInfo.Exists && !stringList1.Contains(directoryInfo.FullName))
                    stringList1.Add(directoryInfo.FullName);
                }
                else
                  global::GalroRix.CodeStructureContainer.JavaProvider.JavaProviderImpl.s_pIn.AnalysisLogger.LogWarning.lz("The dependency " + path3 + " referenced from the pom file is not found, consider adding the third party folder from settings.");
              }
              catch (Exception ex)
              {
              }
            }
          }
        }
      }
      projectDescription.Output = value;
      projectDescription.Libs = stringList1;
      projectDescription.Sources = stringList2;
      return projectDescription;
    }

    /// <summary>
    /// Returns the cached entry for this path. On first call it creates and registers one that is
    /// named after the artifactId.
    /// </summary>
    public static JavaProjectInfo GetMavenInfo(string fullPath, bool analyse)
    {
      JavaProjectInfo javaProjectInfo = (JavaProjectInfo) JavaProjectInfo._JarInfos[(object) fullPath];
      if (javaProjectInfo == null)
      {
        javaProjectInfo = new JavaProjectInfo();
        javaProjectInfo._FullPath = fullPath;
        javaProjectInfo.displayName = MavenInfo.GetMavenProjectName(fullPath);
        JavaProjectInfo._JarInfos.Add((object) fullPath, (object) javaProjectInfo);
      }
      return javaProjectInfo;
    }
  }
}
