/*
 * Sidebar entry with an icon and a label that raises Click when the left mouse button is released
 * over it and paints itself as selected or unselected. Label and Icon are dependency properties so
 * they can be bound. IsActive is a plain property whose setter restyles the item immediately.
 * Hover highlighting applies only to inactive items, so it never overwrites the active fill.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Gibberish.Views;

public partial class SidebarNavItem : UserControl
{
    public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register(nameof(Label), typeof(string), typeof(SidebarNavItem));

    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register(nameof(Icon), typeof(string), typeof(SidebarNavItem));

    private bool _isActive;

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public string Icon
    {
        get => (string)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    /// <summary>
    /// This is not a dependency property, so it cannot be bound. Callers set it directly, and each
    /// set reapplies the style even when the value is unchanged.
    /// </summary>
    public bool IsActive
    {
        get => _isActive;
        set
        {
            _isActive = value;
            UpdateStyle();
        }
    }

    public event RoutedEventHandler? Click;

    public SidebarNavItem() => InitializeComponent();

    private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        => Click?.Invoke(this, new RoutedEventArgs());

    private void ItemBorder_MouseEnter(object sender, MouseEventArgs e)
    {
        if (!_isActive)
            ItemBorder.Background = (Brush)Application.Current.Resources["SubtleHoverBrush"];
    }

    private void ItemBorder_MouseLeave(object sender, MouseEventArgs e)
    {
        // Leaving restores the same transparent fill that UpdateStyle uses for inactive items.
        if (!_isActive)
            ItemBorder.Background = Brushes.Transparent;
    }

    private void UpdateStyle()
    {
        if (_isActive)
        {
            var brandBrush = (Brush)Application.Current.Resources["BrandBlueBrush"];
            ItemBorder.Background = brandBrush;
            IconText.Foreground = Brushes.White;
            LabelText.FontWeight = FontWeights.SemiBold;
            LabelText.Foreground = Brushes.White;
        }
        else
        {
            ItemBorder.Background = Brushes.Transparent;
            // Resource references let the inactive colors follow changes to the CaptionBrush and
            // BodyBrush resources. The active state uses fixed white instead.
            IconText.SetResourceReference(TextBlock.ForegroundProperty, "CaptionBrush");
            LabelText.FontWeight = FontWeights.Regular;
            LabelText.SetResourceReference(TextBlock.ForegroundProperty, "BodyBrush");
        }
    }
}
