/*
 * Dialog around FirstLaunchViewModel: the view model's RequestClose sets DialogResult to true, and
 * the close button sets it to false. The caller treats any result other than true as a cancel.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Gibberish.ViewModels;

namespace Gibberish.Views;

public partial class FirstLaunchWindow : Window
{
    public FirstLaunchWindow(FirstLaunchViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;

        viewModel.RequestClose += () =>
        {
            DialogResult = true;
            Close();
        };
    }

    private void DragBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Lets the user move the window by dragging this bar.
        DragMove();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        // Reports false so the caller knows setup was not finished.
        DialogResult = false;
        Close();
    }

    private void TermsLink_Click(object sender, RoutedEventArgs e)
    {
        // Opens the terms page in the default browser.
        Process.Start(new ProcessStartInfo("https://layoutfix.example/terms/") { UseShellExecute = true });
    }

    private void PrivacyLink_Click(object sender, RoutedEventArgs e)
    {
        Process.Start(new ProcessStartInfo("https://layoutfix.example/privacy/") { UseShellExecute = true });
    }
}
