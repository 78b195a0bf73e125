using LorvoraModel.CodeModel;

namespace GalveNo.Helpers;

/// <summary>
/// Errors the GUI catches and goes on after.
/// </summary>
public static class LogHelper
{
    public static void OutputError(string message)
    {
        CCLogManager.LogError(message);
    }
}
