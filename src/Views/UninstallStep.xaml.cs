/*
 * User control that exposes a step number, a title and detail text as dependency properties, so
 * markup can set or bind them. Beyond loading its XAML, it has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gibberish.Views;

public partial class UninstallStep : UserControl
{
    /// <summary>
    /// Registered without metadata, so Number defaults to 0 until it is set.
    /// </summary>
    public static readonly DependencyProperty NumberProperty =
        DependencyProperty.Register(nameof(Number), typeof(int), typeof(UninstallStep));

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(string), typeof(UninstallStep));

    public static readonly DependencyProperty DetailProperty =
        DependencyProperty.Register(nameof(Detail), typeof(string), typeof(UninstallStep));

    public int Number
    {
        get => (int)GetValue(NumberProperty);
        set => SetValue(NumberProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Detail
    {
        get => (string)GetValue(DetailProperty);
        set => SetValue(DetailProperty, value);
    }

    public UninstallStep() => InitializeComponent();
}
