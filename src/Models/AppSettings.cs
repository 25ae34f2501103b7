/*
 * Holds user preferences, license state and conversion history in one mutable object, which
 * SettingsService loads from and saves to settings.json as camelCase JSON.
 */
using System;
using System.Collections.Generic;
using Gibberish.Interop;

namespace Gibberish.Models;

public class AppSettings
{
    public List<string> SelectedKeyboards { get; set; } = [];
    public bool IsEnabled { get; set; } = true;
    public bool StartAtLogin { get; set; } = true;
    public bool AutoSwitchKeyboard { get; set; } = true;
    public List<string> BlacklistedApps { get; set; } = [];
    public bool KeepSelectionAfterConversion { get; set; } = true;
    public string StatisticsPeriod { get; set; } = "This Week";
    /// <summary>
    /// SettingsService drops records older than 30 days on each load and each added record.
    /// </summary>
    public List<ConversionRecord> ConversionHistory { get; set; } = [];
    /// <summary>
    /// Two modifier bit flags combined with OR into one mask, used together with HotkeyKey.
    /// </summary>
    public uint HotkeyModifiers { get; set; } = NativeMethods.MOD_CONTROL | NativeMethods.MOD_SHIFT;
    public uint HotkeyKey { get; set; } = NativeMethods.VK_SPACE;
    public bool HasCompletedFirstLaunch { get; set; }
    public bool AnalyticsOptOut { get; set; }
    public string? AnalyticsSalt { get; set; }
    public DateTime? LastUpdateCheck { get; set; }
    public bool AutomaticUpdates { get; set; } = true;
    /// <summary>
    /// Plain text in memory; SettingsService encrypts it only inside the saved JSON.
    /// </summary>
    public string? LicenseKey { get; set; }
    public string? InstanceId { get; set; }
    public bool IsPro { get; set; }
    public DateTime? LastValidated { get; set; }
}
