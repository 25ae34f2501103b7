/*
 * Code-behind for the feedback page: it exposes the list of feedback types and writes a clicked
 * type into the SettingsViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gibberish.ViewModels;

namespace Gibberish.Views;

public partial class FeedbackPage : UserControl
{
    /// <summary>
    /// Static pass-through so the XAML can bind to the same list the view model uses.
    /// </summary>
    public static string[] FeedbackTypes => SettingsViewModel.FeedbackTypes;

    public FeedbackPage()
    {
        InitializeComponent();
    }

    private void TypeBtn_Click(object sender, MouseButtonEventArgs e)
    {
        // A click counts only when it comes from a Border whose Tag is a string and the page's
        // data context is a SettingsViewModel.
        if (sender is Border b && b.Tag is string type && DataContext is SettingsViewModel vm)
        {
            vm.FeedbackType = type;
        }
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        Window? window = Window.GetWindow(this);
        window?.Close();
    }
}
