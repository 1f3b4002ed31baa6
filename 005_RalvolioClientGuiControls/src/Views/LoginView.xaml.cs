using System.Windows;
using System.Windows.Controls;

namespace Ralvolio.Client.Gui.Controls.Views;

/// <summary>
/// View that displays all login-relevant things
/// </summary>
public partial class LoginView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LoginView"/> class.
    /// </summary>
    public LoginView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Handles the <see cref="PasswordBox"/> when loading the <see cref="LoginView"/>
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event arguments</param>
    private void PasswordBox_OnLoaded(object sender, RoutedEventArgs e)
    {
        // Password cannot be bound directly, so the view model's value is copied in once when the
        // box loads. Any other DataContext type leaves the box untouched.
        if (DataContext is ViewModel.LoginViewModel viewModel)
        {
            var passwordBox = sender as PasswordBox;
            passwordBox!.Password = viewModel.Password;
        }
    }
}
