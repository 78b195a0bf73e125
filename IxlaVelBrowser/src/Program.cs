using Avalonia;
using Avalonia.Browser;
using System;
using System.Threading.Tasks;
using IxlaVelBrowser;

namespace IxlaVelBrowser.Browser;

internal sealed class Program
{
    private static async Task Main(string[] args)
    {
        // 1. Immediate Debug Output: Check the browser console to see raw JS inputs
        System.Console.WriteLine($"[Avalonia Wasm] Main initialized. Raw Arg Count: {args.Length}");
        for (int i = 0; i < args.Length; i++)
        {
            System.Console.WriteLine($"  -> Arg[{i}]: {args[i]}");
        }

        // 2. Resolve & Normalize the Server WebSocket URL
        string serverWsUrl = "ws://127.0.0.1:5000/ws"; // Safe fallback if no URL is provided
        
        // An empty or missing first argument keeps the fallback address.
        if (args.Length > 0 && !string.IsNullOrEmpty(args[0]))
        {
            try 
            {
                // Try interpreting the arg as a valid HTTP(S) or WS(S) Uri
                string rawInput = args[0];
                
                // Bare "host:port" text can parse as an absolute URI with "host" as its scheme and
                // an empty host, so the Host check sends it on to the colon branch.
                if (Uri.TryCreate(rawInput, UriKind.Absolute, out Uri? parsedUri) && !string.IsNullOrEmpty(parsedUri.Host))
                {
                    // It parsed as a valid absolute URI (e.g., "http://localhost:5000")
                    // We rebuild it container safely using its HTTP/WS properties:
                    serverWsUrl = $"{(parsedUri.Scheme == Uri.UriSchemeHttps || parsedUri.Scheme == "wss" ? "wss" : "ws")}://{parsedUri.Host}:{parsedUri.Port}/ws";
                }
                else if (rawInput.Contains(":"))
                {
                    // It's just a IP:Port or Host:Port without an explicit scheme (e.g., "127.0.0.1:5000")
                    serverWsUrl = $"ws://{rawInput}/ws";
                }
            }
            catch (Exception ex)
            {
                // Input that neither parses nor holds a colon leaves the fallback in place without
                // a warning.
                System.Console.WriteLine("[Warning] Failed to parse args[0] as URL: " + ex.Message + ". Falling back to default.");
            }
        }

        System.Console.WriteLine("Resolved Backend WebSocket Address: " + serverWsUrl);
        // Set before the app is built so App can read it once startup begins.
        IxlaVelBrowser.App.ServerUrl = serverWsUrl;

        // 3. Resolve the Initial Project Path from the second launch argument
        if (args.Length > 1 && !string.IsNullOrEmpty(args[1]))
        {
            IxlaVelBrowser.App.InitialProjectPath = args[1];
            System.Console.WriteLine("Project path received via launch arguments: " + IxlaVelBrowser.App.InitialProjectPath);
        }

        // 4. Launch Avalonia
        await BuildAvaloniaApp().WithInterFont().StartBrowserAppAsync("out");
    }

    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<IxlaVelBrowser.App>()
                      .UseBrowser();
}
