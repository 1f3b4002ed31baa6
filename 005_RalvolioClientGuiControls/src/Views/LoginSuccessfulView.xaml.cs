using System.Windows.Controls;

namespace Ralvolio.Client.Gui.Controls.Views;

/// <summary>
/// View that displays that authorization was successful
/// </summary>
public partial class LoginSuccessfulView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LoginSuccessfulView"/> class.
    /// </summary>
    public LoginSuccessfulView()
    {
        // Content comes from the XAML, and no behaviour is added here.
        InitializeComponent();
    }
}
