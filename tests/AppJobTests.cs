/*
 * Tests of the app's view models and services, each starting from an empty settings file made by
 * TestEnvironment.FreshSettings. Each test proves that a change was saved by building a new
 * SettingsService, which reads back what was written to disk.
 */
using System.Runtime.InteropServices;
using Gibberish.Models;
using Gibberish.Services;
using Gibberish.ViewModels;
using Xunit;

namespace Gibberish.Tests;

public class HomeStatisticsTests
{
    /// <summary>
    /// Stamps the record the given number of days before the current UTC time, which places it in a
    /// chosen period.
    /// </summary>
    private static ConversionRecord Record(double daysAgo, string from, string to, int chars) => new()
    {
        Timestamp = DateTime.UtcNow.AddDays(-daysAgo), FromLanguage = from, ToLanguage = to, CharacterCount = chars,
    };

    [Fact]
    public void This_week_is_counted_against_last_week_with_each_direction_beside_its_reverse()
    {
        var settings = TestEnvironment.FreshSettings();
        // The records at 0, 2 and 3 days make this week's 3 conversions and 5 + 7 + 9 = 21
        // characters. The records at 10 and 11 days make last week's 2, so (3 − 2) / 2 gives +50%.
        settings.Settings.ConversionHistory.AddRange(
        [
            Record(0, "English", "Russian", 5), Record(2, "Hebrew", "English", 7),
            Record(3, "Russian", "English", 9), Record(10, "English", "Russian", 4),
            Record(11, "English", "Russian", 4),
        ]);

        var vm = new TrayPopupViewModel(settings);

        Assert.Equal(("3", "21", "+50%", true), (vm.ConversionsText, vm.CharactersText, vm.DeltaPercentText, vm.HasDelta));
        var groups = vm.DirectionGroups.Select(g => string.Join(" | ", g.Items.Select(i => $"{i.ShortLabel} {i.Count}{i.DeltaText}")));
        // En→Ru counts 1 against last week's 2, hence -50%, and shares a group with its reverse
        // Ru→En. He→En has no reverse among the records and stands alone. Neither Ru→En nor He→En
        // shows delta text.
        Assert.Equal(["En→Ru 1-50% | Ru→En 1", "He→En 1"], groups);

        // Only the record stamped now falls in Today, and the chosen period is saved, as the
        // reload below shows.
        vm.SelectPeriodCommand.Execute("Today");
        Assert.Equal(("Today", "1"), (vm.SelectedPeriodLabel, vm.ConversionsText));
        Assert.Equal("Today", new SettingsService().Settings.StatisticsPeriod);
    }

    [Fact]
    public void The_switch_label_follows_the_stored_state()
    {
        var settings = TestEnvironment.FreshSettings();
        settings.Settings.IsEnabled = false;

        var vm = new TrayPopupViewModel(settings);
        Assert.Equal("Disabled", vm.StatusLabel);

        // Setting the property relabels the switch and also saves IsEnabled.
        vm.IsEnabled = true;
        Assert.Equal("Active", vm.StatusLabel);
        Assert.True(new SettingsService().Settings.IsEnabled);
    }
}

public class DailyLimitTests
{
    [Fact]
    public void The_twentieth_conversion_of_the_day_is_the_last_free_one()
    {
        var settings = TestEnvironment.FreshSettings();
        // Nineteen records leave one free conversion, so Check reports Allowed with 19 used of 20.
        for (int i = 0; i < 19; i++)
            settings.AddConversionRecord("English", "Russian", 6);
        Assert.Equal((LimitStatus.Allowed, 19, 20), ConversionLimiter.Check(settings));

        settings.AddConversionRecord("English", "Russian", 6);
        var (status, used, limit) = ConversionLimiter.Check(settings);
        Assert.Equal((LimitStatus.LimitReached, 20, 20), (status, used, limit));

        var paywall = new PaywallViewModel(used, limit, new LicenseService(settings), settings);
        Assert.Equal("You've used 20 of 20 free conversions today.", paywall.UsageText);

        // On Pro nothing is counted: Check returns Allowed, 0 used and int.MaxValue as the limit.
        settings.Settings.IsPro = true;
        Assert.Equal((LimitStatus.Allowed, 0, int.MaxValue), ConversionLimiter.Check(settings));
    }
}

public class LicenseActivationTests
{
    [Fact]
    public async Task A_key_the_server_does_not_confirm_leaves_the_free_plan()
    {
        var settings = TestEnvironment.FreshSettings();
        var license = new LicenseService(settings);
        var paywall = new PaywallViewModel(20, 20, license, settings);

        // Blank input cannot activate, and running the command anyway sets no error on the license
        // service.
        paywall.LicenseKeyInput = "   ";
        Assert.False(paywall.CanActivate);
        await paywall.ActivateLicenseCommand.ExecuteAsync(null);
        Assert.Null(license.ActivationError);

        // Surrounding spaces do not block activation. After the refusal the paywall shows an
        // error, the plan stays free and no key is saved. CanActivate turns true again, so a retry
        // is possible.
        paywall.LicenseKeyInput = " TEST-0000-0000-0000 ";
        Assert.True(paywall.CanActivate);
        await paywall.ActivateLicenseCommand.ExecuteAsync(null);

        Assert.False(string.IsNullOrEmpty(paywall.ActivationError));
        Assert.False(license.IsPro);
        Assert.Null(new SettingsService().Settings.LicenseKey);
        Assert.True(paywall.CanActivate);
    }

    [Fact]
    public async Task A_key_over_256_characters_is_refused_before_any_request()
    {
        var license = new LicenseService(TestEnvironment.FreshSettings());

        // 257 characters is one over 256, and the format error comes back.
        Assert.False(await license.ActivateAsync(new string('K', 257)));
        Assert.Equal("Invalid license key format.", license.ActivationError);
    }

    [Fact]
    public async Task Deactivation_clears_the_licence_even_when_the_server_is_unreachable()
    {
        // The licence is saved first, so the reload proves that DeactivateAsync cleared key,
        // instance id and Pro flag in the file and raised LicenseStatusChanged.
        var settings = TestEnvironment.FreshSettings();
        (settings.Settings.LicenseKey, settings.Settings.InstanceId, settings.Settings.IsPro) = ("KEY-1", "instance-1", true);
        settings.Save();
        var license = new LicenseService(settings);
        var changed = false;
        license.LicenseStatusChanged += () => changed = true;

        await license.DeactivateAsync();

        var saved = new SettingsService().Settings;
        Assert.Equal((null, null, false, true), (saved.LicenseKey, saved.InstanceId, saved.IsPro, changed));
    }
}

public class FirstLaunchTests
{
    [Fact]
    public void Setup_keeps_two_layouts_and_saves_them_once_the_terms_are_accepted()
    {
        TestEnvironment.InstallLayouts(0x04090409, 0x04190419, 0x040d040d);
        var settings = TestEnvironment.FreshSettings();
        var vm = new FirstLaunchViewModel(settings);
        var closed = false;
        vm.RequestClose += () => closed = true;

        Assert.Equal(["english", "russian", "hebrew"], vm.Keyboards.Select(k => k.RegistryId));
        Assert.All(vm.Keyboards, k => Assert.True(k.IsSelected));
        // With one layout deselected, the two still selected can no longer be deselected.
        vm.Keyboards[0].IsSelected = false;
        Assert.Equal([true, false, false], vm.Keyboards.Select(k => k.CanDeselect));

        // Without agreement to the terms, Continue neither closes nor marks first launch complete.
        Assert.False(vm.CanContinue);
        vm.ContinueCommand.Execute(null);
        Assert.False(closed || settings.Settings.HasCompletedFirstLaunch);

        vm.HasAgreedToTerms = true;
        Assert.True(vm.CanContinue);
        vm.ContinueCommand.Execute(null);

        var saved = new SettingsService().Settings;
        Assert.True(closed && saved.HasCompletedFirstLaunch);
        Assert.Equal(["russian", "hebrew"], saved.SelectedKeyboards);
    }

    [Fact]
    public void One_installed_layout_is_too_few()
    {
        // A single installed layout yields fewer than two keyboards, so setup cannot finish.
        TestEnvironment.InstallLayouts(0x04090409);

        var vm = new FirstLaunchViewModel(TestEnvironment.FreshSettings());

        Assert.True(vm.Keyboards.Count < 2);
        Assert.False(vm.CanContinue);
    }
}

public class HotkeyTests
{
    // Another app registers through the same user32 (the stand-in on Linux) from a window of its own.
    [DllImport("user32.dll")]
    private static extern bool RegisterHotKey(nint hWnd, int id, uint fsModifiers, uint vk);

    [Fact]
    public void A_shortcut_another_app_holds_leaves_the_old_one_registered_and_saved()
    {
        var settings = TestEnvironment.FreshSettings();
        var hotkeys = new HotkeyService(new ConversionService(), new TextCaptureService(), settings);
        Assert.True(hotkeys.UpdateHotkey(0x2 | 0x4, 0x47)); // Ctrl+Shift+G
        Assert.True(RegisterHotKey(1, 1, 0x2 | 0x1, 0x48)); // the other app takes Ctrl+Alt+H

        // The update fails on the taken shortcut. The saved pair stays 0x6 (0x2 | 0x4) with key
        // 0x47, and the other window still cannot take Ctrl+Shift+G, so the service kept its old
        // registration.
        Assert.False(hotkeys.UpdateHotkey(0x2 | 0x1, 0x48));

        var saved = new SettingsService().Settings;
        Assert.Equal((0x6u, 0x47u), (saved.HotkeyModifiers, saved.HotkeyKey));
        Assert.False(RegisterHotKey(1, 2, 0x2 | 0x4, 0x47));
    }
}

public class SettingsPersistenceTests
{
    [Fact]
    public void Saved_settings_come_back_after_a_restart()
    {
        var settings = TestEnvironment.FreshSettings();
        settings.Settings.SelectedKeyboards = ["english", "greek"];
        settings.Settings.HotkeyKey = 0x47;
        settings.Settings.AnalyticsOptOut = true;
        settings.Settings.LicenseKey = "KEY-2";
        settings.Settings.ConversionHistory.Add(new() { Timestamp = DateTime.UtcNow.AddDays(-31), FromLanguage = "Greek" });
        settings.Save();

        var loaded = new SettingsService().Settings;

        Assert.Equal(["english", "greek"], loaded.SelectedKeyboards);
        Assert.Equal((0x47u, true, "KEY-2"), (loaded.HotkeyKey, loaded.AnalyticsOptOut, loaded.LicenseKey));
        // The 31-day-old record does not come back after the reload, while the other fields do.
        Assert.Empty(loaded.ConversionHistory);
    }

    [Fact]
    public void A_broken_file_loads_the_defaults()
    {
        // Saving first creates the settings folder, because File.WriteAllText fails when the
        // directory is missing.
        TestEnvironment.FreshSettings().Save();
        File.WriteAllText(TestEnvironment.SettingsFile, "{ \"isEnabled\": fals");

        var loaded = new SettingsService().Settings;

        // Unparseable JSON gives the defaults: enabled, with no keyboards selected.
        Assert.True(loaded.IsEnabled);
        Assert.Empty(loaded.SelectedKeyboards);
    }
}
