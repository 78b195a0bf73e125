using System;

namespace IxlaVelBrowser.Browser;

/// <summary>
/// Provides methods to communicate with the VS Code extension from within the C# application.
/// </summary>
public class VsCodeBridge
{
    /// <summary>
    /// Sends a message to VS Code to open a specific file at a given line number.
    /// </summary>
    /// <param name="filePath">The absolute path to the file.</param>
    /// <param name="lineNumber">The 1-based line number to highlight.</param>
    public static void OpenFileAtLine(string filePath, int lineNumber)
    {
        // A null or empty path sends nothing.
        if (string.IsNullOrEmpty(filePath))
            return;

        // Normalize path separators - VS Code expects forward slashes
        string normalizedPath = filePath.Replace(@"\", "/");

        // Payload format: path/to/file|lineNumber
        string payload = $"{normalizedPath}|{lineNumber}";
        NotifyVsCode("OPEN_FILE", payload);
    }

    /// <summary>
    /// Sends a notification to the VS Code parent process.
    /// </summary>
    /// <param name="command">The command string (e.g., "OPEN_FILE")</param>
    /// <param name="payload">Optional data associated with the command</param>
    public static void NotifyVsCode(string command, string payload)
    {
        if (string.IsNullOrEmpty(command))
            return;

        // A null payload is sent as empty, so every message keeps both colons.
        string safePayload = payload ?? string.Empty;

        // Written to standard output as `__VSCODE_BRIDGE_OUTBOUND__:command:payload<EOF>`
        string message = $"__VSCODE_BRIDGE_OUTBOUND__:{command}:{safePayload}<EOF>";

        // Messages go to standard output, shared with anything else printed there; the literal
        // <EOF> ends each one and WriteLine adds a newline after it.
        Console.WriteLine(message);
    }
}
