using System.Net;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IHttpClient
    {
        /// <summary>
        /// These are the cookies that authorize the session.
        /// </summary>
        CookieCollection AuthorizationCookieCollection { get; }
        string UserName { get; }

        /// <summary>
        /// This is null until an authorization check has run.
        /// </summary>
        bool? LastAuthorizationStatus { get; }
        /// <summary>
        /// Holds the result of the last server availability check.
        /// </summary>
        bool LastServerAvailabilityStatus { get; }
        string Url { get; }

        /// <summary>
        /// This acquires an authentication cookie for logging into the company using the hashed password.
        /// </summary>
        /// <param name="hashedCompanyPassword"></param>
        Task AcquireCompanyLoginAuthenticationCookieAsync(string hashedCompanyPassword);

        /// <summary>
        /// This acquires an authentication cookie for logging into the application using the hashed password.
        /// </summary>
        /// <param name="hashedPassword"></param>
        Task AcquireUserLoginAuthenticationCookieAsync(string hashedPassword);

        /// <summary>
        /// This acquires a use-once token for logging into the company automatically.
        /// </summary>
        Task<string> AcquireUseOnceTokenAsync();

        /// <summary>
        /// Gets the database identifier from the database identifiers server.
        /// </summary>
        /// <returns>The database identifier as a string</returns>
        Task<string> GetDatabaseIdentifierAsync();

        /// <summary>
        /// Get the server binary version using the session cookie
        /// </summary>
        Task<string> GetServerVersionAsync();

        /// <summary>
        /// Get the server binary version using the session cookie
        /// </summary>
        Task<string> GetServerBinaryVersionAsync();

        /// <summary>
        /// Logs out from the company and user by deleting the cookies.
        /// </summary>
        Task LogoutAsync();

        /// <summary>
        /// Gets the company login cookie if there's a cookie. Loads the cookies first before doing the test.
        /// </summary>
        Task<bool> IsCompanyLoginRequiredAsync();

        /// <summary>
        /// Gets the user login cookie if there's a cookie. Loads the cookies first before doing the test.
        /// </summary>
        Task<bool> IsUserLoginRequiredAsync();

        /// <summary>
        /// Reports whether the current session is authorized.
        /// </summary>
        Task<bool> IsAuthorizedAsync();
    }
}
