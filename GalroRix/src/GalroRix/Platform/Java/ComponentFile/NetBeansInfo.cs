/*
 * Reads NetBeans project settings from plain key=value text files. GetProjectName scans a file for
 * an application.title line. GetProjectDescription reads the project.properties file beside the
 * given file and resolves the build folder, src.* folders and file references against that
 * folder's parent. Both methods split lines with GetValueFromLine. PopulateVariables gathers var.*
 * entries from build.properties files under a .netbeans folder in My Documents, and Evaluate
 * substitutes values into ${key}$ placeholders.
 */
using NDepend.Path;
using System;
using System.Collections.Generic;
using System.IO;

namespace GalroRix.Platform.Java.ComponentFile
{

  public class NetBeansInfo
  {
    public static string   GetProjectName(string filename)
    {

      IAbsoluteFilePath AbsoluteFilePath = PathHelpers.ToAbsoluteFilePath(filename);
      string projectname="";
      if (File.Exists(filename))
      {
        FileStream myStream = null;
              StreamReader reader = null;
        try          
        {
          myStream = new FileStream(filename,FileMode.Open,FileAccess.Read);
          reader = new StreamReader(myStream);
          string line = String.Empty;
          // Every line containing application.title is taken, so the last one wins, and a matching
          // line with no '=' sets the result to null. A missing file, no match or a read error
          // leaves the empty string.
          while (!reader.EndOfStream)
          {
            line=reader.ReadLine();
            if (line.Contains("application.title"))
            {
              projectname = NetBeansInfo.GetValueFromLine(line);
            }
          }          
        }
        catch (Exception e)
        {
        }
        finally
        {
          myStream?.Close();
          reader?.Close();
        }
      }
      return projectname;
    }
    public static ProjectDescription GetProjectDescription(string fullPath)
    {
      IAbsoluteFilePath AbsoluteFilePath = PathHelpers.ToAbsoluteFilePath(fullPath);
      ProjectDescription projectDescription = new ProjectDescription();
      List<string> libs=new List<string>();
      List<string> sources=new List<string>();
      // The folder of fullPath holds project.properties, and relative paths resolve against that
      // folder's parent.
      string parentDirectory= AbsoluteFilePath.ParentDirectoryPath.ParentDirectoryPath.ToString();
      string propertiesfile = AbsoluteFilePath.ParentDirectoryPath.ToString() + "/project.properties";
      string output=null;
      if (File.Exists(propertiesfile))
      {
        FileStream myStream = null;
              StreamReader reader = null;
        // A read error stops parsing, but whatever was collected up to that point is still
        // returned.
        try
        {
          myStream = new FileStream(propertiesfile,FileMode.Open,FileAccess.Read);
          reader = new StreamReader(myStream);
          string line = String.Empty;
          while (!reader.EndOfStream)
          {
            line=reader.ReadLine();
            // StartsWith also matches longer keys such as build.dir.x, and each later match
            // replaces the output.
            if (line.StartsWith("build.dir"))
            {
              output=GetValueFromLine(line);
              // File.Exists is false for a folder, so the value is prefixed with the project
              // folder unless it names an existing file. A null value becomes the project folder
              // plus "/".
              if (!File.Exists(output))
              {
                output= parentDirectory+ "/" +output;
              }
            }
            else if (line.StartsWith("src."))
            {
              // Values are used verbatim, with no trimming or placeholder substitution. A relative
              // value is retried under the project folder, and only folders that exist are kept.
              // They are stored as the string that was tried, not as a full path.
              string source = GetValueFromLine(line);
              if (source != null)
              {
                DirectoryInfo dir = new DirectoryInfo(source);
                if (!dir.Exists)
                {
                  source = parentDirectory + "/" + source;
                  dir = new DirectoryInfo(source);
                }
                if (dir.Exists && !sources.Contains(source))
                  sources.Add(source);
              }
            }
            else if (line.Contains("file.reference"))
            {
              string reference = GetValueFromLine(line);
              if (reference != null)
              {
                // A folder is added as it is, a jar by its folder; a relative reference is under
                // the project's folder.
                reference = Path.Combine(parentDirectory, reference);
                DirectoryInfo dir = new DirectoryInfo(reference);
                if (dir.Exists)
                {
                  if (!libs.Contains(reference))
                    libs.Add(reference);
                }
                else
                {
                  FileInfo fi = new FileInfo(reference);
                  if (fi.Exists)
                  {
                    if (!libs.Contains(fi.DirectoryName))
                      libs.Add(fi.DirectoryName);
                  }
                }
              }
            }
          }
        }
        catch (Exception e)
        {
            }
        finally
        {
          myStream?.Close();
          reader?.Close();
        }
      }
      projectDescription.Libs=libs;
      projectDescription.Sources=sources;
      projectDescription.Output=output;
      return projectDescription;
    }
    public static string GetValueFromLine(string line)
    {
      // Example: "src.dir=src" gives "src" and "a=b=c" gives "b=c". A line with no '=' or a
      // leading '=' gives null, and whitespace around '=' is kept.
      if (line.IndexOf("=")>0)
        return line.Substring(line.IndexOf("=")+1);
      else
        return null;
    }
    public static void PopulateVariables(ref Dictionary<string,string> variables)
    {
      
      string AppdataBathPath =  System.Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments);
      IAbsoluteDirectoryPath AppdataBathDirectory = PathHelpers.ToAbsoluteDirectoryPath(AppdataBathPath);
      // Only a .netbeans folder directly in My Documents is looked at. Beneath it,
      // build.properties files are searched at any depth, and a later file overwrites keys from
      // earlier ones.
      DirectoryInfo[] directories = AppdataBathDirectory.DirectoryInfo.GetDirectories(".netbeans", SearchOption.TopDirectoryOnly);
      foreach (var dir in directories)
      {
        FileInfo[] files = dir.GetFiles("build.properties",SearchOption.AllDirectories);
        foreach (var file in files)
        {
          
          FileStream myStream = null;
          StreamReader reader = null;
          try
          {
            myStream = new FileStream(file.FullName,FileMode.Open,FileAccess.Read);
            reader = new StreamReader(myStream);
            string line = String.Empty;
            while (!reader.EndOfStream)
            {
              line=reader.ReadLine();
              if (line.StartsWith("var."))
              {
                // The key starts at the first dot, so "var.x=1" stores key ".x" (dot at 3, '=' at
                // 5) with value "1", and a placeholder must read ${.x}$ to match it. A var. line
                // without '=' throws in Substring, and the catch ends reading of that file.
                int starshPoit =line.IndexOf(".");
                int endPoint = line.IndexOf("=");
                string key = line.Substring(starshPoit,endPoint-starshPoit);
                string value = line.Substring(endPoint+1);
                variables[key]= value;
              }
            }
          }
          catch (Exception e)
            {
              }
          finally
          {
            myStream?.Close();
            reader?.Close();
          }
        }
      }
    }
    /// <summary>
    /// The syntax here is ${key}$, unlike Maven's ${key}. It is not recursive, and unknown keys are
    /// removed. A "${" with no closing "}$" is left as it is.
    /// </summary>
    public static string Evaluate(string value,Dictionary<string,string> variables)
    {
      string lastvalue = value;
      // Substituted text is scanned again by the loop, so a value that holds another ${k}$
      // placeholder is expanded too.
      while (lastvalue.Contains("${"))
      {
        int start = lastvalue.IndexOf("${");
        int end = lastvalue.IndexOf("}$", start+1);
        if (end < 0) break;
        string key = lastvalue.Substring (start+2,end-start-2);
        if (variables.ContainsKey(key))
         {
          lastvalue = lastvalue.Replace("${" + key + "}$" , variables[key]);
         }
        else
          lastvalue=lastvalue.Replace("${"+key+"}$","");
      }
      return lastvalue;
    }
  }
}
