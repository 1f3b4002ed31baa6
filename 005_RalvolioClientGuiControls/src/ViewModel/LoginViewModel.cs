/*
 * Drives the login window. It starts on a loading spinner, asks the server about the current
 * session, and then shows one of four views. It binds commands for web login, logout, opening the
 * browser, QR codes and deleting stored login data. All session queries go through one HTTP client
 * obtained from the shared provider. Login, logout and deletion each re-query authorization and
 * the saved-cookie state, then call SetLoginIcon and SetViewState so the bound view follows. The
 * first check runs through OnLoadedCommand; when it finds no session, it opens the web login
 * dialog at once and closes the window if login succeeds.
 */
using Ralvolio.Client.Gui.Controls.Translations;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Ralvolio.Client.Gui.Controls.Dialog;
using System.Diagnostics;

namespace Ralvolio.Client.Gui.Controls.ViewModel
{
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// These are the screens the window can show. The first member is the default value of the
        /// backing field, so the field holds it before the constructor assigns anything.
        /// </summary>
        private enum LoginViewState
        {
            LoginPossible,
            LoggedIn,
            ServerNotAvailable,
            LoadScreen
        }

        /// <summary>
        /// The four Show* properties are computed from this state and hold no value of their own,
        /// so each of them must be notified here or its bindings would go stale.
        /// </summary>
        private LoginViewState ViewState
        {
            get
            {
                return viewState;
            }
            set
            {
                if (viewState == value)
                    return;

                viewState = value;
                OnPropertyChanged(nameof(ShowLoginDataView));
                OnPropertyChanged(nameof(ShowLoginSuccessfulView));
                OnPropertyChanged(nameof(ShowServerNotAvailableView));
                OnPropertyChanged(nameof(ShowLoadingSpinnerView));
                OnPropertyChanged(nameof(ViewState));
            }
        }

        /// <summary>
        /// This is the window that OnClose closes, and it is passed as the owner to both QR
        /// dialogs.
        /// </summary>
        private Window ParentWindow { get; }

        #region Member variables
        private LoginViewState viewState;

        private string iconUri;
        private string serverUrl;
        private string userNameFull;
        private string userName;
        private string password;
        private string companyPassword;
        private bool stayLoggedIn = true;
        private bool isLoggedIn;
        private bool isCompanyPasswordNeeded;
        /// <summary>
        /// Read from the saved-cookie store when the object is created, before the constructor body
        /// runs, so the delete command's can-execute is correct from the start.
        /// </summary>
        private bool hasStoredLoginInformation = HttpClientProvider.Instance.DoSavedCookiesExist();
        private bool isPasswordBoxFocused;
        private bool isCloseButtonFocused;
        private bool showRalvolioServerNotAvailable;
        private bool showLiveButtons;
        /// <summary>
        /// Set once in the constructor. The product name, environment path and client type are only
        /// forwarded to the web login dialog.
        /// </summary>
        private readonly HttpClient m_HttpClient;
        private readonly string m_ServerProductName;
        private readonly string m_EnvironmentPath;
        private readonly string m_ClientType;
        #endregion

        #region Public bindable properties

        /// <summary>
        /// Exactly one of these four flags is true at a time, because each one compares the same
        /// single state value.
        /// </summary>
        public bool ShowLoginDataView => ViewState == LoginViewState.LoginPossible;
        public bool ShowLoginSuccessfulView => ViewState == LoginViewState.LoggedIn;
        public bool ShowServerNotAvailableView => ViewState == LoginViewState.ServerNotAvailable;
        public bool ShowLoadingSpinnerView => ViewState == LoginViewState.LoadScreen;

        public string LoginIcon
        {
            get { return iconUri; }
            private set
            {
                if (string.Equals(iconUri, value, StringComparison.Ordinal))
                    return;

                iconUri = value;
                OnPropertyChanged(nameof(LoginIcon));
            }
        }

        public string ServerUrl
        {
            get { return serverUrl; }
            private set
            {
                if (string.Equals(serverUrl, value, StringComparison.Ordinal))
                    return;

                serverUrl = value;
                OnPropertyChanged(nameof(ServerUrl));
            }
        }

        public string UserNameFull
        {
            get { return userNameFull; }
            private set
            {
                if (string.Equals(userNameFull, value, StringComparison.Ordinal))
                    return;

                userNameFull = value;
                OnPropertyChanged(nameof(UserNameFull));
            }
        }

        public string UserName
        {
            get { return userName; }
            private set
            {
                if (string.Equals(userName, value, StringComparison.Ordinal))
                    return;

                userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                if (string.Equals(password, value, StringComparison.Ordinal))
                    return;

                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public string CompanyPassword
        {
            get { return companyPassword; }
            set
            {
                if (string.Equals(companyPassword, value, StringComparison.Ordinal))
                    return;

                companyPassword = value;
                OnPropertyChanged(nameof(CompanyPassword));
            }
        }

        public bool StayLoggedIn
        {
            get { return stayLoggedIn; }
            set
            {
                if (stayLoggedIn == value)
                    return;

                stayLoggedIn = value;
                OnPropertyChanged(nameof(StayLoggedIn));
            }
        }

        public bool IsLoggedIn
        {
            get { return isLoggedIn; }
            private set
            {
                if (isLoggedIn == value)
                    return;

                isLoggedIn = value;
                OnPropertyChanged(nameof(IsLoggedIn));
            }
        }

        public bool IsCompanyPasswordNeeded
        {
            get { return isCompanyPasswordNeeded; }
            private set
            {
                if (isCompanyPasswordNeeded == value)
                    return;

                isCompanyPasswordNeeded = value;
                OnPropertyChanged(nameof(IsCompanyPasswordNeeded));
            }
        }

        public bool HasStoredLoginInformation
        {
            get { return hasStoredLoginInformation; }
            private set
            {
                if (hasStoredLoginInformation == value)
                    return;

                hasStoredLoginInformation = value;
                // HasNoStoredLoginInformation is derived from this flag, so it is notified
                // together with it.
                OnPropertyChanged(nameof(HasNoStoredLoginInformation));
                OnPropertyChanged(nameof(HasStoredLoginInformation));
            }
        }

        public bool HasNoStoredLoginInformation => !HasStoredLoginInformation;

        public bool IsPasswordBoxFocused
        {
            get { return isPasswordBoxFocused; }
            set
            {
                if (isPasswordBoxFocused == value)
                    return;

                isPasswordBoxFocused = value;
                OnPropertyChanged(nameof(IsPasswordBoxFocused));
            }
        }

        public bool IsCloseButtonFocused
        {
            get { return isCloseButtonFocused; }
            set
            {
                if (isCloseButtonFocused == value)
                    return;

                isCloseButtonFocused = value;
                OnPropertyChanged(nameof(IsCloseButtonFocused));
            }
        }

        public RelayCommand CloseCommand { get; }
        public RelayCommand LogInCommand { get; }
        public RelayCommand LogOutCommand { get; }
        public RelayCommand OpenWebBrowserCommand { get; }
        public RelayCommand OpenWebBrowserWithUseOnceTokenCommand { get; }
        public RelayCommand ShowQrCodeCommand { get; }
        public RelayCommand DeleteStoredLoginInformationCommand { get; }
        public RelayCommand ShowQrCodeForRalvolioAppCommand { get; }
        public RelayCommand OnLoadedCommand { get; }

        public string YouAreLoggedInAndCanOpenBrowserText { get; }
        public string YouCanCreateQrCodeAndLogInOnOtherDevice { get; }
        public string DeleteAllSavedLoginCredentialsText { get; }
        public string NoSavedLoginCredentialsText { get; }
        public string RalvolioServerNotAvailableText { get; }
        /// <summary>
        /// Both warnings are fixed at construction, and either one forces the warning view in
        /// SetViewState.
        /// </summary>
        public bool ShowDatabaseMismatchWarning { get; }
        public bool ShowVersionMismatchWarning { get; }

        public bool ShowRalvolioServerNotAvailable
        {
            get { return showRalvolioServerNotAvailable; }
            private set
            {
                if (showRalvolioServerNotAvailable == value)
                    return;

                showRalvolioServerNotAvailable = value;
                OnPropertyChanged(nameof(ShowRalvolioServerNotAvailable));
            }
        }

        public bool ShowLiveButtons
        {
            get { return showLiveButtons; }
            private set
            {
                if (showLiveButtons == value)
                    return;

                showLiveButtons = value;
                OnPropertyChanged(nameof(ShowLiveButtons));
            }
        }

        #endregion

        #region Translations

        /// <summary>
        /// The label texts get a trailing colon appended here, not in the resource text.
        /// </summary>
        public string UserNameLabel { get; } = $"{Strings.UserNameLabel}:";
        public string PasswordLabel { get; } = $"{Strings.PasswordLabel}:";
        public string CompanyPasswordLabel { get; } = $"{Strings.CompanyPasswordLabel}:";
        public string StayLoggedInLabel { get; } = Strings.StayLoggedInLabel;
        public string ShowQrCodeButtonLabel { get; } = Strings.ShowQrCodeButtonLabel;
        public string LogInButtonLabel { get; } = Strings.LogInButtonLabel;
        public string LogOutButtonLabel { get;} = Strings.LogOutButtonLabel;
        public string CloseButtonLabel { get; } = Strings.CloseButtonLabel;
        /// <summary>
        /// This label reuses the same resource string as ShowQrCodeButtonLabel.
        /// </summary>
        public string QrCodeButtonLabel { get; } = Strings.ShowQrCodeButtonLabel;
        public string QrCodeForRalvolioAppButtonLabel { get; } = Strings.QrCodeForRalvolioAppButtonLabel;
        public string OpenBrowserButtonLabel { get; } = Strings.OpenBrowserButtonLabel;
        public string DeleteLoginCredentialsButtonLabel { get; } = Strings.DeleteLoginCredentialsButtonLabel;
        public string LogOutAndDeleteAllLoginCredentialsText { get; } = Strings.LogOutAndDeleteAllLoginCredentialsText;
        public string DatabaseMismatchWarningText { get; } = Strings.DatabaseMismatchWarningText;
        public string VersionMismatchWarningText { get; } = Strings.VersionMismatchWarningText;

        #endregion

        #region Constructor

        public LoginViewModel(
            string userName,
            string environmentPath,
            string displayName,
            Uri url,
            bool hasDatabaseMismatch,
            bool hasProgramVersionMismatch,
            string serverProductName,
            string liveProductName,
            string clientType,
            Window parentWindow
            )
        {
            // The handlers are async void lambdas, so each command returns at the handler's first
            // await. The can-execute predicates read the current login flags and ServerUrl.
            CloseCommand = new RelayCommand(param => OnClose());
            LogInCommand = new RelayCommand(param => OnLogInAsync(), param => CanLogIn());
            LogOutCommand = new RelayCommand(param => OnLogOutAsync(), param => CanLogOut());
            OpenWebBrowserCommand = new RelayCommand(param => OnOpenWebBrowser(), param => CanOpenWebBrowser());
            OpenWebBrowserWithUseOnceTokenCommand = new RelayCommand(param => OnOpenWebBrowserWithUseOnceTokenAsync(),
                param => CanOpenWebBrowserWithUseOnceToken());
            ShowQrCodeCommand = new RelayCommand(param => OnShowQrCodeAsync(),
                param => CanShowQrCode());
            // This command is enabled only while HasStoredLoginInformation is true.
            DeleteStoredLoginInformationCommand = new RelayCommand(param => OnDeleteStoredLoginInformationAsync(), param => HasStoredLoginInformation);
            ShowQrCodeForRalvolioAppCommand = new RelayCommand(param => OnShowQrCodeForRalvolioApp(), param => CanShowQrCodeForRalvolioApp());
            // Always executable; the view invokes it to start the first session check.
            OnLoadedCommand = new RelayCommand(param => OnLoadedEventAsync(), param => true);

            // The client is obtained from the shared provider for this user name, environment path
            // and server URL.
            this.m_HttpClient = HttpClientProvider.Instance.GetHttpClient(userName, environmentPath, url);
            this.m_ServerProductName = serverProductName;
            this.m_EnvironmentPath = environmentPath;
            this.m_ClientType = clientType;
            this.UserNameFull = displayName;
            this.UserName = userName;
            // Stored with any localhost replaced by a local IPv4 address, so the browser, both QR
            // codes and the can-execute checks all use the resolved form.
            this.ServerUrl = ResolveLocalhostToIpAddress(url);
            this.ShowDatabaseMismatchWarning = hasDatabaseMismatch;
            this.ShowVersionMismatchWarning = hasProgramVersionMismatch;
            // The placeholders in the translated texts are filled in once here; for example, user
            // name "user1" turns every "[USER_NAME]" into "user1".
            this.DeleteAllSavedLoginCredentialsText = Strings.DeleteAllSavedLoginCredentialsText
                .Replace("[USER_NAME]", userName);
            this.NoSavedLoginCredentialsText = Strings.NoSavedLoginCredentialsText
                .Replace("[USER_NAME]", userName);
            this.RalvolioServerNotAvailableText = Strings.RalvolioServerNotAvailableText
                .Replace("[RALVOLIO_SERVER_NAME]", serverProductName);
            this.YouAreLoggedInAndCanOpenBrowserText = Strings.YouAreLoggedInAndCanOpenBrowserText
                .Replace("[RALVOLIO_LIVE_NAME]", liveProductName);
            this.YouCanCreateQrCodeAndLogInOnOtherDevice = Strings.YouCanCreateQrCodeAndLogInOnOtherDevice
                .Replace("[RALVOLIO_LIVE_NAME]", liveProductName);
            // The field starts as LoginPossible, so this assignment really changes the state and
            // raises notifications. The spinner then stays until OnLoadedEventAsync calls
            // SetViewState.
            this.ViewState = LoginViewState.LoadScreen;
            this.ParentWindow = parentWindow;

            // IsLoggedIn is still false at this point, so the logged-out icon is shown until the
            // first check finishes.
            SetLoginIcon();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// If either status call throws, the server-not-available flag is set, and any flag not yet
        /// assigned keeps its value; SetViewState then picks the warning view. The web login starts
        /// automatically only when the login form would be shown, and it uses the stored SSO
        /// identifier.
        /// </summary>
        private async void OnLoadedEventAsync()
        {
            try
            {
                IsLoggedIn = await m_HttpClient.IsAuthorizedAsync();
                IsCompanyPasswordNeeded = await m_HttpClient.IsCompanyLoginRequiredAsync();
            }
            catch (System.Exception)
            {
                ShowRalvolioServerNotAvailable = true;
            }

            SetLoginIcon();
            SetViewState();

            if (ShowLoginDataView)
            {
                // Awaits the modal login dialog. OnLogInTaskAsync refreshes IsLoggedIn, which the
                // next line checks to decide whether to close the window.
                await OnLogInTaskAsync(HttpClientProvider.Instance.ReadSsoIdpIdentifier());

                if (IsLoggedIn)
                    OnClose();
            }
        }

        /// <summary>
        /// When the server is installed at the RALVOLIO system of the client, Windows automatically resolved the localhost to
        /// the IpAddress of the RALVOLIO system. This address could be displayed in the browser when the "Open browser" button
        /// is pressed.
        /// When using a hosted RALVOLIO system (e.g. within a virtual machine), this may lead to problems, as Windows is resolving
        /// the localhost to the hosts address instead of the RALVOLIO systems external one.
        /// Therefore here the server URL is resolved from the ip settings of the RALVOLIO system, when the url is set to localhost.
        /// </summary>
        private string ResolveLocalhostToIpAddress(Uri address)
        {
            const string searchValue = "localhost";
            var index = address.AbsoluteUri.IndexOf(searchValue, StringComparison.OrdinalIgnoreCase);

            if (index < 0)
                return address.AbsoluteUri;

            // Adapters are tried in the order the system returns them. The first IPv4 unicast
            // address of the first adapter that is up is used, and IPv6 addresses are skipped.
            foreach (NetworkInterface networkAdapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkAdapter.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (var ipInformation in networkAdapter.GetIPProperties().UnicastAddresses)
                    {
                        if (ipInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                            return $"{address.AbsoluteUri.Substring(0, index)}{ipInformation.Address}{address.AbsoluteUri.Substring(index + searchValue.Length)}";
                    }
                }
            }

            // If no adapter that is up has an IPv4 address, the URL is returned unchanged and
            // still names localhost.
            return address.AbsoluteUri;
        }

        private void SetLoginIcon()
        {
            // The first icon is used while logged in and the second otherwise; both are component
            // resources of this assembly.
            LoginIcon = IsLoggedIn ? "/Ralvolio.Client.Gui.Controls;component/Icons/stdi_492.ico" : "/Ralvolio.Client.Gui.Controls;component/Icons/stdi_494.ico";
        }

        private void SetViewState()
        {
            // Precedence: an unreachable server or either mismatch warning beats a logged-in
            // session, and a logged-in session beats the login form. Focus goes to the close
            // button in the first two cases and to the password box in the last.
            if (ShowRalvolioServerNotAvailable || ShowDatabaseMismatchWarning || ShowVersionMismatchWarning)
            {
                ViewState = LoginViewState.ServerNotAvailable;
                ShowLiveButtons = false;
                IsCloseButtonFocused = true;
            }
            else if (IsLoggedIn)
            {
                ViewState = LoginViewState.LoggedIn;
                // Live buttons appear only for a logged-in user whose client reports UserCanLive.
                ShowLiveButtons = m_HttpClient.UserCanLive;
                IsCloseButtonFocused = true;
            }
            else
            {                
                ViewState = LoginViewState.LoginPossible;
                ShowLiveButtons = false;
                IsPasswordBoxFocused = true;
            }
        }

        /// <summary>
        /// A one-time token is appended only for a logged-in session. The trailing slash is trimmed
        /// first, so a URL ending in "/" with token T ends in "/#/token/T/" and never "//#". If
        /// acquiring the token throws, the plain URL is returned.
        /// </summary>
        private async Task<string> AddUseOnceTokenToUrlAsync(string url)
        {
            if (IsLoggedIn)
            {
                try
                {
                    var token = await m_HttpClient.AcquireUseOnceTokenAsync();
                    url = url.TrimEnd('/') + "/#/token/" + token + "/";
                }
                catch (System.Exception) { }
            }

            return url;
        }

        /// <summary>
        /// Gives the same token-bearing URL the browser command uses, so each call requests a fresh
        /// token.
        /// </summary>
        private async Task<string> GetQrCodeMessageAsync()
        {
            return await AddUseOnceTokenToUrlAsync(ServerUrl);
        }

        private string GetQrCodeMessageForRalvolioApp()
        {
            // Contains only the resolved server URL after a fixed prefix, so it needs neither a
            // login nor a token.
            return "RALVOLIO:SERVER_SETUP=" + ServerUrl;
        }

        private void OnClose()
        {
            ParentWindow.Close();
        }

        private async void OnLogInAsync()
        {
            // A manual login passes no stored SSO identifier.
            await OnLogInTaskAsync(null);
        }

        /// <summary>
        /// The dialog is modal, so the status checks below run only after it closes. The same
        /// dialog type is opened by OnLogOutAsync with the flag set to true. Any exception from the
        /// dialog or the status calls is shown in a warning box, and the view then stays as it was.
        /// </summary>
        private async Task OnLogInTaskAsync(string storedSsoIdpIdentifier)
        {
            try
            {
                var dialog = new WebLoginDialog(m_HttpClient, m_ServerProductName, m_EnvironmentPath, m_ClientType, false, storedSsoIdpIdentifier);
                dialog.ShowDialog();

                IsLoggedIn = await m_HttpClient.IsAuthorizedAsync();
                // Login may have created saved cookies, so the stored-login flag is read again.
                HasStoredLoginInformation = HttpClientProvider.Instance.DoSavedCookiesExist();

                SetLoginIcon();
                SetViewState();
            }
            catch (System.Exception exception)
            {
                MessageBox.Show(exception.Message, Strings.AnErrorOccured, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private bool CanLogIn()
        {
            // Only a database mismatch disables login; a program version mismatch still allows it.
            return !ShowDatabaseMismatchWarning;
        }

        private async void OnLogOutAsync()
        {
            // Without an SSO identity provider, the client logs out directly. With one, the web
            // dialog is shown with the flag true and that provider's identifier.
            if (this.m_HttpClient.SsoIdentityProviderIdentifier == null)
            {
                await this.m_HttpClient.LogoutAsync();
            }
            else
            {
                var dialog = new WebLoginDialog(m_HttpClient, m_ServerProductName, m_EnvironmentPath, m_ClientType, true, m_HttpClient.SsoIdentityProviderIdentifier);
                dialog.ShowDialog();
            }

            // The saved cookies are removed whichever logout path ran, and periodic saving is
            // stopped before they are deleted.
            HttpClientProvider.Instance.StopPeriodicallySavingCookies();
            HttpClientProvider.Instance.DeleteSavedCookies();

            try
            {
                // If the server cannot be reached after logout, the session is treated as logged
                // out, with no company password required.
                IsLoggedIn = await m_HttpClient.IsAuthorizedAsync();
                IsCompanyPasswordNeeded = await m_HttpClient.IsCompanyLoginRequiredAsync();
            }
            catch (System.Exception)
            {
                IsLoggedIn = false;
                IsCompanyPasswordNeeded = false;
            }

            // Read again after deletion, so the delete command and HasNoStoredLoginInformation
            // update.
            HasStoredLoginInformation = HttpClientProvider.Instance.DoSavedCookiesExist();
            
            SetLoginIcon();
            SetViewState();
        }

        private bool CanLogOut()
        {
            return IsLoggedIn;
        }

        private async void OnShowQrCodeAsync()
        {
            // The token-bearing URL is fetched once, before the dialog opens. The lambda returns
            // that same captured string on every call, and the code stays valid for five minutes.
            var qrCodeMessage = await GetQrCodeMessageAsync();
            var qrDialog = new QrDialog(
                () => qrCodeMessage,
                TimeSpan.FromMinutes(5),
                Strings.ShowQrCodeButtonLabel,
                ParentWindow
                );
            qrDialog.ShowDialog();
        }

        private bool CanShowQrCode()
        {
            return IsLoggedIn;
        }

        private void StartProcessWithUrl(string url)
        {
            try
            {
                // UseShellExecute makes the operating system open the URL with its default handler
                // instead of starting it as a program path.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (System.Exception exception)
            {
                MessageBox.Show(exception.Message, Strings.AnErrorOccured, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void OnOpenWebBrowser()
        {
            // Opens the plain URL, without a token.
            StartProcessWithUrl(ServerUrl);
        }

        private bool CanOpenWebBrowser()
        {
            return !string.IsNullOrWhiteSpace(ServerUrl);
        }

        private async void OnOpenWebBrowserWithUseOnceTokenAsync()
        {
            var url = await AddUseOnceTokenToUrlAsync(ServerUrl);
            StartProcessWithUrl(url);
        }

        private bool CanOpenWebBrowserWithUseOnceToken()
        {
            // Requires a login because a token is added only for a logged-in session.
            return !string.IsNullOrWhiteSpace(ServerUrl) && IsLoggedIn;
        }

        private async void OnDeleteStoredLoginInformationAsync()
        {
            // Switches to the spinner first, because the logout and status calls below are
            // awaited.
            ViewState = LoginViewState.LoadScreen;
            // Unlike OnLogOutAsync, this always logs out directly and never opens the SSO dialog.
            await m_HttpClient.LogoutAsync();

            HttpClientProvider.Instance.StopPeriodicallySavingCookies();
            HttpClientProvider.Instance.DeleteSavedCookies();

            try
            {
                IsLoggedIn = await m_HttpClient.IsAuthorizedAsync();
                IsCompanyPasswordNeeded = await m_HttpClient.IsCompanyLoginRequiredAsync();
            }
            catch (System.Exception)
            {
                IsLoggedIn = false;
                IsCompanyPasswordNeeded = false;
            }

            HasStoredLoginInformation = HttpClientProvider.Instance.DoSavedCookiesExist();
            
            SetLoginIcon();
            SetViewState();

            // The confirmation appears only after the icon and view state have been reset.
            MessageBox.Show(Strings.StoredLoginCredentialsDeleted,
                Strings.Information, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void OnShowQrCodeForRalvolioApp()
        {
            // The lambda reads ServerUrl each time it is called. TimeSpan.Zero means
            // QrCodeViewModel starts no countdown, so this code stays visible until the dialog
            // closes.
            var qrDialog = new QrDialog(
                () => GetQrCodeMessageForRalvolioApp(),
                TimeSpan.Zero,
                Strings.QrCodeForRalvolioAppButtonLabel,
                ParentWindow
                );
            qrDialog.ShowDialog();
        }

        private bool CanShowQrCodeForRalvolioApp()
        {
            return !string.IsNullOrWhiteSpace(ServerUrl);
        }

        #endregion
    }
}
