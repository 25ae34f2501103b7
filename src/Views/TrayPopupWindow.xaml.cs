/*
 * Tray popup that refreshes, places itself at the bottom-right of the work area and hides when it
 * loses activation. The view model drives it through RequestClose, RequestQuit and UsageFraction
 * changes. UsageFraction changes, like the Loaded event, resize the usage bar.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Gibberish.ViewModels;

namespace Gibberish.Views;

public partial class TrayPopupWindow : Window
{
    private readonly TrayPopupViewModel _vm;

    public static string[] PeriodOptions => TrayPopupViewModel.AllPeriodLabels;

    public TrayPopupWindow(TrayPopupViewModel viewModel)
    {
        InitializeComponent();
        _vm = viewModel;
        DataContext = viewModel;

        // The popup hides instead of closing, so the same instance can be shown again by
        // ShowAtTray.
        viewModel.RequestClose += () => Hide();
        viewModel.RequestQuit += () => Application.Current.Shutdown();

        Loaded += (_, _) => UpdateUsageBarWidth();

        _vm.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(_vm.UsageFraction))
                UpdateUsageBarWidth();
        };
    }

    public void ShowAtTray()
    {
        _vm.Refresh();

        // Before the first render ActualHeight is 0, so the window starts just below the work area
        // and moves into place once ContentRendered reports a real height. The handler removes
        // itself, so it runs only once.
        if (ActualHeight == 0)
        {
            var work = SystemParameters.WorkArea;
            Left = work.Right - Width - 12;
            Top = work.Bottom + 10;

            EventHandler? handler = null;
            handler = (_, _) =>
            {
                ContentRendered -= handler;
                PositionNearTray();
            };
            ContentRendered += handler;
        }
        else
        {
            PositionNearTray();
        }

        Show();
        Activate();
    }

    private void PositionNearTray()
    {
        var work = SystemParameters.WorkArea;
        // Math.Max keeps the window inside the work area when it is larger than the space left.
        // For example, a work-area bottom of 1040 and a height of 400 give Top = 628.
        Left = Math.Max(work.Left, work.Right - Width - 12);
        Top  = Math.Max(work.Top, work.Bottom - (ActualHeight) - 12);
    }

    private void Window_Deactivated(object sender, EventArgs e) => Hide();

    private void PeriodButton_Click(object sender, RoutedEventArgs e)
        => PeriodPopup.IsOpen = !PeriodPopup.IsOpen;

    private void PeriodOption_Click(object sender, RoutedEventArgs e)
    {
        if (sender is Button btn && btn.Content is string period)
        {
            _vm.SelectPeriodCommand.Execute(period);
            PeriodPopup.IsOpen = false;
        }
    }

    // Size the usage bar to the track's actual rendered width
    private void UpdateUsageBarWidth()
    {
        // The bar width is the track width times the fraction, for example 300 × 0.25 = 75. Before
        // layout ActualWidth is 0, which is why Loaded calls this again.
        if (UsageBar?.Parent is Grid parentGrid)
            UsageBar.Width = parentGrid.ActualWidth * _vm.UsageFraction;
    }
}
