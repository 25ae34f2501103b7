/*
 * Builds the state of a tray popup from SettingsService and writes the user's enabled toggle and
 * period choice back to settings, saving each time. The constructor loads the enabled flag and
 * stored period, then computes stats. Refresh and RefreshLicense recompute the stats, and picking
 * a period saves it and recomputes them too. Stats cover totals, a percentage change against the
 * previous period, today's usage against the free limit, and per-direction bars. Commands raise
 * events that the host handles to open settings, quit or close the popup.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Gibberish.Models;
using Gibberish.Services;

namespace Gibberish.ViewModels;

public partial class TrayPopupViewModel : ObservableObject
{
    private readonly SettingsService _settingsService;

    [ObservableProperty] private bool _isEnabled;
    [ObservableProperty] private string _hotkeyLabel = "Ctrl+Shift+Space";
    [ObservableProperty] private string _statusLabel = "Active";
    [ObservableProperty] private string _tierLabel = "Free";

    // Period selector
    [ObservableProperty] private StatisticsPeriod _selectedPeriod = StatisticsPeriod.ThisWeek;

    // Stats
    [ObservableProperty] private PeriodDelta _currentDelta = new();
    [ObservableProperty] private string _conversionsText = "0";
    [ObservableProperty] private string _charactersText = "0";
    [ObservableProperty] private string _deltaPercentText = "—";
    [ObservableProperty] private bool _hasDelta;

    // Today usage
    [ObservableProperty] private int _todayUsed;
    [ObservableProperty] private int _dailyLimit = ConversionLimiter.DailyFreeLimit;
    [ObservableProperty] private double _usageFraction;
    [ObservableProperty] private bool _isNearLimit;

    // Direction stats
    [ObservableProperty] private List<DirectionGroupVM> _directionGroups = new();
    [ObservableProperty] private bool _hasDirections;
    [ObservableProperty] private string _emptyHint = "";

    public bool IsFreeTier => DailyLimit != int.MaxValue;

    public event System.Action? RequestShowSettings;
    public event System.Action? RequestQuit;
    public event System.Action? RequestClose;

    public TrayPopupViewModel(SettingsService settingsService)
    {
        _settingsService = settingsService;
        // Backing fields are set directly, so OnIsEnabledChanged does not fire and no save happens
        // during construction.
        _isEnabled = settingsService.Settings.IsEnabled;
        _statusLabel = _isEnabled ? "Active" : "Disabled";
        // An unrecognised stored label falls back to ThisWeek, as SelectPeriod does.
        _selectedPeriod = settingsService.Settings.StatisticsPeriod switch
        {
            "Today" => StatisticsPeriod.Today,
            "This Week" => StatisticsPeriod.ThisWeek,
            "This Month" => StatisticsPeriod.ThisMonth,
            "This Year" => StatisticsPeriod.ThisYear,
            _ => StatisticsPeriod.ThisWeek
        };
        RefreshStats();
    }

    public void Refresh()
    {
        // The generated setter runs OnIsEnabledChanged, and with it a save, only when the value
        // actually differs.
        IsEnabled = _settingsService.Settings.IsEnabled;
        RefreshStats();
    }

    public void RefreshLicense()
    {
        // Everything is recomputed because DailyLimit and IsNearLimit depend on the IsPro flag.
        RefreshStats();
    }

    public static string[] AllPeriodLabels => new[] { "Today", "This Week", "This Month", "This Year" };
    public string SelectedPeriodLabel => ConversionStatisticsEngine.PeriodLabel(SelectedPeriod);

    private void RefreshStats()
    {
        var d = ConversionStatisticsEngine.DeltaStats(_settingsService.Settings.ConversionHistory, SelectedPeriod);
        CurrentDelta = d;
        ConversionsText = d.CurrentTotal.ToString(CultureInfo.InvariantCulture);
        CharactersText = ConversionStatisticsEngine.FormatCharCount(d.CurrentCharacters);
        // A percentage needs a nonzero previous total. For example, Delta 5 over PreviousTotal 20
        // gives 25 and "+25%", while -5 gives "-25%", since the sign is already in the number.
        if (d.PreviousTotal > 0 && d.Delta != 0)
        {
            var pct = (int)System.Math.Round((double)d.Delta / d.PreviousTotal * 100.0);
            DeltaPercentText = pct > 0 ? $"+{pct}%" : $"{pct}%";
            HasDelta = true;
        }
        else
        {
            DeltaPercentText = "—";
            HasDelta = false;
        }

        // Today usage
        TodayUsed = _settingsService.TodayConversionCount();
        var s = _settingsService.Settings;
        // int.MaxValue marks an unlimited Pro account, and IsFreeTier tests for that value.
        DailyLimit = s.IsPro ? int.MaxValue : ConversionLimiter.DailyFreeLimit;
        // Pro accounts show 0. For example, 12 used of a limit of 10 is capped at 1.0.
        UsageFraction = DailyLimit > 0 && DailyLimit != int.MaxValue
            ? System.Math.Min((double)TodayUsed / DailyLimit, 1.0) : 0;
        // The threshold is truncated, so a limit of 10 warns from 8 uses. Pro accounts never warn.
        IsNearLimit = TodayUsed >= (int)(DailyLimit * 0.8) && !s.IsPro;

        // Direction stats
        var groups = ConversionStatisticsEngine.GroupDirectionPairs(d.DirectionDeltas);
        // The floor of 1 avoids dividing by zero when every count is 0. The largest current count
        // gets a BarFraction of 1.
        var maxCount = d.DirectionDeltas.Count > 0
            ? System.Math.Max(d.DirectionDeltas.Max(dd => dd.Current), 1) : 1;
        // Colour alternates by position within each group. Per-direction delta text uses the same
        // rule as the total.
        DirectionGroups = groups.Select((group, groupIdx) => new DirectionGroupVM
        {
            Items = group.Select((dd, itemIdx) => new DirectionItemVM
            {
                ShortLabel = ConversionStatisticsEngine.ShortDirectionLabel(dd.Direction),
                Count = dd.Current,
                BarFraction = (double)dd.Current / maxCount,
                IsBlue = itemIdx % 2 == 0,
                DeltaText = dd.Previous > 0 && dd.Delta != 0
                    ? (dd.Delta > 0
                        ? $"+{(int)System.Math.Round((double)dd.Delta / dd.Previous * 100)}%"
                        : $"{(int)System.Math.Round((double)dd.Delta / dd.Previous * 100)}%")
                    : "",
                HasDelta = dd.Previous > 0 && dd.Delta != 0
            }).ToList()
        }).ToList();
        HasDirections = DirectionGroups.Count > 0;
        // The hint shows only when no direction has data for the period.
        EmptyHint = HasDirections ? "" : "Use Ctrl+Shift+Space to convert text";
    }

    partial void OnIsEnabledChanged(bool value)
    {
        // A toggle is saved at once and not held until the popup closes.
        _settingsService.Settings.IsEnabled = value;
        _settingsService.Save();
        StatusLabel = value ? "Active" : "Disabled";
    }

    partial void OnSelectedPeriodChanged(StatisticsPeriod value)
    {
        _settingsService.Settings.StatisticsPeriod = ConversionStatisticsEngine.PeriodLabel(value);
        _settingsService.Save();
        // SelectedPeriodLabel is computed, so it needs its own change notification.
        OnPropertyChanged(nameof(SelectedPeriodLabel));
        RefreshStats();
    }

    partial void OnDailyLimitChanged(int value)
    {
        // IsFreeTier derives from DailyLimit, so bindings must be told to re-read it.
        OnPropertyChanged(nameof(IsFreeTier));
    }

    [RelayCommand]
    private void ShowSettings()
    {
        // Settings are requested first, then the popup asks to be closed.
        RequestShowSettings?.Invoke();
        RequestClose?.Invoke();
    }

    [RelayCommand]
    private void Quit()
    {
        RequestQuit?.Invoke();
    }

    [RelayCommand]
    private void SelectPeriod(string label)
    {
        SelectedPeriod = label switch
        {
            "Today" => StatisticsPeriod.Today,
            "This Week" => StatisticsPeriod.ThisWeek,
            "This Month" => StatisticsPeriod.ThisMonth,
            "This Year" => StatisticsPeriod.ThisYear,
            _ => StatisticsPeriod.ThisWeek
        };
    }
}

public class DirectionGroupVM
{
    public List<DirectionItemVM> Items { get; set; } = new();
}

public class DirectionItemVM
{
    public string ShortLabel { get; set; } = "";
    public int Count { get; set; }
    public double BarFraction { get; set; }
    /// <summary>
    /// The bar width is the fraction scaled by a fixed 381, so the top direction spans 381.
    /// </summary>
    public double BarWidthPixels => BarFraction * 381;
    public bool IsBlue { get; set; }
    public string DeltaText { get; set; } = "";
    public bool HasDelta { get; set; }
}
