/*
 * Console entry point that registers a resolver for assemblies in a libs folder beside the
 * executable and enables code-page encodings before sending arguments to a blocking analysis. With
 * no arguments it runs /Help. When the first argument names a .json or .sl input, it requires
 * /OutDir. It then writes a project file into that folder from the embedded or /config template,
 * with the Projects section replaced by the input name, and analyzes that file with the remaining
 * arguments. Any other arguments pass through unchanged.
 */
using System;
using GalveNo.API.Analysis;
using XDepend.Proxy;
using GalveNo.API;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace IxlaVel.Console
{
    class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // Register the handler to try to load DLLs from the /libs folder next to the executable
            AppDomain.CurrentDomain.AssemblyResolve += ResolveFromLibs;

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return StartAnalysis(args);
        }

        private static System.Reflection.Assembly? ResolveFromLibs(object? sender, ResolveEventArgs args)
        {
            var libsPath = Path.Combine(AppContext.BaseDirectory, "libs");
            var assemblyName = new System.Reflection.AssemblyName(args.Name).Name + ".dll";
            var candidate = Path.Combine(libsPath, assemblyName);
            if (File.Exists(candidate))
                return System.Reflection.Assembly.LoadFrom(candidate);

            return null;
        }

        public static int StartAnalysis(string[] args)
        {

            IxlaVelParser analyzer = new IxlaVelParser();
            bool found = false;

            foreach (string item in args)
            {
                // Exact, case-sensitive match, so /outdir does not count.
                if (item == "/OutDir")
                {
                    found = true;
                    break;
                }
            }

            if (args.Length == 0)
            {
                var tmp = new List<string> { "/Help" };
                return analyzer.StartAnalysisSync(tmp.ToArray());
            }

            if (args.Length > 0)
            {
                // This is a substring test, so a first argument such as a .sln path also takes
                // this branch.
                if (args[0].Contains(".json") || args[0].Contains(".sl"))
                {
                    if (found == false)
                    {
                        System.Console.WriteLine("The output folder must be specified using the /OutDir switch, this folder will contains the html report generated.");
                        return -1;
                    }
                    var configPath = (string?)null;
                    var argsLen = args.Length;
                    var outputPath = "";
                    var arguments = new List<string>();
                    // The first argument and /config with its value are left out of the forwarded
                    // list, while /OutDir and its value stay in. A trailing /config with no value
                    // is dropped and leaves configPath null.
                    for (var i = 0; i < argsLen; i++)
                    { 
                        if (args[i].ToLower() == "/config")
                        {
                            if (i + 1 < argsLen)
                            {
                                configPath = args[i + 1];
                                i += 1;
                            }
                        }
                        else if(i != 0)
                        {
                            arguments.Add(args[i]);
                        }
                        // A trailing /OutDir leaves outputPath empty, so CreateDirectory throws
                        // and the method returns -1.
                        if (args[i] == "/OutDir" && i + 1 < argsLen)
                        {
                            outputPath = args[i + 1];
                        }
                    }

                    if (!Directory.Exists(outputPath))
                    {
                        try
                        {
                            Directory.CreateDirectory(outputPath);
                        }
                        catch (Exception)
                        {
                            System.Console.WriteLine("The output folder does not exists, please specify a valid path.");
                            return -1;
                        }
                    }
                
                    var projetContent = "";
                    // A /config path that does not exist leaves the content empty and leads to the
                    // missing-configuration message.
                    if (configPath == null)
                    {
                        var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                        var resourceName = "IxlaVel.Console.Resource.project.jdproj";

                        using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
                        {
                            projetContent = reader.ReadToEnd();
                        }
                    }
                    else if (File.Exists(configPath))
                    {
                        projetContent = File.ReadAllText(configPath);
                    }
                    if (projetContent != "")
                    {
                        var start = projetContent.IndexOf("<Projects>");
                        var end = projetContent.IndexOf("</Projects>");
                        var updatedProjectContent = "";
                        // start > 0 needs text before <Projects>, and end + 11 skips the closing
                        // tag. With input p.json, "A<Projects>x</Projects>B" becomes
                        // "A<Projects>\n<Name>p.json</Name></Projects>B".
                        if (start > 0 && end > start)
                        {
                            updatedProjectContent = projetContent.Substring(0, start) + "<Projects>\n<Name>" + args[0] + "</Name></Projects>" + projetContent.Substring(end + 11);
                            
                            File.WriteAllText(outputPath + "/project.cdproj", updatedProjectContent);
                        }
                        // The path is prepended even when no usable Projects section was found and
                        // nothing was written.
                        arguments.Insert(0, outputPath + "/project.cdproj");
                        
                        return analyzer.StartAnalysisSync(arguments.ToArray());
                    }
                    else
                    {
                        System.Console.WriteLine("The configuration file is missing, please specify a valid ixlavel config project(.cdproj)");
                    }
                    return -1;

                }
            }

            return analyzer.StartAnalysisSync(args);
        }
    }
}
