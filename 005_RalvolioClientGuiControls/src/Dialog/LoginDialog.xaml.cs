/*
 * Builds a login window whose content is a LoginView bound to a LoginViewModel made from the
 * constructor arguments. When a parent window is given, the dialog is owned by it and opens
 * centered over it. The title is a localized template with the server product name filled in, and
 * the loaded handler hands off to the view model's load command.
 */
using Ralvolio.Client.Gui.Controls.Translations;
using Ralvolio.Client.Gui.Controls.ViewModel;
using Ralvolio.Client.Gui.Controls.Views;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Ralvolio.Client.Gui.Controls.Dialog
{
    /// <summary>
    /// Interaktionslogik für LoginDialog.xaml
    /// </summary>
    public partial class LoginDialog : Window
    {
        private readonly LoginViewModel m_LoginViewModel;
        private readonly LoginView m_LoginView;

        public LoginDialog(string userName, string environmentPath, string displayName, Uri? url, bool hasDatabaseMismatch,
            bool hasProgramVersionMismatch, string serverProductName, string liveProductName, string clientType,
            Window? parentWindow = null)
        {
            this.InitializeComponent();

            // The dialog passes itself as the last argument, so the view model gets a reference to
            // this window.
            this.m_LoginViewModel = new LoginViewModel(userName, environmentPath, displayName, url, hasDatabaseMismatch,
                hasProgramVersionMismatch, serverProductName, liveProductName, clientType, this);
            this.m_LoginView = new LoginView() { DataContext = this.m_LoginViewModel };

            if (parentWindow != null)
            {
                this.Owner = parentWindow;
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // Fills the server name into the title template, e.g. "Login into
            // [RALVOLIO_SERVER_NAME]" with "X" gives "Login into X".
            this.Title = Strings.LoginDialogTitel.Replace("[RALVOLIO_SERVER_NAME]", serverProductName);

            // Runs after InitializeComponent, so the view replaces any content the XAML set.
            this.Content = this.m_LoginView;
        }

        private void OnLoadedCommand(object sender, RoutedEventArgs e)
        {
            this.m_LoginViewModel.OnLoadedCommand.Execute(null);
        }
    }
}
