/*
 * Code-behind for a page that only loads its XAML content and has no logic of its own.
 */
using System.Windows.Controls;

namespace Gibberish.Views;

public partial class LicensePage : UserControl
{
    public LicensePage()
    {
        InitializeComponent();
    }
}
