/*
 * Builds the first-run keyboard picker. On construction it asks KeyboardDetectionService for the
 * installed keyboards, wraps each one as a selected KeyboardItem, and subscribes to every item's
 * change notifications. Any item change or any change to the terms checkbox recomputes three
 * things: the selected count, the Continue gate and each item's CanDeselect flag. Continue writes
 * the chosen registry IDs to settings, marks first launch as done, saves, and then raises
 * RequestClose.
 */
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Gibberish.Services;

namespace Gibberish.ViewModels;

/// <summary>
/// Shown on first launch after install. Lets the user choose which keyboards
/// to install. Pre-selects all detected keyboards.
/// </summary>
public partial class FirstLaunchViewModel : ObservableObject
{
    private readonly SettingsService _settingsService;

    [ObservableProperty]
    private List<KeyboardItem> _keyboards = new();

    [ObservableProperty]
    private int _selectedCount;

    [ObservableProperty]
    private bool _hasAgreedToTerms;

    /// <summary>Whether the Continue button should be enabled.</summary>
    [ObservableProperty]
    private bool _canContinue;

    public event Action? RequestClose;

    public FirstLaunchViewModel(SettingsService settingsService)
    {
        _settingsService = settingsService;
        DetectKeyboards();
    }

    private void DetectKeyboards()
    {
        var detector = new KeyboardDetectionService();
        var installed = detector.GetInstalledKeyboards();

        Keyboards = installed.Select(k => new KeyboardItem
        {
            RegistryId = k.Item1,
            DisplayName = k.Item2,
            IsSelected = true // pre-select all by default
        }).ToList();

        foreach (var kb in Keyboards)
        {
            // This fires for any property change on the item, including the CanDeselect values
            // that UpdateSelectionState writes itself.
            kb.PropertyChanged += (_, _) => UpdateSelectionState();
        }

        // This runs once after the handlers are wired, so CanContinue and CanDeselect match the
        // all-selected default before any user input.
        UpdateSelectionState();
    }

    partial void OnHasAgreedToTermsChanged(bool value) => UpdateSelectionState();

    private void UpdateSelectionState()
    {
        SelectedCount = Keyboards.Count(k => k.IsSelected);

        // For example, with 3 keyboards detected and the terms agreed, 2 selected gives
        // CanContinue true and 1 selected gives false.
        var hasEnoughSelected = SelectedCount >= 2;
        CanContinue = hasEnoughSelected && HasAgreedToTerms;

        // Prevent deselecting below 2
        foreach (var kb in Keyboards)
        {
            // With exactly 2 selected, both selected items get CanDeselect false and unselected
            // ones stay true. With 3 selected, every item can be deselected. This sets only a flag
            // and does not stop IsSelected from changing.
            kb.CanDeselect = !kb.IsSelected || SelectedCount > 2;
        }
    }

    [RelayCommand]
    private void Continue()
    {
        // Returns without saving when the gate is closed, even if the command is invoked directly.
        if (!CanContinue) return;

        _settingsService.Settings.SelectedKeyboards = Keyboards
            .Where(k => k.IsSelected)
            .Select(k => k.RegistryId)
            .ToList();

        _settingsService.Settings.HasCompletedFirstLaunch = true;
        _settingsService.Save();

        RequestClose?.Invoke();
    }
}

public partial class KeyboardItem : ObservableObject
{
    public string RegistryId { get; set; } = "";
    public string DisplayName { get; set; } = "";

    [ObservableProperty]
    private bool _isSelected;

    [ObservableProperty]
    private bool _canDeselect = true;
}
