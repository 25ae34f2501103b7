/*
 * Sends anonymous counter events to a remote telemetry endpoint. Initialize must run first: it
 * stores the settings service, which gates every Track method through IsEnabled, and derives a
 * hashed per-install user id. Each Track method builds a small string dictionary and passes it to
 * Send, which starts SendAsync without awaiting it. SendAsync adds device fields, wraps the
 * payload with app, user and session ids, and posts it as a one-element JSON array, discarding any
 * error. Before Initialize, IsEnabled is false, so only the opt-out event can go out, with
 * clientUser reported as "anonymous".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Gibberish.Services;

/// <summary>
/// Counters-only telemetry sent to TelemetryDeck.
/// All calls are fire-and-forget and only run when the user hasn't opted out.
/// </summary>
public sealed class AnalyticsService
{
    /// <summary>
    /// Single shared instance. The private constructor prevents other instances, so one session id
    /// covers the whole process run.
    /// </summary>
    public static readonly AnalyticsService Instance = new();

    /// <summary>
    /// One static client is reused for every post, and the 10-second timeout bounds how long a
    /// background send can stay pending.
    /// </summary>
    private static readonly HttpClient _http = new()
    {
        Timeout = TimeSpan.FromSeconds(10)
    };
    private static readonly Uri IngestUri = new("https://nom.telemetrydeck.com/v2/");

    private const string AppId = "YOUR-TELEMETRYDECK-APP-ID";

    private SettingsService? _settingsService;
    private string? _clientUser;
    /// <summary>
    /// Created once with the instance, so all signals from one process run share this session id.
    /// </summary>
    private readonly string _sessionId = Guid.NewGuid().ToString();

    private AnalyticsService() { }

    public void Initialize(SettingsService settingsService)
    {
        _settingsService = settingsService;
        // The salt is created once and saved to settings, so the hashed user id stays the same
        // across launches for the same machine and account.
        var salt = _settingsService.Settings.AnalyticsSalt;
        if (string.IsNullOrEmpty(salt))
        {
            salt = Guid.NewGuid().ToString();
            _settingsService.Settings.AnalyticsSalt = salt;
            _settingsService.Save();
        }
        // Salting and double hashing the machine and user names gives a stable 64-character
        // lowercase hex id without sending the raw names.
        var raw = $"{salt}:{Environment.MachineName}:{Environment.UserName}";
        _clientUser = DoubleHash(raw);
    }

    /// <summary>
    /// False until Initialize has run, so the Track methods stay silent until settings are
    /// available.
    /// </summary>
    private bool IsEnabled => _settingsService != null
        && !_settingsService.Settings.AnalyticsOptOut;

    /// <summary>
    /// "pro" only when IsPro is true; a missing settings service counts as "free".
    /// </summary>
    private string CurrentTier => _settingsService?.Settings.IsPro == true ? "pro" : "free";

    public void TrackAppLaunched()
    {
        if (!IsEnabled) return;
        var appVersion = "1.0.0";
        var windowsVersion = Environment.OSVersion.VersionString;
        // Only the number of selected keyboards is sent, not their ids.
        var keyboardCount = _settingsService?.Settings.SelectedKeyboards.Count ?? 0;
        Send("appLaunched", new Dictionary<string, string>
        {
            ["appVersion"] = appVersion,
            ["windowsVersion"] = windowsVersion,
            ["licenseTier"] = CurrentTier,
            ["locale"] = CultureInfo.CurrentCulture.Name,
            ["keyboardCount"] = keyboardCount.ToString(CultureInfo.InvariantCulture),
        });
    }

    public void TrackConversion(string fromLanguage, string toLanguage, int characterCount)
    {
        if (!IsEnabled) return;
        Send("conversionPerformed", new Dictionary<string, string>
        {
            ["fromLanguage"] = fromLanguage,
            ["toLanguage"] = toLanguage,
            ["characterCount"] = BucketizeCharCount(characterCount),
            ["conversionMethod"] = "clipboard",
            ["licenseTier"] = CurrentTier,
        });
    }

    public void TrackFeatureStates()
    {
        if (!IsEnabled || _settingsService == null) return;
        var s = _settingsService.Settings;
        Send("featureState", new Dictionary<string, string>
        {
            ["autoSwitchKeyboard"] = s.AutoSwitchKeyboard ? "on" : "off",
            ["steadySelection"] = s.KeepSelectionAfterConversion ? "on" : "off",
            ["startAtLogin"] = s.StartAtLogin ? "on" : "off",
            ["analyticsOptIn"] = !s.AnalyticsOptOut ? "on" : "off",
        });
    }

    public void TrackSettingChanged(string setting, bool value)
    {
        if (!IsEnabled) return;
        Send("settingChanged", new Dictionary<string, string>
        {
            ["setting"] = setting,
            ["value"] = value ? "on" : "off",
        });
    }

    public void TrackLimitReached()
    {
        if (!IsEnabled) return;
        Send("limitReached", new Dictionary<string, string>
        {
            ["licenseTier"] = CurrentTier,
        });
    }

    public void TrackLicenseActivated()
    {
        if (!IsEnabled) return;
        Send("licenseActivated", new Dictionary<string, string>
        {
            ["licenseTier"] = "pro",
        });
    }

    public void TrackFeedbackSent(string feedbackType)
    {
        if (!IsEnabled) return;
        Send("feedbackSent", new Dictionary<string, string>
        {
            ["feedbackType"] = feedbackType,
        });
    }

    public void TrackShare(string method = "twitter")
    {
        if (!IsEnabled) return;
        Send("appShared", new Dictionary<string, string>
        {
            ["shareMethod"] = method,
            ["licenseTier"] = CurrentTier,
        });
    }

    public void TrackAnalyticsOptOut()
    {
        // Record the opt-out before the user disables telemetry.
        Send("analyticsOptOut", new Dictionary<string, string>
        {
            ["licenseTier"] = CurrentTier,
        });
    }

    private void Send(string signalType, Dictionary<string, string> payload)
    {
        // The task is discarded so callers never wait on the network. SendAsync catches its own
        // exceptions, so none go unobserved.
        _ = SendAsync(signalType, payload);
    }

    private async Task SendAsync(string signalType, Dictionary<string, string> payload)
    {
        try
        {
            var version = Environment.OSVersion.Version;
            // The device fields are written into the caller's dictionary and overwrite any keys
            // with the same names.
            payload["TelemetryDeck.Device.operatingSystem"] = "Windows";
            payload["TelemetryDeck.Device.platform"] = "Windows";
            payload["TelemetryDeck.Device.systemVersion"] = version.ToString();
            payload["TelemetryDeck.Device.systemMajorVersion"] = $"Windows {version.Major}";
            payload["TelemetryDeck.Device.systemMajorMinorVersion"] = $"Windows {version.Major}.{version.Minor}";

            // The property names of this anonymous object become the JSON field names. The array
            // wrapper in the next step makes it a batch of one signal.
            var signal = new
            {
                receivedAt = DateTime.UtcNow.ToString("o"),
                appID = AppId,
                clientUser = _clientUser ?? "anonymous",
                sessionID = _sessionId,
                type = signalType,
                payload = payload,
                isTestMode = false,
            };
            var body = System.Text.Json.JsonSerializer.Serialize(new[] { signal });
            using var content = new StringContent(body, Encoding.UTF8, "application/json");
            // The response status is not inspected; only thrown exceptions, such as a timeout,
            // reach the catch.
            await _http.PostAsync(IngestUri, content);
        }
        catch
        {
            // Fire-and-forget: swallow network errors so a flaky connection
            // never affects the app's conversion behavior.
        }
    }

    /// <summary>
    /// Hashes the UTF-8 bytes with SHA-256, hashes those 32 bytes again, and returns the result as
    /// lowercase hex.
    /// </summary>
    private static string DoubleHash(string input)
    {
        var first = SHA256.HashData(Encoding.UTF8.GetBytes(input));
        var second = SHA256.HashData(first);
        return Convert.ToHexString(second).ToLowerInvariant();
    }

    /// <summary>
    /// The arms are tested in order, so each bound is inclusive: 10 gives "1-10", 11 gives "11-50",
    /// 201 gives "200+". Zero and negative counts fall into "1-10".
    /// </summary>
    private static string BucketizeCharCount(int count) => count switch
    {
        <= 10 => "1-10",
        <= 50 => "11-50",
        <= 200 => "51-200",
        _ => "200+",
    };
}
