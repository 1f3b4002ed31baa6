using System.Windows.Controls;

namespace Ralvolio.Client.Gui.Controls.Views;

/// <summary>
/// View that displays a loading spinner
/// </summary>
public partial class LoadingSpinner : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LoadingSpinner"/> class.
    /// </summary>
    public LoadingSpinner()
    {
        // Builds the canvas of twelve ellipses declared in the XAML.
        InitializeComponent();
    }
}
