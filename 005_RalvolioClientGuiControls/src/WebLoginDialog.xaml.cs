using System;
using System.IO;
using System.Net;
using System.Windows;
using Microsoft.Web.WebView2.Core;
using Ralvolio.Client.Gui.Controls.Translations;

namespace Ralvolio.Client.Gui.Controls;

/// <summary>
/// Dialog for displaying the web-based login
/// </summary>
public partial class WebLoginDialog
{
    private readonly HttpClient m_HttpClient;
    private readonly string m_EnvironmentPath;
    private readonly string m_ClientType;
    private readonly bool m_IsLogout;
    private readonly string? m_StoredSsoIdpIdentifier;

    /// <summary>
    /// Initializes a new instance of the <see cref="WebLoginDialog"/> class.
    /// </summary>
    /// <param name="httpClient">Client chosen for login</param>
    /// <param name="serverProductName">Name of the product supposed to log in</param>
    /// <param name="environmentPath">Path of the WebView runtime</param>
    /// <param name="clientType">Type discriminator for the client</param>
    /// <param name="isLogout">Whether it should startup logout instead of login</param>
    /// <param name="storedSsoIdpIdentifier">Existing IdP identifier to enable re-login</param>
    public WebLoginDialog(HttpClient httpClient, string serverProductName, string environmentPath, string clientType, bool isLogout, string? storedSsoIdpIdentifier)
    {
        InitializeComponent();

        m_HttpClient = httpClient;
        m_EnvironmentPath = environmentPath;
        m_ClientType = clientType;
        m_IsLogout = isLogout;
        m_StoredSsoIdpIdentifier = storedSsoIdpIdentifier;

        Title = Strings.LoginDialogTitel.Replace("[RALVOLIO_SERVER_NAME]", serverProductName);
    }

    /// <summary>
    /// Starts a new <see cref="CoreWebView2Environment"/> and uses it for the <see cref="m_WebView"/>, adds a <see cref="CoreWebView2Cookie"/> and sets the source of the <see cref="m_WebView"/>
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event arguments</param>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public async void OnLoadedCommand(object sender, RoutedEventArgs e)
    {
        // A separate "Ralvolio.Login" profile folder under the environment path holds this
        // browser's cookies and cache, so they persist between dialog instances.
        var userDataFolderPath = Path.Combine(m_EnvironmentPath, "Ralvolio.Login");

        // prevent Microsoft SmartScreen, because second, third, ... session will open over our cookie
        var options = new CoreWebView2EnvironmentOptions("--disable-features=msSmartScreenProtection");

        try
        {
            // A null browser folder uses the installed WebView2 runtime. The environment must exist
            // before the control is initialised with it.
            var environment = await CoreWebView2Environment.CreateAsync(null, userDataFolderPath, options);

            // If creating the environment or initialisation fails, no cookies or source are set and
            // the window stays empty.
            await m_WebView.EnsureCoreWebView2Async(environment);
        }
        catch (System.Exception) // nothing to do if catching anything here, just need to prevent the crash
        {
            return;
        }

        // Cookies are added before Source is assigned, so the first request already carries them.
        // Each value is written twice. The cross-origin copy needs SameSite=None, which browsers
        // accept only together with Secure.
        var clientTypeCookie = m_WebView.CoreWebView2.CookieManager.CreateCookie("clientType", m_ClientType, m_HttpClient.BaseAddress!.Host, "/");
        m_WebView.CoreWebView2.CookieManager.AddOrUpdateCookie(clientTypeCookie);

        var clientTypeCrossOriginCookie = m_WebView.CoreWebView2.CookieManager.CreateCookie("clientTypeCrossOrigin", m_ClientType, m_HttpClient.BaseAddress!.Host, "/");
        clientTypeCrossOriginCookie.SameSite = CoreWebView2CookieSameSiteKind.None;
        clientTypeCrossOriginCookie.IsSecure = true;
        m_WebView.CoreWebView2.CookieManager.AddOrUpdateCookie(clientTypeCrossOriginCookie);

        // loginContext is reset to empty in both variants, which overwrites any value left in the
        // persisted profile.
        var loginContextCookie = m_WebView.CoreWebView2.CookieManager.CreateCookie("loginContext", string.Empty, m_HttpClient.BaseAddress.Host, "/");
        m_WebView.CoreWebView2.CookieManager.AddOrUpdateCookie(loginContextCookie);

        var loginContextCrossOriginCookie = m_WebView.CoreWebView2.CookieManager.CreateCookie("loginContextCrossOrigin", string.Empty, m_HttpClient.BaseAddress.Host, "/");
        loginContextCrossOriginCookie.SameSite = CoreWebView2CookieSameSiteKind.None;
        loginContextCrossOriginCookie.IsSecure = true;
        m_WebView.CoreWebView2.CookieManager.AddOrUpdateCookie(loginContextCrossOriginCookie);

        if (!string.IsNullOrEmpty(m_StoredSsoIdpIdentifier))
        {
            // Example: with stored identifier "idp1", login opens "/rest/auth/start-saml/idp1" and
            // logout opens "/rest/auth/start-saml-logout/idp1", combined with the base address.
            var uri = new Uri((m_IsLogout ? "/rest/auth/start-saml-logout/" : "/rest/auth/start-saml/") + m_StoredSsoIdpIdentifier, UriKind.Relative);
            var absoluteUri = m_HttpClient.CombineBaseAddress(uri);
            m_WebView.Source = absoluteUri;
        }
        else
        {
            // Without a stored identifier, the flow starts at the server root.
            m_WebView.Source = m_HttpClient.BaseAddress;
        }

        // The handler runs on every later source change until it closes the window.
        m_WebView.CoreWebView2.SourceChanged += OnWebViewSourceChanged;
    }

    /// <summary>
    /// Closes this dialog when logging out is done
    /// Attempts to save the <see cref="Cookie"/> after successful authentication
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event arguments</param>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private async void OnWebViewSourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
    {
        // In logout mode, the first source change ends the client session and closes the window,
        // whatever page loaded.
        if (m_IsLogout)
        {
            await m_HttpClient.LogoutAsync();

            Close();
        }
        else
        {
            var hasUserToken = false;

            // Only cookies that would be sent to the base address are examined.
            var cookiesList = await m_WebView.CoreWebView2.CookieManager.GetCookiesAsync(m_HttpClient.BaseAddress!.AbsoluteUri);
            try
            {
                // The user and device tokens are forwarded only when a JSESSIONID exists.
                // Otherwise nothing is passed and the dialog waits for the next navigation.
                var jSessionIdCookie = cookiesList.Find(cookie => cookie.Name.Equals("JSESSIONID"));
                if (jSessionIdCookie != null)
                {
                    await m_HttpClient.SetUserAuthenticationCookieAsync(jSessionIdCookie.ToSystemNetCookie());

                    var userTokenCookie = cookiesList.Find(cookie => cookie.Name.Equals("userToken"));
                    if (userTokenCookie != null)
                    {
                        // A user token being present is what later enables periodic cookie saving.
                        hasUserToken = true;
                        await m_HttpClient.SetUserAuthenticationCookieAsync(userTokenCookie.ToSystemNetCookie());
                    }

                    var deviceTokenCookie = cookiesList.Find(cookie => cookie.Name.Equals("deviceToken"));
                    if (deviceTokenCookie != null)
                    {
                        await m_HttpClient.SetUserAuthenticationCookieAsync(deviceTokenCookie.ToSystemNetCookie());
                    }
                }
            }
            catch (HttpRequestException exception)
            {
                // If the client rejects a cookie, its session is cleared and the browser is sent
                // back to the start page to retry.
                await m_HttpClient.LogoutAsync();

                MessageBox.Show(exception.Message, Strings.Information, MessageBoxButton.OK, MessageBoxImage.Warning);

                m_WebView.Source = m_HttpClient.BaseAddress;
            }

            // Anything other than true keeps the dialog open for further navigation.
            if (m_HttpClient.LastAuthorizationStatus == true)
            {
                if (m_HttpClient.SsoIdentityProviderIdentifier != null)
                {
                    // no need to periodically save SsoIdpIdentifier
                    // if we have this we have only one client ( like read-only )
                    HttpClientProvider.Instance.SaveSsoIdpIdentifierAsync();
                }
                else if (hasUserToken)
                {
                    HttpClientProvider.Instance.StartPeriodicallySavingCookies();
                }

                Close();
            }
        }
    }

    /// <summary>
    /// Closes this dialog and the WebView
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event arguments</param>
    private void OnClosedCommand(object sender, EventArgs e)
    {
        // Releases the browser control once the window has closed.
        m_WebView?.Dispose();
    }
}
