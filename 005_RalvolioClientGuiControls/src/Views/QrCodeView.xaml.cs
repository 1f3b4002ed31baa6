using System.Windows.Controls;

namespace Ralvolio.Client.Gui.Controls.Views;

/// <summary>
/// View that displays a QR-Code
/// </summary>
public partial class QrCodeView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="QrCodeView"/> class.
    /// </summary>
    public QrCodeView()
    {
        // Content comes from the XAML, with no added behaviour.
        InitializeComponent();
    }
}
