/*
 * Shows a QR code in a window whose content is a QrCodeView bound to a QrCodeViewModel. Ownership
 * and centering over a parent work as in the login dialog. The constructor does not load the code,
 * so callers invoke LoadQrCode afterwards.
 */
using Ralvolio.Client.Gui.Controls.ViewModel;
using Ralvolio.Client.Gui.Controls.Views;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ralvolio.Client.Gui.Controls.Dialog
{
    public partial class QrDialog : Window
    {
        private readonly QrCodeViewModel m_QrCodeViewModel;
        private readonly QrCodeView m_QrCodeView;

        public QrDialog(Func<string> getQrCodeMessage, TimeSpan qrCodeValidity, string dialogTitle, Window? parentWindow = null)
        {
            this.InitializeComponent();

            // The message comes through a delegate, so it is read when the view model calls it
            // rather than fixed here.
            this.m_QrCodeViewModel = new QrCodeViewModel(getQrCodeMessage, qrCodeValidity);
            this.m_QrCodeView = new QrCodeView() { DataContext = this.m_QrCodeViewModel };

            if (parentWindow != null)
            {
                this.Owner = parentWindow;
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            this.Title = dialogTitle;

            this.Content = this.m_QrCodeView;
        }

        public void LoadQrCode()
        {
            this.m_QrCodeViewModel.OnLoadQrCode();
        }
    }
}
