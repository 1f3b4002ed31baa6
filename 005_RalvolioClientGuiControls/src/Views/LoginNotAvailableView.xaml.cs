using System.Windows.Controls;

namespace Ralvolio.Client.Gui.Controls.Views;

/// <summary>
/// View that displays that there is no <see cref="Server"/> available
/// </summary>
public partial class LoginNotAvailableView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LoginNotAvailableView"/> class.
    /// </summary>
    public LoginNotAvailableView()
    {
        // Content comes from the XAML, and this class adds no behaviour of its own.
        InitializeComponent();
    }
}
