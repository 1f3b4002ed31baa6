/*
 * Signs in to a server from the command line and reads two facts through the signed-in client. A
 * company login runs first when the server asks for one, then the user login. After that, the
 * sign-in is kept under the environment folder. Wrong usage gives 2 and success gives 0; failures
 * of the blocking calls leave Run as exceptions.
 */
using Ralvolio.Client;

namespace Examples
{
    /// <summary>
    /// client &lt;server-url&gt; &lt;user&gt; &lt;password&gt; &lt;environment-folder&gt; [company-password]
    /// </summary>
    static class ClientExample
    {
        public static int Run(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Error.WriteLine("usage: client <server-url> <user> <password> <environment-folder> [company-password]");
                return 2;
            }
            var provider = HttpClientProvider.Instance;
            var client = provider.GetHttpClient(args[1], args[3], new Uri(args[0]));
            if (client.IsCompanyLoginRequiredAsync().Result)
            {
                // With no fifth argument, ElementAtOrDefault gives null as the company password.
                client.AcquireCompanyLoginAuthenticationCookieAsync(args.ElementAtOrDefault(4)).Wait();
            }
            client.AcquireUserLoginAuthenticationCookieAsync(args[2]).Wait();

            // Kept as a user who stays signed in keeps it, so other programs using the folder find it.
            provider.StartPeriodicallySavingCookies();
            // Waits at most 100 × 100 ms, about ten seconds, for the first save to show. A slower
            // save only leaves the "kept in" part off the line below.
            for (int i = 0; i < 100 && !provider.DoSavedCookiesExist(); i++)
            {
                Thread.Sleep(100);
            }
            Console.WriteLine("signed in as " + client.UserName + (provider.DoSavedCookiesExist() ? ", sign-in kept in " + args[3] : ""));

            Console.WriteLine("server version: " + client.GetServerVersionAsync().Result);
            var serverInfo = new ServiceClient(args[0], client).ApplicationServerInfo.Request().GetAsync().Result;
            Console.WriteLine("server product: " + serverInfo.AssemblyInfo.ProductName);
            return 0;
        }
    }
}
