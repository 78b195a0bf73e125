/*
 * Loads the server's dependent assemblies from the application folder or its
 * ProgrammingLanguages/Cpp subfolder. It reads an optional port and project path from the command
 * line into static properties, starts a MiniWebServer on that port, and then waits forever so the
 * process stays up.
 */
using System.Reflection;
using GalveNo.API;
using XDependServer;

class Program
{
    /// <summary>
    /// Port the server was started on; it stays 5000 unless the first argument parses as an
    /// integer.
    /// </summary>
    public static int ActivePort { get; private set; } = 5000;
    public static string ProjectPath { get; private set; } = "";

    private static Assembly? ResolveFromLibs(object sender, ResolveEventArgs args)
    {
        var assemblyName = new AssemblyName(args.Name).Name;
        if (string.IsNullOrEmpty(assemblyName)) return null;
        string libName = assemblyName + ".dll";
        var searchPaths = new[]
        {
            AppContext.BaseDirectory,
            System.IO.Path.Combine(AppContext.BaseDirectory, "ProgrammingLanguages/Cpp")
        };
        foreach (var path in searchPaths)
        {
            var candidate = System.IO.Path.Combine(path, libName);
            if (System.IO.File.Exists(candidate))
            {
                // A load failure is swallowed so the next folder is tried, and returning null lets
                // the runtime raise its usual load error.
                try { return Assembly.LoadFrom(candidate); }
                catch { }
            }
            else
            {
                Console.WriteLine(candidate+ " not found");
            }
        }
        return null;
    }

    static async Task Main(string[] args)
    {
        // Attached before anything else so every later failed load goes through the folder search.
        AppDomain.CurrentDomain.AssemblyResolve += ResolveFromLibs;

        var server = new MiniWebServer();
        Console.WriteLine("Type 'start' to launch the server, 'stop' to shut it down, 'exit' to quit.");
        int port = 0;
        // A missing or non-numeric first argument, such as "abc", leaves the port at 5000.
        if (args.Length != 0 && int.TryParse(args[0], out port))
        {
            ActivePort = int.Parse(args[0]);
        }
        else ActivePort = 5000; // Default Port
        if (args.Length > 1 && !string.IsNullOrEmpty(args[1]))
        {
            ProjectPath = args[1];         
        }
        // Auto-start on launch
        await server.StartAsync(ActivePort);

        // Keep the server running in background
        await Task.Delay(Timeout.Infinite);
    }
}
