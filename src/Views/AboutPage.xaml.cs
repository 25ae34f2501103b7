/*
 * Code-behind for a page with two collapsible sections and external links. Each header click flips
 * its own flag, which shows or collapses the section and turns its chevron by 90 degrees. Links
 * open in the default browser only when they use https.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

namespace Gibberish.Views;

public partial class AboutPage : UserControl
{
    private bool _privacyExpanded;
    private bool _uninstallExpanded;

    public AboutPage()
    {
        InitializeComponent();
    }

    private void PrivacyHeader_Click(object sender, MouseButtonEventArgs e)
    {
        _privacyExpanded = !_privacyExpanded;
        PrivacyContent.Visibility = _privacyExpanded ? Visibility.Visible : Visibility.Collapsed;
        ((RotateTransform)PrivacyChevron.RenderTransform).Angle = _privacyExpanded ? 90 : 0;
    }

    private void UninstallHeader_Click(object sender, MouseButtonEventArgs e)
    {
        _uninstallExpanded = !_uninstallExpanded;
        UninstallContent.Visibility = _uninstallExpanded ? Visibility.Visible : Visibility.Collapsed;
        ((RotateTransform)UninstallChevron.RenderTransform).Angle = _uninstallExpanded ? 90 : 0;
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // Links that are not https are ignored but still marked handled, so WPF does not try to
        // navigate by itself.
        if (e.Uri.Scheme == "https")
        {
            Process.Start(new ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
        }

        e.Handled = true;
    }
}
