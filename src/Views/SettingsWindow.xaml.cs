/*
 * Hosts the main window, where sidebar items switch between five pages. The Home page binds to the
 * tray view model and the other pages bind to the settings view model. SelectTab is the single
 * place that shows one page, collapses the others, marks the matching nav item active and records
 * the tab on the view model. It runs at construction, on sidebar clicks and from ShowHome. The
 * window also supports dragging by the title bar, closing, shutting down the app and sharing
 * through a prefilled tweet.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gibberish.Services;
using Gibberish.ViewModels;

namespace Gibberish.Views;

public partial class SettingsWindow : Window
{
    private readonly SettingsViewModel _vm;

    public SettingsWindow(SettingsViewModel viewModel, TrayPopupViewModel trayViewModel)
    {
        InitializeComponent();
        _vm = viewModel;
        DataContext = viewModel;

        PageHome.DataContext = trayViewModel;
        PageSettings.DataContext = viewModel;
        PageLicense.DataContext = viewModel;
        PageAbout.DataContext = viewModel;
        PageFeedback.DataContext = viewModel;

        SelectTab(SettingsTab.Home);
    }

    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        => DragMove();

    private void CloseBtn_Click(object sender, RoutedEventArgs e) => Close();

    private void Nav_Click(object sender, RoutedEventArgs e)
    {
        // A nav item's Tag must hold a SettingsTab name. A missing or misspelled Tag leaves the
        // current tab unchanged.
        if (sender is SidebarNavItem item &&
            item.Tag is string tabName &&
            Enum.TryParse<SettingsTab>(tabName, out var tab))
        {
            SelectTab(tab);
        }
    }

    private void SelectTab(SettingsTab tab)
    {
        _vm.SelectedTab = tab;

        PageHome.Visibility =     tab == SettingsTab.Home     ? Visibility.Visible : Visibility.Collapsed;
        PageSettings.Visibility = tab == SettingsTab.Settings ? Visibility.Visible : Visibility.Collapsed;
        PageLicense.Visibility =  tab == SettingsTab.License  ? Visibility.Visible : Visibility.Collapsed;
        PageAbout.Visibility =    tab == SettingsTab.About    ? Visibility.Visible : Visibility.Collapsed;
        PageFeedback.Visibility = tab == SettingsTab.Feedback ? Visibility.Visible : Visibility.Collapsed;

        NavHome.IsActive     = tab == SettingsTab.Home;
        NavSettings.IsActive = tab == SettingsTab.Settings;
        NavLicense.IsActive  = tab == SettingsTab.License;
        NavAbout.IsActive    = tab == SettingsTab.About;
        NavFeedback.IsActive = tab == SettingsTab.Feedback;

        // Home is refreshed every time it is selected, including the first selection made by the
        // constructor.
        if (tab == SettingsTab.Home)
            PageHome.Refresh();
    }

    public void ShowHome() => SelectTab(SettingsTab.Home);

    /// <summary>
    /// This ends the whole application, whereas CloseBtn only closes this window.
    /// </summary>
    private void QuitBtn_Click(object sender, RoutedEventArgs e)
        => Application.Current.Shutdown();

    private void ShareBtn_Click(object sender, RoutedEventArgs e)
    {
        AnalyticsService.Instance.TrackShare("twitter");
        // The message is percent-escaped so its spaces and link travel as one query value.
        var text = Uri.EscapeDataString("Check out Gibberish - instantly converts text typed in the wrong keyboard layout! https://layoutfix.example");
        // On .NET Core, a URL only opens in the default browser when UseShellExecute is true.
        Process.Start(new ProcessStartInfo($"https://twitter.com/intent/tweet?text={text}") { UseShellExecute = true });
    }
}
