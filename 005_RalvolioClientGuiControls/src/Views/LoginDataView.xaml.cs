using System.Windows.Controls;

namespace Ralvolio.Client.Gui.Controls.Views;

/// <summary>
/// View that displays desired properties of the <see cref="LoginDetailsResult"/>
/// </summary>
public partial class LoginDataView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LoginDataView"/> class.
    /// </summary>
    public LoginDataView()
    {
        // Content comes from the XAML, and this class adds no behaviour of its own.
        InitializeComponent();
    }
}
