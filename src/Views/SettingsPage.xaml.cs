/*
 * Records a global shortcut in a text box. Focus shows a prompt. A key press is combined with the
 * modifiers held at that moment and passed to the settings view model. Losing focus restores the
 * view model's display text. The view model is taken from DataContext whenever that changes, so it
 * stays null until a SettingsViewModel is assigned, and every call through it tolerates that.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Key = System.Windows.Input.Key;
using Gibberish.Interop;
using Gibberish.ViewModels;

namespace Gibberish.Views;

public partial class SettingsPage : UserControl
{
    private SettingsViewModel? _vm;
    public SettingsPage()
    {
        InitializeComponent();
        DataContextChanged += (_, _) => _vm = DataContext as SettingsViewModel;
    }

    private void HotkeyRecorder_GotFocus(object sender, RoutedEventArgs e)
    {
        HotkeyRecorder.Text = "Press a shortcut...";
        HotkeyRecorder.BorderBrush = (Brush)Application.Current.Resources["BrandBlueBrush"];
    }

    private void HotkeyRecorder_LostFocus(object sender, RoutedEventArgs e)
    {
        // Restore the committed display value if nothing was captured
        HotkeyRecorder.Text = _vm?.HotkeyDisplay ?? "";
        HotkeyRecorder.SetResourceReference(BorderBrushProperty, "BorderBrush");
    }

    private void HotkeyRecorder_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Every key is marked handled so typed characters never land in the text box while
        // recording.
        e.Handled = true;

        // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so Alt+F is
        // treated as F here.
        var key = e.Key == Key.System ? e.SystemKey : e.Key;

        // Escape or Enter: stop recording without changing the hotkey
        if (key == Key.Escape || key == Key.Enter)
        {
            // Clearing focus raises LostFocus, which puts back the committed hotkey text.
            Keyboard.ClearFocus();
            return;
        }

        // Ignore bare modifier keypresses — wait for the actual trigger key
        if (key == Key.LeftCtrl || key == Key.RightCtrl
            || key == Key.LeftShift || key == Key.RightShift
            || key == Key.LeftAlt || key == Key.RightAlt
            || key == Key.LWin || key == Key.RWin)
            return;

        // Modifiers are read from live keyboard state, not from the event. For example,
        // Ctrl+Shift+K gives MOD_CONTROL | MOD_SHIFT with the K virtual key. The Windows keys are
        // never added as modifiers.
        uint modifiers = 0;
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            modifiers |= NativeMethods.MOD_CONTROL;
        if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            modifiers |= NativeMethods.MOD_SHIFT;
        if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            modifiers |= NativeMethods.MOD_ALT;

        var vk = (uint)KeyInterop.VirtualKeyFromKey(key);

        _vm?.ApplyHotkey(modifiers, vk);
        HotkeyRecorder.Text = _vm?.HotkeyDisplay ?? "";
        Keyboard.ClearFocus();
    }
}
