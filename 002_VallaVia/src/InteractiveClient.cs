using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Ralvolio.Client;

namespace VallaVia
{
	/// <summary>
	/// The service client that native callers work through, over the HttpClient that
	/// HttpClientProvider keeps for the user, environment folder and server.
	/// </summary>
	public class InteractiveClient : ServiceClient
	{
		private readonly HttpClient m_HttpClient;

		public InteractiveClient(ClientCLR client, string environmentFolder, string userName, string url, string nativeClientProcessPathAndArgs, bool shouldWaitForAuthorization)
			: this(url, Connect(environmentFolder, userName, url, nativeClientProcessPathAndArgs, shouldWaitForAuthorization))
		{
		}

		public InteractiveClient(ServiceClientCLR serviceClient, string environmentFolder, string userName, string url)
			: this(url, Connect(environmentFolder, userName, url, null, false))
		{
		}

		private InteractiveClient(string url, HttpClient httpClient)
			: base(url, httpClient)
		{
			m_HttpClient = httpClient;
		}

		public bool? LastAuthorizationStatus => m_HttpClient.LastAuthorizationStatus;

		public bool LastServerAvailabilityStatus => m_HttpClient.LastServerAvailabilityStatus;

		/// <summary>
		/// Logs out, then asks the server again, so the statuses show the signed-out state.
		/// </summary>
		public async Task LogoutAsync()
		{
			await m_HttpClient.LogoutAsync().ConfigureAwait(false);
			IsAuthorized(m_HttpClient);
		}

		/// <summary>
		/// Asks the server once whether the user is signed in. If not, and the caller waits for the
		/// authorization, the native client program is started for the user to sign in there; once
		/// it has ended, the provider's client (with the cookies the program saved in the shared
		/// environment folder) is asked again.
		/// </summary>
		private static HttpClient Connect(string environmentFolder, string userName, string url, string nativeClientProcessPathAndArgs, bool shouldWaitForAuthorization)
		{
			var httpClient = HttpClientProvider.Instance.GetHttpClient(userName, environmentFolder, new Uri(url));
			if (IsAuthorized(httpClient) || !shouldWaitForAuthorization || string.IsNullOrWhiteSpace(nativeClientProcessPathAndArgs))
			{
				return httpClient;
			}

			using (var process = Process.Start(NativeClientStartInfo(nativeClientProcessPathAndArgs.Trim())))
			{
				process.WaitForExit();
			}
			httpClient = HttpClientProvider.Instance.GetHttpClient(userName, environmentFolder, new Uri(url));
			IsAuthorized(httpClient);
			return httpClient;
		}

		/// <summary>
		/// A failure to ask leaves both statuses false.
		/// </summary>
		private static bool IsAuthorized(HttpClient httpClient)
		{
			try
			{
				return httpClient.IsAuthorizedAsync().GetAwaiter().GetResult();
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The program path comes first, in quotes where it holds spaces; the rest are its arguments.
		/// </summary>
		private static ProcessStartInfo NativeClientStartInfo(string processPathAndArgs)
		{
			int end = processPathAndArgs.StartsWith("\"") ? processPathAndArgs.IndexOf('"', 1) : processPathAndArgs.IndexOf(' ');
			if (end < 0)
			{
				return new ProcessStartInfo(processPathAndArgs.Trim('"'));
			}
			return new ProcessStartInfo(processPathAndArgs.Substring(0, end + 1).Trim('"', ' '), processPathAndArgs.Substring(end + 1).Trim());
		}
	}
}
