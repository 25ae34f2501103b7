/*
 * Code-behind for the home page that follows its TrayPopupViewModel and sizes the usage bar in
 * code. The bar's width is its parent grid's width times UsageFraction. It is recomputed on
 * Loaded, whenever UsageFraction changes and on Refresh. When the DataContext changes, the page
 * moves its PropertyChanged subscription to the new view model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Gibberish.ViewModels;

namespace Gibberish.Views;

public partial class HomePage : UserControl
{
    private TrayPopupViewModel? _vm;

    public HomePage()
    {
        InitializeComponent();
        DataContextChanged += OnDataContextChanged;
        Loaded += (_, _) => UpdateUsageBarWidth();
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Unsubscribes from the previous view model so it stops driving this page.
        if (_vm is not null) { _vm.PropertyChanged -= OnVmPropertyChanged; }
        // A data context that is not a TrayPopupViewModel leaves _vm null, and the bar then gets
        // width 0.
        _vm = DataContext as TrayPopupViewModel;
        if (_vm is not null) { _vm.PropertyChanged += OnVmPropertyChanged; }
    }

    private void OnVmPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(TrayPopupViewModel.UsageFraction))
        {
            UpdateUsageBarWidth();
        }
    }

    public void Refresh()
    {
        _vm?.Refresh();
        UpdateUsageBarWidth();
    }

    // ---- Period dropdown ----

    private void PeriodButton_Click(object sender, RoutedEventArgs e)
    {
        PeriodPopup.IsOpen = !PeriodPopup.IsOpen;
    }

    private void PeriodOption_Click(object sender, RoutedEventArgs e)
    {
        if (sender is Button btn && btn.Content is string period)
        {
            // The button's text content is passed to the command as the period.
            _vm?.SelectPeriodCommand.Execute(period);
            PeriodPopup.IsOpen = false;
        }
    }

    // ---- Usage bar ----

    private void UpdateUsageBarWidth()
    {
        if (UsageBar?.Parent is Grid parentGrid)
        {
            // Example: a 300-pixel grid with a fraction of 0.4 gives 120 pixels. ActualWidth is 0
            // before layout, which is why Loaded also triggers this.
            UsageBar.Width = parentGrid.ActualWidth * (_vm?.UsageFraction ?? 0);
        }
    }
}
