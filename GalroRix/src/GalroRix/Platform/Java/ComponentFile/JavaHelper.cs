/*
 * Finds and compares Java runtime versions. ParseJavaStringVersion turns a Java version string
 * into a four-part Version. JreInfo and GetJarVersion both take their version string from jar data
 * read by JarInfo.GetJarInfo, and JreInfo parses it again on every read of Version. FindJre scans
 * the Java folder under Program Files for JRE and JDK installs that hold an rt.jar, and
 * GetUpperVersion picks the highest of them. GetJrePath builds a libs path beside the entry
 * assembly.
 */
using GalroRix.CodeStructureContainer.JavaProvider;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

#nullable disable
namespace GalroRix.Platform.Java.ComponentFile
{
  internal class JavaHelper
  {
    public static Version ParseJavaStringVersion(string version)
    {
      try
      {
        // Example: "1.8.0_202" splits into "1.8.0" and "202", then into 1, 8 and 0, giving
        // Version(1, 8, 0, 202). A string of "1.8" gives 1.8.0.0.
        string[] underscoreParts = version.Split('_');
        string[] dottedParts = underscoreParts[0].Split('.');
        int major = int.Parse("0" + dottedParts[0]);
        int minor = 0;
        int build = 0;
        int update = 0;
        if (dottedParts.Length > 1)
          minor = int.Parse(dottedParts[1]);
        if (dottedParts.Length > 2)
          build = int.Parse(dottedParts[2]);
        if (underscoreParts.Length > 1)
          update = int.Parse(underscoreParts[1]);
        return new Version(major, minor, build, update);
      }
      catch (FormatException ex)
      {
        // Non-numeric parts land here and yield 0.0 with build and revision of -1, which compares
        // below 0.0.0.0. An OverflowException or a null string is not caught here.
        return new Version();
      }
    }

    public static Version GetJarVersion(string fullPath)
    {
      return JarInfo.GetJarInfo(fullPath, false).Version;
    }

    private static string GetExecutingDirectory()
    {
      string file = Assembly.GetEntryAssembly().Location;
      return Path.GetDirectoryName(file);
    }

    public static string GetJrePath()
    {
      // The path uses backslashes and is not checked for existence.
      return JavaHelper.GetExecutingDirectory() + "\\SourceAnalyzer\\libs";
    }

    private static List<JavaHelper.JreInfo> FindJre()
    {
      string javaFolder = Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles"), "Java");
      List<JavaHelper.JreInfo> jres = new List<JavaHelper.JreInfo>();
      if (Directory.Exists(javaFolder))
      {
        DirectoryInfo javaDirectory = new DirectoryInfo(javaFolder);
        // Every jre* folder is read before any jdk* folder, and a candidate is kept only when its
        // lib folder holds rt.jar.
        foreach (FileSystemInfo directory in javaDirectory.GetDirectories("jre*"))
        {
          JavaHelper.JreInfo? jreInfo = JavaHelper.JreInfo.BuildJreInfo(Path.Combine(directory.FullName, "lib\\"));
          if (jreInfo.HasValue)
            jres.Add(jreInfo.Value);
        }
        foreach (FileSystemInfo directory in javaDirectory.GetDirectories("jdk*"))
        {
          // A JDK is checked through its bundled jre\lib folder, not its own lib folder.
          JavaHelper.JreInfo? jreInfo = JavaHelper.JreInfo.BuildJreInfo(Path.Combine(directory.FullName, "jre\\lib\\"));
          if (jreInfo.HasValue)
            jres.Add(jreInfo.Value);
        }
      }
      return jres;
    }

    private static JavaHelper.JreInfo GetUpperVersion(List<JavaHelper.JreInfo> jres)
    {
      // For an empty list, default(JreInfo) is returned, and its path and version string are null.
      JavaHelper.JreInfo upperVersion = default(JavaHelper.JreInfo);
      Version version = new Version(0, 0, 0, 0);
      if (jres.Count > 0)
      {
        upperVersion = jres[0];
        version = upperVersion.Version;
      }
      foreach (JavaHelper.JreInfo jre in jres)
      {
        // The strict comparison keeps the first of several equal versions, so a jre* entry wins
        // over a jdk* entry with the same version.
        if (jre.Version > version)
        {
          upperVersion = jre;
          version = jre.Version;
        }
      }
      return upperVersion;
    }

    public struct JreInfo
    {
      public string StringVersion;
      public string FullPath;

      /// <summary>
      /// The value is parsed anew from StringVersion on each access and is not cached.
      /// </summary>
      public Version Version => JavaHelper.ParseJavaStringVersion(this.StringVersion);

      public static JavaHelper.JreInfo? BuildJreInfo(string path)
      {
        // FindJre passes a lib folder that ends in a backslash. Null is returned when that folder
        // has no rt.jar.
        string rtJar = Path.Combine(path, "rt.jar");
        if (!File.Exists(rtJar))
          return new JavaHelper.JreInfo?();
        JavaProjectInfo javaProjectInfo = JarInfo.GetJarInfo(rtJar, false);
        // Both fields are assigned before the value is copied out, as C# requires for a struct
        // local made without new.
        JavaHelper.JreInfo jreInfo;
        jreInfo.FullPath = path;
        jreInfo.StringVersion = javaProjectInfo.StringVersion;
        return new JavaHelper.JreInfo?(jreInfo);
      }
    }
  }
}
