/*
 * Binds the paywall to its view model and closes the window when the view model raises
 * RequestClose.
 */
using System.Windows;
using Gibberish.ViewModels;

namespace Gibberish.Views;

public partial class PaywallWindow : Window
{
    public PaywallWindow(PaywallViewModel viewModel)
    {
        InitializeComponent();

        DataContext = viewModel;
        viewModel.RequestClose += Close;
    }
}
