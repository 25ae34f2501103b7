/*
 * Drives the paywall dialog, which is given today's usage count and limit. From it the user can
 * open a checkout page in the default browser, reveal a license key field, or dismiss the dialog.
 * Activation trims the key and awaits LicenseService.ActivateAsync. On success it raises
 * LicenseActivated and then RequestClose; on failure it copies the service's error text.
 * CanActivate is recomputed from both the key text and IsActivating, so activation is disabled
 * while the key is blank or a request is running.
 */
using System.Diagnostics;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Gibberish.Services;

namespace Gibberish.ViewModels;

/// <summary>
/// Shown when the free daily limit is reached or when trial conditions are met.
/// </summary>
public partial class PaywallViewModel : ObservableObject
{
    private readonly LicenseService _licenseService;

    [ObservableProperty]
    private int _used;

    [ObservableProperty]
    private int _limit;

    [ObservableProperty]
    private bool _showAnalyticsTip;

    [ObservableProperty]
    private bool _showKeyEntry;

    [ObservableProperty]
    private string _licenseKeyInput = "";

    [ObservableProperty]
    private string? _activationError;

    [ObservableProperty]
    private bool _isActivating;

    [ObservableProperty]
    private bool _canActivate;

    /// <summary>
    /// This is built from Used and Limit each time it is read, so 5 and 5 give "You've used 5 of 5
    /// free conversions today."
    /// </summary>
    public string UsageText => $"You've used {Used} of {Limit} free conversions today.";

    public event Action? RequestClose;

    /// <summary>Fired when a license key is successfully activated.</summary>
    public event Action? LicenseActivated;

    public PaywallViewModel(int used, int limit,
        LicenseService licenseService, SettingsService settingsService)
    {
        _licenseService = licenseService;
        Used = used;
        Limit = limit;
        ShowAnalyticsTip = false;
    }

    [RelayCommand]
    private void GetPro()
    {
        // With UseShellExecute set, the OS opens the address in the default browser rather than
        // running it as a program.
        Process.Start(new ProcessStartInfo("https://store.example/checkout/buy/YOUR_PRODUCT_ID") { UseShellExecute = true });
    }

    [RelayCommand]
    private void ToggleKeyEntry()
    {
        ShowKeyEntry = !ShowKeyEntry;
        // Hiding the field clears the typed key and any earlier error, so reopening it starts
        // blank.
        if (!ShowKeyEntry)
        {
            LicenseKeyInput = "";
            ActivationError = null;
        }
    }

    partial void OnLicenseKeyInputChanged(string value)
    {
        CanActivate = !string.IsNullOrWhiteSpace(value) && !IsActivating;
    }

    partial void OnIsActivatingChanged(bool value)
    {
        // This uses the incoming value, so with the key "ABC" the button is off while activating
        // and comes back on when the flag returns to false.
        CanActivate = !string.IsNullOrWhiteSpace(LicenseKeyInput) && !value;
    }

    [RelayCommand]
    private async Task ActivateLicense()
    {
        // The key is trimmed before the check, so a whitespace-only key returns without calling
        // the service.
        var key = LicenseKeyInput.Trim();
        if (string.IsNullOrEmpty(key)) return;

        // Setting the flag disables activation through OnIsActivatingChanged, and clearing the
        // error hides any previous failure message.
        IsActivating = true;
        ActivationError = null;

        try
        {
            var success = await _licenseService.ActivateAsync(key);
            if (success)
            {
                LicenseActivated?.Invoke();
                RequestClose?.Invoke();
            }
            else
            {
                // The failure reason is read from the service after the call returns false.
                ActivationError = _licenseService.ActivationError;
            }
        }
        finally
        {
            // The finally block resets the flag even if ActivateAsync throws, which re-enables the
            // button while the exception still propagates.
            IsActivating = false;
        }
    }

    [RelayCommand]
    private void Dismiss() => RequestClose?.Invoke();
}
