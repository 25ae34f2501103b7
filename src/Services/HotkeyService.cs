/*
 * Listens for a global hotkey on a WPF window and, when it fires, replaces the selected text in
 * the foreground app with a conversion to another keyboard layout. HandleHotkeyAsync applies its
 * gates in order: one conversion at a time, the enabled setting, the blocked-app list, elevation,
 * then the daily limit. PerformConversionAsync then captures the selection, converts it and pastes
 * the result. Pressing the hotkey again within 30 seconds on the text just pasted cycles through
 * the other targets and finally back to the original text. Register must be called before presses
 * arrive, and Dispose removes both the registration and the message hook.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Interop;
using Gibberish.Interop;

namespace Gibberish.Services;

public sealed class HotkeyService : IDisposable
{
    /// <summary>
    /// This one id ties together registration, unregistration and WM_HOTKEY matching for the single
    /// hotkey.
    /// </summary>
    private const int HOTKEY_ID = 9000;

    private readonly ConversionService _conversionService;
    private readonly TextCaptureService _textCaptureService;
    private readonly SettingsService _settingsService;
    private IntPtr _windowHandle;
    private HwndSource? _hwndSource;
    /// <summary>
    /// Set while a conversion runs, so a press arriving during it is ignored.
    /// </summary>
    private volatile bool _isConversionInProgress;
    /// <summary>
    /// Cycle state: the originally captured text, the last text pasted, the target ids in cycle
    /// order, the current position, and when the last paste happened.
    /// </summary>
    private string? _cycleOriginalText;
    private string? _cycleConvertedText;
    private string? _cycleSourceId;
    private List<string> _cycleTargetIds = new();
    private int _cycleTargetIndex;
    private DateTime? _cycleTimestamp;
    private const double CycleTimeoutSeconds = 30;

    public event Action? ConversionCompleted;
    public event Action<string>? ConversionFailed;
    public event Action<int, int>? LimitReached;

    public HotkeyService(
        ConversionService conversionService,
        TextCaptureService textCaptureService,
        SettingsService settingsService)
    {
        _conversionService = conversionService;
        _textCaptureService = textCaptureService;
        _settingsService = settingsService;
    }

    public bool Register(IntPtr windowHandle)
    {
        _windowHandle = windowHandle;
        // If no HwndSource exists for the handle, no hook is added, but the hotkey is still
        // registered.
        _hwndSource = HwndSource.FromHwnd(windowHandle);
        _hwndSource?.AddHook(WndProc);

        var settings = _settingsService.Settings;
        // MOD_NOREPEAT is OR-ed into the modifiers to suppress auto-repeat firings of WM_HOTKEY
        // while the keys are held.
        return NativeMethods.RegisterHotKey(
            windowHandle, HOTKEY_ID, settings.HotkeyModifiers | NativeMethods.MOD_NOREPEAT, settings.HotkeyKey);
    }

    public bool UpdateHotkey(uint modifiers, uint key)
    {
        // The old registration is removed first; if the new combination fails, the old one is
        // registered again and nothing is saved.
        NativeMethods.UnregisterHotKey(_windowHandle, HOTKEY_ID);
        if (!NativeMethods.RegisterHotKey(_windowHandle, HOTKEY_ID, modifiers | NativeMethods.MOD_NOREPEAT, key))
        {
            var settings = _settingsService.Settings;
            NativeMethods.RegisterHotKey(
                _windowHandle, HOTKEY_ID, settings.HotkeyModifiers | NativeMethods.MOD_NOREPEAT, settings.HotkeyKey);
            return false;
        }
        _settingsService.Settings.HotkeyModifiers = modifiers;
        _settingsService.Settings.HotkeyKey = key;
        _settingsService.Save();
        return true;
    }

    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        // Other messages and other hotkey ids pass through unhandled.
        if (msg == NativeMethods.WM_HOTKEY && wParam.ToInt32() == HOTKEY_ID)
        {
            handled = true;
            // The task is not awaited, so the message loop keeps running. HandleHotkeyAsync
            // catches conversion errors itself.
            _ = HandleHotkeyAsync();
        }
        return IntPtr.Zero;
    }

    private async Task HandleHotkeyAsync()
    {
        if (_isConversionInProgress) return;
        if (!_settingsService.Settings.IsEnabled) return;

        if (IsCurrentAppBlacklisted())
        {
            System.Media.SystemSounds.Beep.Play();
            return;
        }

        var selfElevated = IsSelfElevated();
        var foregroundElevated = IsForegroundProcessElevated();
        // Only a non-elevated instance facing an elevated foreground window is refused. The event
        // carries the key "elevated_process" rather than a readable message.
        if (!selfElevated && foregroundElevated)
        {
            ConversionFailed?.Invoke("elevated_process");
            return;
        }

        // The check only reads the count; the count grows only when PerformConversionAsync adds a
        // record.
        var (limitStatus, usedToday, dailyLimit) = ConversionLimiter.Check(_settingsService);
        if (limitStatus == LimitStatus.LimitReached)
        {
            AnalyticsService.Instance.TrackLimitReached();
            LimitReached?.Invoke(usedToday, dailyLimit);
            return;
        }

        // All earlier checks are synchronous, so the flag is set before the first await. A repeat
        // press handled meanwhile returns at the top.
        _isConversionInProgress = true;
        try
        {
            await PerformConversionAsync();
        }
        catch (Exception ex)
        {
            ConversionFailed?.Invoke(ex.Message);
        }
        finally
        {
            _isConversionInProgress = false;
        }
    }

    private async Task PerformConversionAsync()
    {
        var settings = _settingsService.Settings;
        // The capture service is told which process is in front before it captures.
        _textCaptureService.SetForegroundApp(GetForegroundProcessName());

        var text = await _textCaptureService.CaptureSelectedTextAsync();
        // A null or empty capture ends the attempt without converting.
        if (string.IsNullOrEmpty(text))
        {
            ConversionFailed?.Invoke("No text selected");
            return;
        }

        var activeLayoutId = GetActiveKeyboardLayoutId();
        string? preferredTargetId = null;

        if (IsCycling(text))
        {
            // The index advances over the targets plus one extra slot for the original text. With
            // two target ids it steps 0, 1, 2, 0, and slot 2 pastes the original back.
            _cycleTargetIndex = (_cycleTargetIndex + 1) % (_cycleTargetIds.Count + 1);
            if (_cycleTargetIndex == _cycleTargetIds.Count)
            {
                await _textCaptureService.ReplaceSelectedTextAsync(_cycleOriginalText!);
                _cycleConvertedText = _cycleOriginalText;
                _cycleTimestamp = DateTime.UtcNow;
                ConversionCompleted?.Invoke();
                return;
            }

            preferredTargetId = _cycleTargetIds[_cycleTargetIndex];
            // Each cycle step converts from the original text, not from the last pasted result,
            // with the next target as the preferred one.
            text = _cycleOriginalText!;
        }

        var result = _conversionService.Convert(
            text, settings.SelectedKeyboards, activeLayoutId, preferredTargetId);
        if (result == null)
        {
            // Nothing is pasted, so the clipboard still holds the captured selection.
            _textCaptureService.RestoreSavedClipboard();
            ConversionFailed?.Invoke("Could not detect keyboard layout");
            return;
        }

        await _textCaptureService.ReplaceSelectedTextAsync(result.ConvertedText);

        // A fresh selection starts a new cycle. The original text is kept, the target list is
        // rebuilt from the detected source, and the index points at the target just used, or 0 if
        // it is not in the list.
        if (!IsCycling(text))
        {
            _cycleOriginalText = text;
            var mappings = _conversionService.ResolveMappings(settings.SelectedKeyboards);
            var source = KeyboardMappingRegistry.Instance.DetectSource(text, mappings, activeLayoutId);
            if (source != null)
            {
                _cycleSourceId = source.Id;
                _cycleTargetIds = _conversionService.GetTargetIds(source, mappings);
                _cycleTargetIndex = _cycleTargetIds.IndexOf(result.ToLayoutId);
                if (_cycleTargetIndex < 0) _cycleTargetIndex = 0;
            }
        }
        // Every successful paste updates the text and time that the next press is compared
        // against, restarting the 30-second window.
        _cycleConvertedText = result.ConvertedText;
        _cycleTimestamp = DateTime.UtcNow;

        // Both the usage record and the analytics event use the converted text's length.
        _settingsService.AddConversionRecord(result.FromLanguage, result.ToLanguage, result.ConvertedText.Length);
        AnalyticsService.Instance.TrackConversion(result.FromLanguage, result.ToLanguage, result.ConvertedText.Length);

        if (settings.AutoSwitchKeyboard)
            SwitchToKeyboardLayout(result.ToLayoutId);

        ConversionCompleted?.Invoke();
    }

    private bool IsCycling(string currentText)
    {
        // For example, a press 31 seconds after the last paste clears all cycle state and starts
        // over. Both sides are trimmed, so whitespace gained or lost around the selection during
        // capture still counts as the same text.
        if (_cycleConvertedText == null || _cycleTimestamp == null) return false;
        if ((DateTime.UtcNow - _cycleTimestamp.Value).TotalSeconds > CycleTimeoutSeconds)
        {
            ResetCycleState();
            return false;
        }
        return currentText.Trim() == _cycleConvertedText.Trim();
    }

    private void ResetCycleState()
    {
        _cycleOriginalText = null;
        _cycleConvertedText = null;
        _cycleSourceId = null;
        _cycleTargetIds.Clear();
        _cycleTargetIndex = 0;
        _cycleTimestamp = null;
    }

    /// <summary>
    /// Returns null when there is no foreground window, no process id, or the process lookup fails.
    /// </summary>
    private static string? GetForegroundProcessName()
    {
        try
        {
            var hwnd = NativeMethods.GetForegroundWindow();
            if (hwnd == IntPtr.Zero) return null;
            NativeMethods.GetWindowThreadProcessId(hwnd, out var pid);
            if (pid == 0) return null;
            using var process = Process.GetProcessById((int)pid);
            return process.ProcessName;
        }
        catch
        {
            return null;
        }
    }

    private static string? GetActiveKeyboardLayoutId()
    {
        var hwnd = NativeMethods.GetForegroundWindow();
        var threadId = NativeMethods.GetWindowThreadProcessId(hwnd, out _);
        var hkl = NativeMethods.GetKeyboardLayout(threadId);
        if (hkl == IntPtr.Zero) return null;
        // The low 16 bits of the layout handle become four lowercase hex digits; a low word of
        // 0x1A2B gives "1a2b". This is the same form that layout patterns are matched against
        // elsewhere.
        var klid = (ushort)(hkl.ToInt64() & 0xFFFF);
        return klid.ToString("x4", CultureInfo.InvariantCulture);
    }

    private static void SwitchToKeyboardLayout(string targetLayoutId)
    {
        var targetMapping = KeyboardMappingRegistry.Instance.All
            .FirstOrDefault(m => m.Id == targetLayoutId);
        if (targetMapping == null) return;

        // The first call, with a zero-size buffer, returns the count; the second call fills a
        // buffer of that size.
        var count = NativeMethods.GetKeyboardLayoutList(0, null);
        if (count <= 0) return;
        var buffer = new IntPtr[count];
        NativeMethods.GetKeyboardLayoutList(count, buffer);

        // Installed layouts are tried in system order, and only the first whose id contains one of
        // the target's patterns is requested.
        foreach (var hkl in buffer)
        {
            var klid = (ushort)(hkl.ToInt64() & 0xFFFF);
            var klidHex = klid.ToString("x4", CultureInfo.InvariantCulture);

            var match = targetMapping.LayoutPatterns.Any(p =>
                klidHex.Contains(p, StringComparison.OrdinalIgnoreCase));

            if (match)
            {
                var foreground = NativeMethods.GetForegroundWindow();
                // The request is posted, not sent, so this returns without waiting for the
                // foreground window to switch.
                NativeMethods.PostMessage(foreground, NativeMethods.WM_INPUTLANGCHANGEREQUEST, IntPtr.Zero, hkl);
                break;
            }
        }
    }

    /// <summary>
    /// Membership in the Administrators role is the elevation test for this process.
    /// </summary>
    private static bool IsSelfElevated()
    {
        using var identity = WindowsIdentity.GetCurrent();
        var principal = new WindowsPrincipal(identity);
        return principal.IsInRole(WindowsBuiltInRole.Administrator);
    }

    private static bool IsForegroundProcessElevated()
    {
        try
        {
            var hwnd = NativeMethods.GetForegroundWindow();
            if (hwnd == IntPtr.Zero) return false;

            NativeMethods.GetWindowThreadProcessId(hwnd, out var pid);
            if (pid == 0) return false;

            var processHandle = NativeMethods.OpenProcess(NativeMethods.PROCESS_QUERY_LIMITED_INFORMATION, false, pid);
            if (processHandle == IntPtr.Zero) return true; // Can't query — likely elevated

            try
            {
                // A token that cannot be opened is also treated as elevated.
                if (!NativeMethods.OpenProcessToken(processHandle, NativeMethods.TOKEN_QUERY, out var tokenHandle))
                    return true;

                try
                {
                    // TOKEN_ELEVATION is read as a single 32-bit value, where nonzero means
                    // elevated.
                    var tokenInfo = Marshal.AllocHGlobal(sizeof(int));
                    try
                    {
                        if (NativeMethods.GetTokenInformation(tokenHandle, NativeMethods.TOKEN_ELEVATION, tokenInfo,
                                sizeof(int), out _))
                        {
                            return Marshal.ReadInt32(tokenInfo) != 0;
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(tokenInfo);
                    }
                }
                finally
                {
                    NativeMethods.CloseHandle(tokenHandle);
                }
            }
            finally
            {
                NativeMethods.CloseHandle(processHandle);
            }
        }
        catch { }
        // Reached when the token query fails or any exception is caught, so those cases count as
        // not elevated.
        return false;
    }

    private bool IsCurrentAppBlacklisted()
    {
        try
        {
            var hwnd = NativeMethods.GetForegroundWindow();
            NativeMethods.GetWindowThreadProcessId(hwnd, out var pid);
            using var process = Process.GetProcessById((int)pid);
            var processName = process.ProcessName;
            // A process matches when its name contains any listed entry, ignoring case. Any
            // failure, such as the process having exited, gives false.
            return _settingsService.Settings.BlacklistedApps
                .Any(app => processName.Contains(app, StringComparison.OrdinalIgnoreCase));
        }
        catch { return false; }
    }

    public void Dispose()
    {
        // The hotkey is unregistered before the hook is removed, so no further WM_HOTKEY messages
        // target this instance.
        NativeMethods.UnregisterHotKey(_windowHandle, HOTKEY_ID);
        _hwndSource?.RemoveHook(WndProc);
        _hwndSource?.Dispose();
        GC.SuppressFinalize(this);
    }
}
