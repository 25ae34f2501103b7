using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Gibberish.Interop;

namespace Gibberish.Services;

/// <summary>
/// Captures the selection by simulating Ctrl+C into a cleared clipboard, pastes the replacement,
/// and restores the user's clipboard afterwards. Only text content is saved and restored.
/// </summary>
public class TextCaptureService
{
    private static readonly HashSet<string> SlowApps = new(StringComparer.OrdinalIgnoreCase)
    {
        // Microsoft Office
        "OUTLOOK", "WINWORD", "EXCEL", "POWERPNT", "ONENOTE",
        // Electron apps
        "slack", "teams", "discord", "figma", "code",
        // IDEs
        "devenv", "idea64", "androidstudio", "pycharm64",
        // Browsers
        "chrome", "firefox", "msedge"
    };

    private string? _foregroundApp;
    private string? _savedClipboard;
    private CancellationTokenSource? _restoreCts;
    private bool _usedAutoSelect;

    public void SetForegroundApp(string? processName)
    {
        _foregroundApp = processName;
    }

    /// <summary>
    /// Matches process names without extension, case-insensitive.
    /// </summary>
    private bool IsSlowApp =>
        _foregroundApp != null && SlowApps.Contains(_foregroundApp);

    /// <summary>
    /// Listed apps get longer waits for the copy and paste keystrokes to take effect.
    /// </summary>
    private int CopyDelayMs => IsSlowApp ? 400 : 150;
    private int PasteDelayMs => IsSlowApp ? 200 : 100;

    public async Task<string?> CaptureSelectedTextAsync()
    {
        // Cancel any pending clipboard restore from a previous conversion. Until it has run the
        // clipboard holds that conversion's text, and the user's own is still the saved one.
        var restorePending = _restoreCts != null;
        _restoreCts?.Cancel();
        _restoreCts = null;
        _usedAutoSelect = false;

        string? originalClipboard = null;

        try
        {
            // Only text is kept; non-text clipboard content is lost once the clipboard is cleared.
            if (restorePending)
                originalClipboard = _savedClipboard;
            else if (Clipboard.ContainsText())
                originalClipboard = Clipboard.GetText();
        }
        catch { }

        // Clear clipboard so we can detect new content after Ctrl+C. Clearing can fail while
        // another process holds the clipboard, so retry a few times with a short delay —
        // bounded so a held/locked clipboard can't stall the UI.
        bool cleared = false;
        for (var i = 0; i < 5 && !cleared; i++)
        {
            try { Clipboard.Clear(); cleared = true; }
            catch { await Task.Delay(50); }
        }
        // Without a cleared clipboard, old text would be mistaken for the selection.
        if (!cleared) return null; // clipboard held by another process — bail out cleanly

        InputSimulator.SimulateCopy();
        await Task.Delay(CopyDelayMs);

        string? capturedText = null;
        // Five checks, 50 ms apart after the initial wait, absorb apps that fill the clipboard
        // late.
        for (int i = 0; i < 5; i++)
        {
            try
            {
                if (Clipboard.ContainsText())
                {
                    capturedText = Clipboard.GetText();
                    break;
                }
            }
            catch { }

            if (capturedText == null && i < 4)
                await Task.Delay(50);
        }

        // Ctrl+C produced nothing (no selection): select from the caret to the start of
        // the line, copy that and remember to re-select it before pasting.
        if (string.IsNullOrEmpty(capturedText))
        {
            _usedAutoSelect = true;
            // Sets the flag first so the replacement re-selects the same range before pasting.
            InputSimulator.SimulateSelectToLineStartAndCopy();
            await Task.Delay(CopyDelayMs);

            for (int i = 0; i < 5 && capturedText == null; i++)
            {
                try
                {
                    if (Clipboard.ContainsText())
                    {
                        capturedText = Clipboard.GetText();
                        break;
                    }
                }
                catch { }

                if (capturedText == null && i < 4)
                    await Task.Delay(50);
            }
        }

        // Nothing captured even from the line: put the original back immediately, since no paste
        // will follow.
        if (string.IsNullOrEmpty(capturedText))
        {
            RestoreClipboard(originalClipboard);
            return null;
        }

        // Kept until the delayed restore after the paste.
        _savedClipboard = originalClipboard;
        return capturedText;
    }

    // Place converted text on clipboard, paste into the app, then restore original clipboard after a delay.
    public async Task ReplaceSelectedTextAsync(string convertedText)
    {
        // Clipboard.SetText has been observed to throw CLIPBRD_E_CANT_OPEN when another process
        // (typically a clipboard-AI assistant or password manager variant) holds the clipboard
        // during the call. Retry briefly; this is a no-op on the common path.
        bool set = false;
        for (var i = 0; i < 5 && !set; i++)
        {
            try { Clipboard.SetText(convertedText); set = true; }
            catch { await Task.Delay(50); }
        }
        // If the clipboard cannot be set, nothing is pasted, so the old selection is never
        // replaced with stale content.
        if (!set) return;
        if (_usedAutoSelect)
        {
            // Re-select to line start so the converted text replaces the line's contents
            InputSimulator.SimulateSelectToLineStart();
            await Task.Delay(30);
            _usedAutoSelect = false;
        }
        InputSimulator.SimulatePaste();
        await Task.Delay(PasteDelayMs);

        // Restore is delayed 500 ms so the target app reads the converted text before the
        // clipboard changes back.
        _restoreCts = new CancellationTokenSource();
        var token = _restoreCts.Token;
        _ = Task.Run(async () =>
        {
            try
            {
                await Task.Delay(500, token);
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    // Checked again on the UI thread because a new capture can cancel after the
                    // delay has finished.
                    if (!token.IsCancellationRequested)
                    {
                        RestoreSavedClipboard();
                        _restoreCts = null;
                    }
                });
            }
            catch (OperationCanceledException) { }
        });
    }

    /// <summary>
    /// Puts the user's clipboard back at once when no paste follows a capture.
    /// </summary>
    public void RestoreSavedClipboard()
    {
        RestoreClipboard(_savedClipboard);
        _savedClipboard = null;
    }

    /// <summary>
    /// A null original clears the clipboard, not leaving converted text behind.
    /// </summary>
    private static void RestoreClipboard(string? content)
    {
        try
        {
            if (content != null)
                Clipboard.SetText(content);
            else
                Clipboard.Clear();
        }
        catch { }
    }
}
