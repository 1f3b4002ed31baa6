/*
 * Hosts a WebView2 browser on 3D Warehouse and ends the window as soon as one intercepted model
 * download finishes. The process exit code reports the outcome: 0 when the download completes, 1
 * when it is interrupted or cannot be redirected, and 2 when the window is closed any other way.
 * Matching downloads are written to a single file in the temp folder. Window size and position are
 * restored from user settings on startup, clamped to the visible screens, and saved again on
 * closing.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SkpGallery
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // InitializeAsync is async void, so it returns at its first await and the constructor
            // continues while the browser environment is still being created.
            InitializeAsync();
            // This default stays in place unless a download handler overwrites it with 0 or 1
            // before closing the window.
            Environment.ExitCode = 2;
        }

        private async void InitializeAsync()
        {
            // WebView2 keeps its profile data here, so browser state persists between runs of the
            // app.
            string userDataFolder = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData), "SkpGallery");

            var options = new CoreWebView2EnvironmentOptions(
                "--disable-features=msSmartScreenProtection");
            // This browser argument applies only to this environment, not to other WebView2 or
            // Edge instances.
            CoreWebView2Environment env = await CoreWebView2Environment
                .CreateAsync(null, userDataFolder, options);
            // This must finish before CoreWebView2 is touched, because that property is null until
            // initialization completes.
            await WebView.EnsureCoreWebView2Async(env);

            WebView.Source = new Uri("https://3dwarehouse.sketchup.com/");
            WebView.CoreWebView2.DownloadStarting += WebViewDownloadStarting;
        }

        // Handle download operations that we intercept
        private void WebViewDownloadStarting(object sender, CoreWebView2DownloadStartingEventArgs e)
        {
            // Only URLs containing both "/warehouse/" and "/content/" are intercepted; any other
            // download continues as a normal browser download.
            string operationUri = e.DownloadOperation.Uri;

            // Look for 3DW SKP downloads
            if (!operationUri.Contains("/warehouse/") || !operationUri.Contains("/content/"))
                return;

            // Marking the event handled stops WebView2 from showing its own download UI for this
            // file.
            e.Handled = true;

            try
            {
                // Set the result file path to temporary .skp path. The name is fixed, so every run
                // writes to the same temporary file and a later download replaces an earlier one.
                e.ResultFilePath = Path.Combine(Path.GetTempPath(), "model.skp");

                // See if download complete or failed
                e.DownloadOperation.StateChanged += WebViewDownloadOperationStateChanged;

            }
            catch (Exception)
            {
                // Failing to redirect the download counts as a failed download.
                Environment.ExitCode = 1;
                Close();
            }
        }

        /// <summary>
        /// Non-terminal states such as InProgress fall through without effect; only Interrupted or
        /// Completed closes the window.
        /// </summary>
        private void WebViewDownloadOperationStateChanged(object sender, object args)
        {
            var downloadOperation = (CoreWebView2DownloadOperation)sender;
            if (downloadOperation.State == CoreWebView2DownloadState.Interrupted)
            {
                Environment.ExitCode = 1;
                Close();
            }
            else if (downloadOperation.State == CoreWebView2DownloadState.Completed)
            {
                Environment.ExitCode = 0;
                Close();
            }
        }

        #region browser_navigation_controls

        private void BrowseBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WebView?.GoBack();
        }

        private void BrowseForward_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WebView?.GoForward();
        }

        /// <summary>
        /// Navigate throws ArgumentException for a malformed URL, so bad text typed into the
        /// address box leaves the current page unchanged. Before initialization CoreWebView2 is
        /// null and the call does nothing.
        /// </summary>
        private void NavigateWebView(string url)
        {
            try
            {
                WebView?.CoreWebView2?.Navigate(url);
            }
            catch (ArgumentException) { }
        }

        private void BrowseHome_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateWebView("https://3dwarehouse.sketchup.com/");
        }

        private void Url_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && WebView != null)
            {
                NavigateWebView(Url.Text);
            }
        }

        /// <summary>
        /// Returning false disables the bound Back command, for example on the first page of the
        /// history.
        /// </summary>
        private void BrowseBack_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WebView != null && WebView.CanGoBack;
        }

        private void BrowseForward_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WebView != null && WebView.CanGoForward;
        }
        #endregion

        #region windows_events_handling
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // Since user settings are used to remember window size between sessions,
            // they need to guard against detached monitors causing an unreachable window.
            // The simplest resolution is to clamp sizes/bounds to VirtualScreen.

            double top = Properties.Settings.Default.MainWindowTop;
            double left = Properties.Settings.Default.MainWindowLeft;
            double height = Properties.Settings.Default.MainWindowHeight;
            double width = Properties.Settings.Default.MainWindowWidth;

            double minLeft = SystemParameters.VirtualScreenLeft;
            double maxLeft = minLeft + SystemParameters.VirtualScreenWidth;

            double minTop = SystemParameters.VirtualScreenTop;
            double maxBottom = minTop + SystemParameters.VirtualScreenHeight;

            // size constraints
            if (width > SystemParameters.VirtualScreenWidth)
                width = SystemParameters.VirtualScreenWidth;

            if (height > SystemParameters.VirtualScreenHeight)
                height = SystemParameters.VirtualScreenHeight;

            // position constraints
            double onScreenConstraint = width * 0.2;
            if (left + onScreenConstraint < minLeft) left = minLeft;
            if (left + width - onScreenConstraint  > maxLeft) left = maxLeft - width;

            onScreenConstraint = height * 0.2;
            if (top + onScreenConstraint < minTop) top = minTop;
            if (top + height - onScreenConstraint > maxBottom) top = maxBottom - height;

            Top = top;
            Left = left;
            Height = height;
            Width = width;

            // Maximizing after setting the normal bounds keeps those clamped bounds as the size
            // the window returns to when restored.
            if (Properties.Settings.Default.MainWindowMaximized)
                WindowState = WindowState.Maximized;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // While maximized, Top, Left, Width and Height describe the maximized window, so
            // RestoreBounds is saved instead to keep the normal-state size for the next run.
            if (WindowState == WindowState.Maximized)
            {
                Properties.Settings.Default.MainWindowTop = RestoreBounds.Top;
                Properties.Settings.Default.MainWindowLeft = RestoreBounds.Left;
                Properties.Settings.Default.MainWindowHeight = RestoreBounds.Height;
                Properties.Settings.Default.MainWindowWidth = RestoreBounds.Width;
                Properties.Settings.Default.MainWindowMaximized = true;
            }
            else
            {
                Properties.Settings.Default.MainWindowTop = Top;
                Properties.Settings.Default.MainWindowLeft = Left;
                Properties.Settings.Default.MainWindowHeight = Height;
                Properties.Settings.Default.MainWindowWidth = Width;
                Properties.Settings.Default.MainWindowMaximized = false;
            }
            // Without Save the assigned settings are lost when the process exits.
            Properties.Settings.Default.Save();
        }
        #endregion
    }
}
