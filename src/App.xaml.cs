/*
 * Runs the app from the notification area: OnStartup builds the services in dependency order,
 * clears a Pro flag that has no key behind it, starts analytics, creates the tray icon and
 * registers the global hotkey against a hidden window's handle. After that, events from the hotkey
 * service drive everything the user sees: a brief tooltip change on success, a warning balloon on
 * failure and the paywall when the limit is hit. The settings and paywall windows are single
 * instances that are reused while loaded and cleared when closed. OnExit releases the hotkey and
 * tray icon, then closes any open windows.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using Gibberish.Services;
using Gibberish.ViewModels;
using Gibberish.Views;
using H.NotifyIcon;
using H.NotifyIcon.Core;

namespace Gibberish;

public partial class App : Application
{
    /// <summary>
    /// Created once in OnStartup; the handlers null-check it because they run from events and
    /// dispatcher callbacks.
    /// </summary>
    private TaskbarIcon? _trayIcon;
    private HotkeyService? _hotkeyService;
    private SettingsService? _settingsService;
    private LicenseService? _licenseService;
    private ConversionService? _conversionService;
    private TextCaptureService? _textCaptureService;
    private Window? _hiddenWindow;
    private TrayPopupViewModel? _trayPopupVm;
    private SettingsWindow? _settingsWindow;
    private PaywallWindow? _paywallWindow;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // The settings service must exist first, since the license and hotkey services are both
        // built from it.
        _settingsService = new SettingsService();
        _licenseService = new LicenseService(_settingsService);
        _conversionService = new ConversionService();
        _textCaptureService = new TextCaptureService();
        _hotkeyService = new HotkeyService(_conversionService, _textCaptureService, _settingsService);

        // Clear a Pro flag that has no license key behind it
        if (_settingsService.Settings.IsPro && string.IsNullOrEmpty(_settingsService.Settings.LicenseKey))
        {
            // Saved at once so the corrected flag also holds on the next start.
            _settingsService.Settings.IsPro = false;
            _settingsService.Save();
        }

        // Initialized with the settings before any Track call.
        AnalyticsService.Instance.Initialize(_settingsService);
        AnalyticsService.Instance.TrackAppLaunched();
        AnalyticsService.Instance.TrackFeatureStates();

        // One popup view model is shared by every settings window, and the paywall refreshes it
        // when a license is activated.
        _trayPopupVm = new TrayPopupViewModel(_settingsService);

        _trayIcon = new TaskbarIcon
        {
            ToolTipText = "Gibberish - Keyboard Layout Converter",
            MenuActivation = PopupActivationMode.DoubleClick,
            Icon = CreateDefaultIcon(),
        };
        // A TaskbarIcon built in code only appears once created; no efficiency mode for a hotkey app.
        _trayIcon.ForceCreate(false);
        // A single left click and a double click both open the settings window.
        _trayIcon.TrayLeftMouseUp += (_, _) => ShowMainWindow();
        _trayIcon.TrayMouseDoubleClick += (_, _) => ShowMainWindow();

        // Create a hidden window whose handle receives the hotkey message.
        _hiddenWindow = new Window
        {
            Width = 0,
            Height = 0,
            WindowStyle = WindowStyle.None,
            ShowInTaskbar = false,
            ShowActivated = false,
            Visibility = Visibility.Hidden,
        };
        // Show followed by Hide creates the native window, so WindowInteropHelper.Handle is
        // non-zero below, without the window ever staying visible.
        _hiddenWindow.Show();
        _hiddenWindow.Hide();

        // Register hotkey against the window's native handle
        nint hwnd = new WindowInteropHelper(_hiddenWindow).Handle;
        // If registration fails, the app keeps running without the hotkey and only shows this
        // warning.
        if (!_hotkeyService.Register(hwnd))
        {
            MessageBox.Show(
                "Failed to register hotkey Ctrl+Shift+Space. " +
                "Another application may be using it.",
                "Gibberish", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        _hotkeyService.ConversionCompleted += OnConversionCompleted;
        _hotkeyService.ConversionFailed += OnConversionFailed;
        _hotkeyService.LimitReached += OnLimitReached;

        // Not awaited, so startup goes on while validation runs.
        _ = _licenseService.ValidateAsync();

        // Shown only until the flag is set, either by the dialog or by the fewer-than-two-layouts
        // branch.
        if (!_settingsService.Settings.HasCompletedFirstLaunch)
        {
            ShowFirstLaunchDialog();
        }
    }

    // Shows a "Converted!" tooltip that reverts 1.5s later
    private void OnConversionCompleted()
    {
        if (_trayIcon is null) { return; }
        var original = _trayIcon.ToolTipText;
        // If a second conversion lands inside the 1.5 s window, this return stops "Converted!"
        // from being saved as the original, which would leave it stuck.
        if (original == "Gibberish - Converted!") { return; }
        _trayIcon.ToolTipText = "Gibberish - Converted!";
        // The delay runs on the thread pool; restoring the tooltip goes back through the
        // Dispatcher because the tray icon is a UI object.
        _ = System.Threading.Tasks.Task.Run(async () =>
        {
            await System.Threading.Tasks.Task.Delay(1500);
            await Dispatcher.InvokeAsync(() =>
            {
                if (_trayIcon is not null)
                {
                    _trayIcon.ToolTipText = original;
                }
            });
        });
    }

    private void OnConversionFailed(string message)
    {
        // Dispatcher.Invoke runs the beep and the balloon on the UI thread and blocks the caller
        // until they finish.
        Dispatcher.Invoke(() =>
        {
            System.Media.SystemSounds.Beep.Play();
            // Known failure strings map to a friendly title and body, e.g. "No text selected"
            // becomes "Nothing Captured"; any other message is shown word for word under a generic
            // title.
            var (title, body) = message switch
            {
                "elevated_process" => (
                    "Gibberish — Administrator Required",
                    "The active app is running as Administrator.\nRestart Gibberish as Administrator to convert text in it."),
                "No text selected" => (
                    "Gibberish — Nothing Captured",
                    "No text was copied to the clipboard.\nMake sure text is selected before pressing the hotkey."),
                "Could not detect keyboard layout" => (
                    "Gibberish — Layout Not Recognised",
                    "The selected text doesn't match any of your configured keyboard layouts."),
                _ => ("Gibberish — Conversion Failed", message),
            };
            _trayIcon?.ShowNotification(title, body, NotificationIcon.Warning);
        });
    }

    private void OnLimitReached(int used, int limit)
    {
        Dispatcher.Invoke(() => ShowPaywall(used, limit));
    }

    private void ShowFirstLaunchDialog()
    {
        var vm = new FirstLaunchViewModel(_settingsService!);
        // With fewer than two layouts, the app marks first launch as done so the dialog never
        // reappears, explains why, and keeps running.
        if (vm.Keyboards.Count < 2)
        {
            // Only one (or zero) layout installed — nothing to convert between.
            _settingsService!.Settings.HasCompletedFirstLaunch = true;
            _settingsService.Save();
            MessageBox.Show(
                "Gibberish needs at least 2 keyboard layouts installed to work.\n" +
                "Please add keyboard layouts in Windows Settings > Time & Language > Language.",
                "Gibberish", MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        var window = new FirstLaunchWindow(vm);
        // A result of false or null, such as the close button, shuts the app down; only the view
        // model's RequestClose sets true.
        if (window.ShowDialog() != true)
        {
            Shutdown();
            return;
        }
    }

    private void ShowMainWindow()
    {
        // Read before any settings window is created or activated, so it still names the app that
        // was in front.
        var foregroundProcess = GetForegroundProcessName();

        // An open window is brought back to its home view instead of opening a second one.
        if (_settingsWindow is not null && _settingsWindow.IsLoaded)
        {
            _settingsWindow.ShowHome();
            _settingsWindow.Activate();
            return;
        }

        var vm = new SettingsViewModel(_settingsService!, _licenseService!, _hotkeyService!, foregroundProcess);
        _settingsWindow = new SettingsWindow(vm, _trayPopupVm!);
        // Clearing the field on close means the next call builds a fresh window and view model.
        _settingsWindow.Closed += (_, _) => _settingsWindow = null;
        _settingsWindow.Show();
    }

    private void ShowPaywall(int used, int limit)
    {
        if (_paywallWindow is not null && _paywallWindow.IsLoaded)
        {
            _paywallWindow.Activate();
            return;
        }

        var vm = new PaywallViewModel(used, limit, _licenseService!, _settingsService!);
        vm.LicenseActivated += () => _trayPopupVm?.RefreshLicense();
        _paywallWindow = new PaywallWindow(vm);
        _paywallWindow.Closed += (_, _) => _paywallWindow = null;
        _paywallWindow.Show();
    }

    /// <summary>
    /// Returns null if there is no foreground window, the process id is 0, or any call throws (for
    /// example, the process has already exited).
    /// </summary>
    private static string? GetForegroundProcessName()
    {
        try
        {
            var hwnd = Interop.NativeMethods.GetForegroundWindow();
            if (hwnd == IntPtr.Zero) { return null; }
            Interop.NativeMethods.GetWindowThreadProcessId(hwnd, out uint processId);
            if (processId == 0) { return null; }
            using var proc = System.Diagnostics.Process.GetProcessById((int)processId);
            return proc.ProcessName;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Tries the packaged logo PNG scaled to 32x32; if it is missing or fails to load, draws a
    /// 16x16 fallback icon instead.
    /// </summary>
    private static System.Drawing.Icon CreateDefaultIcon()
    {
        // Load the app logo PNG from application resources and convert to Icon
        try
        {
            var uri = new Uri("pack://application:,,,/Gibberish;component/Assets/Images/app-logo.png");
            var streamInfo = System.Windows.Application.GetResourceStream(uri);
            // A null stream or any exception in this block falls through to the fallback.
            if (streamInfo is not null)
            {
                using var stream = streamInfo.Stream;
                using var bitmap = new System.Drawing.Bitmap(stream);
                // Scale to 32x32
                using var scaled = new System.Drawing.Bitmap(32, 32,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (var g = System.Drawing.Graphics.FromImage(scaled))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    g.DrawImage(bitmap, 0, 0, 32, 32);
                }
                // GetHicon makes its own native icon handle, so disposing the scaled bitmap
                // afterwards leaves the icon usable.
                return System.Drawing.Icon.FromHandle(scaled.GetHicon());
            }
        }
        catch { }

        // Fallback: simple G icon
        var fallback = new System.Drawing.Bitmap(16, 16);
        try
        {
            using (var g = System.Drawing.Graphics.FromImage(fallback))
            {
                g.Clear(System.Drawing.Color.FromArgb(0x3F, 0xA9, 0xF5));
                using var font = new System.Drawing.Font("Segoe UI", 9, System.Drawing.FontStyle.Bold);
                // The x offset of -1 nudges the letter left to centre it in the 16-pixel square.
                g.DrawString("G", font, System.Drawing.Brushes.White, new System.Drawing.PointF(-1, 0));
            }
            return System.Drawing.Icon.FromHandle(fallback.GetHicon());
        }
        finally
        {
            // Disposed only after GetHicon has copied it into the icon handle.
            fallback?.Dispose();
        }
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // Native resources (the hotkey registration and tray icon) go first, then any windows
        // still open.
        _hotkeyService?.Dispose();
        _trayIcon?.Dispose();
        _settingsWindow?.Close();
        _paywallWindow?.Close();
        _hiddenWindow?.Close();
        base.OnExit(e);
    }
}
