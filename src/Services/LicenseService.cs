/*
 * Manages a paid license with the Lemon Squeezy license API and keeps the result in the shared
 * settings object. Activation sends the key and a per-machine instance name, and on success stores
 * the key, instance id, pro flag and timestamp. Validation and deactivation reuse the stored key
 * and instance id, so they act only after an activation or when a key was loaded from saved
 * settings. A 24-hour timer re-runs validation. The constructor or activation starts it, and
 * deactivation stops it. Each state change saves settings and then raises LicenseStatusChanged.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Gibberish.Services;

/// <summary>
/// Handles Lemon Squeezy license activation, validation, and deactivation.
/// </summary>
public class LicenseService
{
    private const string ApiBase = "https://api.lemonsqueezy.com/v1/licenses";
    /// <summary>
    /// One client is shared by every instance. Its 15-second limit surfaces as
    /// TaskCanceledException, which ActivateAsync reports as a timeout.
    /// </summary>
    private static readonly HttpClient _http = new()
    {
        Timeout = TimeSpan.FromSeconds(15)
    };

    public const string CheckoutUrl =
        "https://checkout.example/checkout/buy/CHECKOUT_ID_PLACEHOLDER";

    private readonly SettingsService _settingsService;
    private System.Timers.Timer? _validationTimer;

    static LicenseService()
    {
        // Set once in the static constructor, so every request on the shared client asks for JSON.
        _http.DefaultRequestHeaders.Add("Accept", "application/json");
    }

    /// <summary>
    /// Raised when the license status changes (activated or deactivated).
    /// </summary>
    public event Action? LicenseStatusChanged;

    /// <summary>
    /// The error message from the last activation attempt, if any.
    /// </summary>
    public string? ActivationError { get; private set; }

    /// <summary>
    /// Reads the persisted flag, so it shows the last activation or validation result, not a live
    /// check.
    /// </summary>
    public bool IsPro => _settingsService.Settings.IsPro;

    public LicenseService(SettingsService settingsService)
    {
        _settingsService = settingsService;

        // Start periodic validation if already activated from a previous session.
        if (!string.IsNullOrEmpty(_settingsService.Settings.LicenseKey))
        {
            SchedulePeriodicValidation();
        }
    }

    /// <summary>
    /// Activates a license key with Lemon Squeezy.
    /// </summary>
    public async Task<bool> ActivateAsync(string key)
    {
        ActivationError = null;

        // Blank keys and keys over 256 characters are rejected before any network call.
        if (string.IsNullOrWhiteSpace(key) || key.Length > 256)
        {
            ActivationError = "Invalid license key format.";
            return false;
        }

        try
        {
            // SHA-256 gives 32 bytes, which is 64 hex characters. Keeping the first 16 gives a
            // name that stays the same on one machine without sending the raw machine name.
            var instanceName = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)))[..16];

            using var body = new FormUrlEncodedContent(new[]
            {
                new System.Collections.Generic.KeyValuePair<string, string>("license_key", key),
                new System.Collections.Generic.KeyValuePair<string, string>("instance_name", instanceName)
            });

            var response = await _http.PostAsync($"{ApiBase}/activate", body);
            var json = await response.Content.ReadAsStringAsync();
            // Parse throws on a body that is not JSON, which lands in the general catch below.
            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;

            // All five checks must pass. A 2xx reply whose "activated" is false, or which has no
            // instance id, is still a failure. GetBoolean throws if "activated" is not a boolean.
            if (response.IsSuccessStatusCode
                && root.TryGetProperty("activated", out var activated)
                && activated.GetBoolean()
                && root.TryGetProperty("instance", out var instance)
                && instance.TryGetProperty("id", out var instanceId))
            {
                // All four settings are written before the single Save. The timer is scheduled
                // afterwards, so it only runs once a key is stored.
                _settingsService.Settings.LicenseKey = key;
                _settingsService.Settings.InstanceId = instanceId.GetString();
                _settingsService.Settings.IsPro = true;
                _settingsService.Settings.LastValidated = DateTime.UtcNow;
                _settingsService.Save();
                SchedulePeriodicValidation();
                LicenseStatusChanged?.Invoke();
                AnalyticsService.Instance.TrackLicenseActivated();
                return true;
            }

            // Uses the server's error text when present and non-null, otherwise a generic message.
            ActivationError = root.TryGetProperty("error", out var error)
                ? error.GetString() ?? "Activation failed. Please check your license key."
                : "Activation failed. Please check your license key.";
            return false;
        }
        catch (HttpRequestException)
        {
            ActivationError = "Network error. Please check your internet connection.";
            return false;
        }
        catch (TaskCanceledException)
        {
            // Must stay ahead of the general Exception catch, or the timeout message would never
            // be chosen.
            ActivationError = "Request timed out. Please try again.";
            return false;
        }
        catch (Exception ex)
        {
            ActivationError = $"Activation failed: {ex.Message}";
            return false;
        }
    }

    /// <summary>
    /// Validates the stored license key with Lemon Squeezy.
    /// Called periodically (every 24h).
    /// </summary>
    public async Task ValidateAsync()
    {
        var key = _settingsService.Settings.LicenseKey;
        var instanceId = _settingsService.Settings.InstanceId;

        if (string.IsNullOrEmpty(key))
            return;

        try
        {
            using var body = new FormUrlEncodedContent(new[]
            {
                new System.Collections.Generic.KeyValuePair<string, string>("license_key", key),
                new System.Collections.Generic.KeyValuePair<string, string>("instance_id", instanceId ?? "")
            });

            var response = await _http.PostAsync($"{ApiBase}/validate", body);
            var json = await response.Content.ReadAsStringAsync();
            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;

            // A JSON reply without "valid": true, such as an error status with a JSON body, sets
            // IsPro to false. A reply containing "valid": true keeps or restores pro.
            bool valid = root.TryGetProperty("valid", out var v) && v.GetBoolean();

            _settingsService.Settings.IsPro = valid;
            _settingsService.Settings.LastValidated = DateTime.UtcNow;
            _settingsService.Save();
            LicenseStatusChanged?.Invoke();
        }
        catch
        {
            // Validation failures are non-fatal -- keep existing state.
        }
    }

    /// <summary>
    /// Deactivates the current license and clears local state.
    /// </summary>
    public async Task DeactivateAsync()
    {
        var key = _settingsService.Settings.LicenseKey;
        var instanceId = _settingsService.Settings.InstanceId;

        if (!string.IsNullOrEmpty(key))
        {
            try
            {
                using var body = new FormUrlEncodedContent(new[]
                {
                    new System.Collections.Generic.KeyValuePair<string, string>("license_key", key),
                    new System.Collections.Generic.KeyValuePair<string, string>("instance_id", instanceId ?? "")
                });

                // The reply is not inspected. Local state is cleared whether or not the server
                // accepted the request.
                await _http.PostAsync($"{ApiBase}/deactivate", body);
            }
            catch
            {
                // Deactivation API failure is non-fatal -- clear locally regardless.
            }
        }

        // Clearing happens before the event, so handlers see IsPro as false.
        ClearLocalLicense();
        LicenseStatusChanged?.Invoke();
    }

    private void ClearLocalLicense()
    {
        _settingsService.Settings.LicenseKey = null;
        _settingsService.Settings.InstanceId = null;
        _settingsService.Settings.IsPro = false;
        _settingsService.Settings.LastValidated = null;
        _settingsService.Save();

        // Stopping the timer ensures no later validation runs without a key.
        _validationTimer?.Stop();
        _validationTimer?.Dispose();
        _validationTimer = null;
    }

    private void SchedulePeriodicValidation()
    {
        // The old timer is disposed before it is replaced, so repeated activations don't stack
        // several daily timers.
        _validationTimer?.Stop();
        _validationTimer?.Dispose();
        _validationTimer = new System.Timers.Timer(TimeSpan.FromHours(24).TotalMilliseconds);
        _validationTimer.AutoReset = true;
        // The handler runs on a thread-pool thread, so LicenseStatusChanged may fire off the UI
        // thread. ValidateAsync catches its own exceptions, so nothing escapes this async handler.
        _validationTimer.Elapsed += async (_, _) => await ValidateAsync();
        _validationTimer.Start();
    }
}
