/*
 * Turns launch at sign-in on or off by writing or deleting a value named after the app under the
 * current user's Run registry key. Every registry failure is swallowed: IsEnabled then reports
 * false, and Enable or Disable do nothing.
 */
using Microsoft.Win32;

namespace Gibberish.Services;

public static class AutoStartService
{
    private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
    private const string AppName = "Gibberish";

    public static bool IsEnabled()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(RunKey, false);
            return key?.GetValue(AppName) != null;
        }
        catch { return false; }
    }

    public static void Enable()
    {
        try
        {
            var exePath = Environment.ProcessPath;
            // With no known executable path, nothing is written.
            if (string.IsNullOrEmpty(exePath)) return;
            using var key = Registry.CurrentUser.OpenSubKey(RunKey, true);
            // The path is quoted so that a path containing spaces is read as a single command.
            key?.SetValue(AppName, $"\"{exePath}\"");
        }
        catch { }
    }

    public static void Disable()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(RunKey, true);
            // The false argument makes a missing value a no-op instead of an error.
            key?.DeleteValue(AppName, false);
        }
        catch { }
    }

    public static void Sync(bool enabled)
    {
        if (enabled) Enable();
        else Disable();
    }
}
