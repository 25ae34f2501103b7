/*
 * A WPF settings view model that reads the persisted settings once, in the constructor, and writes
 * each later user change straight back through SettingsService.Save. The toolkit's generated
 * change hooks (the partial On…Changed methods) do the saving and analytics tracking, while relay
 * commands handle the hotkey, the app blacklist, update checks, license activation and feedback
 * submission. Keyboard items report their own changes, and each change rebuilds the stored
 * selection and recomputes which items may be unticked. License display fields are derived from
 * settings by RefreshLicenseStatus, which runs after loading, after a successful activation and
 * after deactivation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Windows;
using System.Windows.Input;
using Gibberish.Interop;
using Gibberish.Models;
using Gibberish.Services;

namespace Gibberish.ViewModels;

public partial class SettingsViewModel : ObservableObject
{
    private readonly SettingsService _settingsService;
    /// <summary>
    /// Optional; when null, activation reports the service as unavailable and deactivation only
    /// refreshes the status.
    /// </summary>
    private readonly LicenseService? _licenseService;
    /// <summary>
    /// Optional; when null, ApplyHotkey skips live registration and just stores and displays the
    /// combination.
    /// </summary>
    private readonly HotkeyService? _hotkeyService;
    /// <summary>
    /// Holds the modifier bits of the hotkey most recently loaded or applied; _pendingKey holds its
    /// virtual-key code.
    /// </summary>
    private uint _pendingModifiers;
    private uint _pendingKey;

    public string FullVersion => AppVersion + " (Windows)";

    /// <summary>
    /// Captured at construction and cleared once added, so the current app can be blacklisted at
    /// most once per instance.
    /// </summary>
    [ObservableProperty] private string? _currentForegroundApp;
    [ObservableProperty] private bool _canAddCurrentApp;
    [ObservableProperty] private SettingsTab _selectedTab = SettingsTab.Settings;

    public ObservableCollection<KeyboardItem> Keyboards { get; } = new();

    [ObservableProperty]
    private string _hotkeyDisplay = "Ctrl+Shift+Space";

    public ObservableCollection<string> BlacklistedApps { get; } = new();

    [ObservableProperty] private bool _autoSwitchKeyboard;
    [ObservableProperty] private bool _startAtLogin;
    [ObservableProperty] private bool _keepSelection;
    [ObservableProperty] private bool _analyticsOptIn;
    [ObservableProperty] private bool _automaticUpdates = true;
    [ObservableProperty] private string _lastUpdateCheckText = "Never checked";
    [ObservableProperty] private bool _isPro;
    [ObservableProperty] private string _statusTitle = "Free Plan";
    [ObservableProperty] private string _statusSubtitle = "";
    [ObservableProperty] private string _statusBadge = "FREE";
    [ObservableProperty] private string _maskedLicenseKey = "";
    [ObservableProperty] private string _licenseKeyInput = "";
    [ObservableProperty] private string? _activationError;
    [ObservableProperty] private bool _isActivating;
    [ObservableProperty] private bool _isDeactivating;
    [ObservableProperty] private bool _canActivateLicense;
    [ObservableProperty] private bool _showFreeSection;
    [ObservableProperty] private bool _showProSection;

    // Feedback form
    public static string[] FeedbackTypes { get; } = ["Feature", "Bug", "Question", "Other"];
    [ObservableProperty] private string _feedbackType = "Feature";
    [ObservableProperty] private string _feedbackName = "";
    [ObservableProperty] private string _feedbackEmail = "";
    [ObservableProperty] private string _feedbackMessage = "";
    [ObservableProperty] private bool _isSendingFeedback;
    [ObservableProperty] private bool _feedbackSent;
    [ObservableProperty] private bool _feedbackError;
    [ObservableProperty] private bool _canSendFeedback;

    /// <summary>
    /// Static and shared by all instances; a request longer than 15 seconds throws and is reported
    /// through FeedbackError.
    /// </summary>
    private static readonly HttpClient _feedbackHttp = new() { Timeout = TimeSpan.FromSeconds(15) };

    public string AppVersion => "1.0.0";

    public SettingsViewModel(SettingsService settingsService,
        LicenseService? licenseService = null, HotkeyService? hotkeyService = null,
        string? currentForegroundApp = null)
    {
        _settingsService = settingsService;
        _licenseService = licenseService;
        _hotkeyService = hotkeyService;
        CurrentForegroundApp = currentForegroundApp;
        CanAddCurrentApp = currentForegroundApp != null;

        LoadSettings();
    }

    private void LoadSettings()
    {
        var s = _settingsService.Settings;

        var detection = new KeyboardDetectionService();
        var installed = detection.GetInstalledKeyboards();
        Keyboards.Clear();
        foreach (var (registryId, displayName, hkl) in installed)
        {
            var item = new KeyboardItem
            {
                RegistryId = registryId,
                DisplayName = displayName,
                IsSelected = s.SelectedKeyboards.Contains(registryId)
            };
            // Any property change on an item, not only IsSelected, re-runs the selection sync and
            // saves.
            item.PropertyChanged += (_, _) => OnKeyboardSelectionChanged();
            Keyboards.Add(item);
        }
        // Runs after every item is added, so the selected count covers the whole list.
        UpdateKeyboardCanDeselect();

        _pendingModifiers = s.HotkeyModifiers;
        _pendingKey = s.HotkeyKey;
        HotkeyDisplay = FormatHotkey(_pendingModifiers, _pendingKey);

        BlacklistedApps.Clear();
        foreach (var app in s.BlacklistedApps)
            BlacklistedApps.Add(app);

        // These three are set on their fields, so loading neither tracks a setting change nor
        // syncs startup again.
#pragma warning disable MVVMTK0034
        _autoSwitchKeyboard = s.AutoSwitchKeyboard;
        // Startup state is read from AutoStartService rather than from the stored settings.
        _startAtLogin = AutoStartService.IsEnabled();
        _keepSelection = s.KeepSelectionAfterConversion;
#pragma warning restore MVVMTK0034
        // These go through properties, so a hook runs only when the loaded value differs from the
        // field default; for example, a stored opt-out of false makes AnalyticsOptIn true and
        // saves the same flag back.
        AnalyticsOptIn = !s.AnalyticsOptOut;
        AutomaticUpdates = s.AutomaticUpdates;
        RefreshLastUpdateCheckText(s.LastUpdateCheck);

        IsPro = s.IsPro;
        // Sets IsPro again from settings and fills the badge, title and section visibility to
        // match.
        RefreshLicenseStatus();
    }

    partial void OnAutoSwitchKeyboardChanged(bool value)
    {
        _settingsService.Settings.AutoSwitchKeyboard = value;
        _settingsService.Save();
        AnalyticsService.Instance.TrackSettingChanged("autoSwitchKeyboard", value);
    }

    /// <summary>
    /// Nothing is written to settings here; the startup entry itself is the stored state.
    /// </summary>
    partial void OnStartAtLoginChanged(bool value)
    {
        AutoStartService.Sync(value);
        AnalyticsService.Instance.TrackSettingChanged("startAtLogin", value);
    }

    partial void OnKeepSelectionChanged(bool value)
    {
        _settingsService.Settings.KeepSelectionAfterConversion = value;
        _settingsService.Save();
        AnalyticsService.Instance.TrackSettingChanged("steadySelection", value);
    }

    partial void OnAnalyticsOptInChanged(bool value)
    {
        // UI is opt-in, data is opt-out: invert visible value into stored flag
        if (!value) AnalyticsService.Instance.TrackAnalyticsOptOut();
        _settingsService.Settings.AnalyticsOptOut = !value;
        _settingsService.Save();
    }

    partial void OnAutomaticUpdatesChanged(bool value)
    {
        _settingsService.Settings.AutomaticUpdates = value;
        _settingsService.Save();
    }

    /// <summary>
    /// Replaces the stored list with every ticked item's registry id, in display order.
    /// </summary>
    private void OnKeyboardSelectionChanged()
    {
        UpdateKeyboardCanDeselect();
        var selected = Keyboards.Where(k => k.IsSelected).Select(k => k.RegistryId).ToList();
        _settingsService.Settings.SelectedKeyboards = selected;
        _settingsService.Save();
    }

    /// <summary>
    /// A ticked item may be unticked only while more than two are ticked, so the list can't drop
    /// below two; with 2 ticked both are locked, with 3 all may be unticked, and unticked items are
    /// never locked.
    /// </summary>
    private void UpdateKeyboardCanDeselect()
    {
        var selectedCount = Keyboards.Count(k => k.IsSelected);
        foreach (var keyboard in Keyboards)
            keyboard.CanDeselect = !keyboard.IsSelected || selectedCount > 2;
    }

    /// <summary>
    /// This updates the live hotkey, the display and the stored settings together, so all three
    /// stay consistent; a combination that cannot be registered changes none of them.
    /// </summary>
    public void ApplyHotkey(uint modifiers, uint vk)
    {
        // With no hotkey service the comparison is null == false, which is false, so the method
        // carries on; only an explicit false from UpdateHotkey stops it.
        if (_hotkeyService?.UpdateHotkey(modifiers, vk) == false) return;
        _pendingModifiers = modifiers;
        _pendingKey = vk;
        HotkeyDisplay = FormatHotkey(modifiers, vk);
        _settingsService.Settings.HotkeyModifiers = modifiers;
        _settingsService.Settings.HotkeyKey = vk;
        _settingsService.Save();
    }

    /// <summary>
    /// Ctrl+Shift+Space, the same combination as the initial HotkeyDisplay text.
    /// </summary>
    [RelayCommand]
    private void ResetHotkey() => ApplyHotkey(NativeMethods.MOD_CONTROL | NativeMethods.MOD_SHIFT, NativeMethods.VK_SPACE);

    /// <summary>
    /// Modifiers are always listed as Ctrl, Shift, Alt, Win, whatever order the bits were set in;
    /// for example, Ctrl and Alt with the A key give "Ctrl+Alt+A", and other keys take WPF Key enum
    /// names such as D1.
    /// </summary>
    public static string FormatHotkey(uint modifiers, uint vk)
    {
        var parts = new List<string>();
        if ((modifiers & NativeMethods.MOD_CONTROL) != 0) parts.Add("Ctrl");
        if ((modifiers & NativeMethods.MOD_SHIFT) != 0) parts.Add("Shift");
        if ((modifiers & NativeMethods.MOD_ALT) != 0) parts.Add("Alt");
        if ((modifiers & NativeMethods.MOD_WIN) != 0) parts.Add("Win");

        var key = KeyInterop.KeyFromVirtualKey((int)vk);
        parts.Add(key == Key.Space ? "Space" : key.ToString());
        return string.Join("+", parts);
    }

    [RelayCommand]
    private void AddCurrentApp()
    {
        if (CurrentForegroundApp == null) return;
        // Only the visible list is checked for duplicates; the stored list receives the same
        // additions and removals, so the two stay alike.
        if (!BlacklistedApps.Contains(CurrentForegroundApp))
        {
            BlacklistedApps.Add(CurrentForegroundApp);
            _settingsService.Settings.BlacklistedApps.Add(CurrentForegroundApp);
            _settingsService.Save();
        }
        CurrentForegroundApp = null;
        CanAddCurrentApp = false;
    }

    [RelayCommand]
    private void RemoveBlacklistApp(string processName)
    {
        // Removing a name that isn't present changes nothing, but settings are still saved.
        BlacklistedApps.Remove(processName);
        _settingsService.Settings.BlacklistedApps.Remove(processName);
        _settingsService.Save();
    }

    [RelayCommand]
    private void CheckForUpdates()
    {
        // The check time is recorded and shown before the releases page opens in the default
        // browser through the shell; no version comparison is made here.
        var checkedAt = DateTime.UtcNow;
        _settingsService.Settings.LastUpdateCheck = checkedAt;
        _settingsService.Save();
        RefreshLastUpdateCheckText(checkedAt);

        Process.Start(new ProcessStartInfo
        {
            FileName = "https://github.com/velvotix/Gibberish/releases/latest",
            UseShellExecute = true
        });
    }

    /// <summary>
    /// Bands run under 2 minutes "Just now", under an hour minutes, under a day hours, then days;
    /// for example, 90 minutes gives TotalHours 1.5, so "1 hour ago", and 30 hours gives "1 day
    /// ago". The value is compared with UtcNow, so it must be stored in UTC.
    /// </summary>
    private void RefreshLastUpdateCheckText(DateTime? lastCheck)
    {
        if (lastCheck is null)
        {
            LastUpdateCheckText = "Never checked";
            return;
        }

        var elapsed = DateTime.UtcNow - lastCheck.Value;
        LastUpdateCheckText = elapsed.TotalMinutes < 2
            ? "Just now"
            : elapsed.TotalHours < 1
                ? $"{(int)elapsed.TotalMinutes} minutes ago"
                : elapsed.TotalHours < 24
                    ? $"{(int)elapsed.TotalHours} hour{((int)elapsed.TotalHours == 1 ? "" : "s")} ago"
                    : $"{(int)elapsed.TotalDays} day{((int)elapsed.TotalDays == 1 ? "" : "s")} ago";
    }

    private void RefreshLicenseStatus()
    {
        var s = _settingsService.Settings;
        // Re-reads settings, so the status shows whatever activation or deactivation left stored.
        IsPro = s.IsPro;

        if (IsPro)
        {
            StatusTitle = "Pro License";
            StatusSubtitle = "Unlimited conversions";
            StatusBadge = "PRO";
            MaskedLicenseKey = MaskKey(s.LicenseKey ?? "");
            ShowFreeSection = false;
            ShowProSection = true;
        }
        else
        {
            // The free subtitle shows today's count against ConversionLimiter.DailyFreeLimit, such
            // as "3/…" for three conversions.
            var used = _settingsService.TodayConversionCount();
            StatusTitle = "Free Plan";
            StatusSubtitle = $"{used}/{ConversionLimiter.DailyFreeLimit} conversions used today";
            StatusBadge = "FREE";
            ShowFreeSection = true;
            ShowProSection = false;
        }
    }

    [RelayCommand]
    private async Task ActivateLicense()
    {
        var key = LicenseKeyInput.Trim();
        // A blank key returns before IsActivating is set, so the button state doesn't flicker.
        if (string.IsNullOrEmpty(key)) return;
        IsActivating = true;
        ActivationError = null;
        try
        {
            bool ok;
            if (_licenseService != null)
            {
                ok = await _licenseService.ActivateAsync(key);
                // On failure the service's own message is shown.
                if (!ok)
                    ActivationError = _licenseService.ActivationError;
            }
            else
            {
                ActivationError = "License service unavailable.";
                ok = false;
            }
            // The input is cleared and the status refreshed only on success, so a failed key stays
            // editable.
            if (ok)
            {
                LicenseKeyInput = "";
                RefreshLicenseStatus();
            }
        }
        catch (Exception ex)
        {
            // Thrown errors are shown with their message; IsActivating is still reset by the
            // finally block.
            ActivationError = "Activation failed: " + ex.Message;
        }
        finally
        {
            IsActivating = false;
        }
    }

    [RelayCommand]
    private async Task DeactivateLicense()
    {
        IsDeactivating = true;
        // There is no catch here: an exception from DeactivateAsync skips the status refresh and
        // propagates after IsDeactivating is reset.
        try
        {
            if (_licenseService != null)
                await _licenseService.DeactivateAsync();
            RefreshLicenseStatus();
        }
        finally
        {
            IsDeactivating = false;
        }
    }

    [RelayCommand]
    private void OpenCheckout()
    {
        const string checkoutUrl = "https://gibberish.lemonsqueezy.com/checkout/buy/YOUR_CHECKOUT_ID";
        // Opens the checkout page in the default browser through the shell.
        Process.Start(new ProcessStartInfo { FileName = checkoutUrl, UseShellExecute = true });
    }

    /// <summary>
    /// This hook and OnIsActivatingChanged compute the same rule, so a change to either input
    /// updates CanActivateLicense.
    /// </summary>
    partial void OnLicenseKeyInputChanged(string value)
    {
        CanActivateLicense = !string.IsNullOrWhiteSpace(value) && !IsActivating;
    }

    partial void OnIsActivatingChanged(bool value)
    {
        CanActivateLicense = !string.IsNullOrWhiteSpace(LicenseKeyInput) && !value;
    }

    private static string MaskKey(string key)
    {
        // Keys of eight characters or fewer are shown whole; longer keys keep four at each end
        // around a fixed run of eight dots, for example "ABCD1234EFGH" becomes "ABCD••••••••EFGH".
        if (key.Length <= 8) return key;
        return key[..4] + "••••••••" + key[^4..];
    }

    /// <summary>
    /// This hook and OnIsSendingFeedbackChanged together keep CanSendFeedback false while a send is
    /// in progress or the message is blank.
    /// </summary>
    partial void OnFeedbackMessageChanged(string value)
    {
        CanSendFeedback = !string.IsNullOrWhiteSpace(value) && !IsSendingFeedback;
    }

    partial void OnIsSendingFeedbackChanged(bool value)
    {
        CanSendFeedback = !string.IsNullOrWhiteSpace(FeedbackMessage) && !value;
    }

    [RelayCommand]
    private async Task SendFeedback()
    {
        // Guards against blank messages and against a second submission while one is in flight.
        if (string.IsNullOrWhiteSpace(FeedbackMessage) || IsSendingFeedback) return;
        IsSendingFeedback = true;
        FeedbackSent = false;
        FeedbackError = false;

        try
        {
            // Truncate keeps at most 200 characters of name and email, and 5000 of the message,
            // before the diagnostics are appended.
            var name = Truncate(FeedbackName, 200);
            var email = Truncate(FeedbackEmail, 200);
            var message = Truncate(FeedbackMessage, 5000);

            // OS version and app version follow a separator, so the submitted text can run longer
            // than 5000 characters.
            var diagnostics = $"{message}\n\n---\nWindows: {Environment.OSVersion.VersionString}\nApp Version: {FullVersion}";

            // Each value is sent under the field key the form endpoint expects, as URL-encoded
            // form data.
            var fields = new Dictionary<string, string>
            {
                ["entry.489815371"] = FeedbackType,
                ["entry.1084462998"] = name,
                ["entry.369253779"] = email,
                ["entry.1149910276"] = diagnostics,
            };

            using var request = new HttpRequestMessage(HttpMethod.Post,
                "https://docs.google.com/forms/d/e/YOUR_GOOGLE_FORM_ID/formResponse");
            request.Content = new FormUrlEncodedContent(fields);
            request.Headers.UserAgent.ParseAdd("Gibberish/" + AppVersion);
            request.Headers.Referrer = new Uri(
                "https://docs.google.com/forms/d/e/YOUR_GOOGLE_FORM_ID/viewform");

            using var response = await _feedbackHttp.SendAsync(request);
            // An error status throws here, so the form shows the error and keeps the message.
            response.EnsureSuccessStatusCode();

            // Success clears the text fields but keeps FeedbackType, which is then sent to
            // analytics.
            FeedbackSent = true;
            FeedbackMessage = "";
            FeedbackName = "";
            FeedbackEmail = "";
            AnalyticsService.Instance.TrackFeedbackSent(FeedbackType);
        }
        catch
        {
            // Any failure, including a timeout or an error status, sets FeedbackError and leaves
            // the inputs untouched for a retry.
            FeedbackError = true;
        }
        finally
        {
            IsSendingFeedback = false;
        }
    }

    /// <summary>
    /// Null or empty values come back unchanged; a 5001-character message is cut to its first 5000.
    /// </summary>
    private static string Truncate(string value, int maxLength)
        => string.IsNullOrEmpty(value) || value.Length <= maxLength ? value : value[..maxLength];
}
