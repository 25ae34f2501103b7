using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Gibberish.Services;
using Xunit;

// The settings file and the registries are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gibberish.Tests;

internal static class TestEnvironment
{
    private static readonly string ConfigHome =
        Path.Combine(Path.GetTempPath(), "gibberish-tests-" + Guid.NewGuid().ToString("N"));

    public static string SettingsFile => Path.Combine(ConfigHome, "Gibberish", "settings.json");

    /// <summary>
    /// On Linux ApplicationData is XDG_CONFIG_HOME, and "" while that folder is missing, so a
    /// fresh one is made before SettingsService reads it.
    /// </summary>
    [ModuleInitializer]
    internal static void Initialize()
    {
        Directory.CreateDirectory(ConfigHome);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
    }

    /// <summary>A SettingsService over no saved file, as on a new install.</summary>
    public static SettingsService FreshSettings()
    {
        if (File.Exists(SettingsFile)) File.Delete(SettingsFile);
        return new SettingsService();
    }

    [DllImport("user32.dll")]
    private static extern void SetInstalledKeyboardLayouts(nint[] list, int count);

    /// <summary>Sets the layouts that the user32 stand-in reports as installed.</summary>
    public static void InstallLayouts(params nint[] hkls) => SetInstalledKeyboardLayouts(hkls, hkls.Length);
}
