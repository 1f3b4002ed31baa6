/*
 * Contract to get or discard an HttpClient for a user, environment path and server URL, and to
 * start, stop, check or delete saved cookies.
 */
using System;

namespace Ralvolio.Client
{
    public interface IHttpClientProvider
    {
        HttpClient GetHttpClient(
            string userName,
            string environmentPath,
            Uri applicationServerUrl);

        void DiscardHttpClient();

        void StartPeriodicallySavingCookies();
        void StopPeriodicallySavingCookies();
        bool DoSavedCookiesExist();
        void DeleteSavedCookies();
    }
}
