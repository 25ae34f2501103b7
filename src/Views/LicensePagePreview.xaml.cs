/*
 * Code-behind for a preview page that only loads its XAML content and has no logic of its own.
 */
using System.Windows.Controls;

namespace Gibberish.Views;

public partial class LicensePagePreview : UserControl
{
    public LicensePagePreview()
    {
        InitializeComponent();
    }
}
