/*
 * Wraps an InteractiveClient in a ClientCLR handle and offers static entry points to create it,
 * query its authorization and server status, log out, and dispose it. CreateClient must run first,
 * because the status and logout calls read m_impl with no null check. Each call is synchronous.
 */
using System;
using Ralvolio.Client;

namespace VallaVia
{
	public partial class ClientCLR : IDisposable
	{
		internal InteractiveClient m_impl;
	}

	public static partial class ClientCLI
	{
		static void _newClientCLR(out ClientCLR client, string environmentFolder, string userName, string url, bool shouldWaitForAuthorization)
		{
			client = new ClientCLR();
			var interactiveClient = new InteractiveClient(client, environmentFolder, userName, url, _nativeClientProcessPathAndArgs, shouldWaitForAuthorization);
			// Suppresses finalization of the wrapped client, so its finalizer does not run and
			// release depends on the explicit dispose calls.
			GC.SuppressFinalize(interactiveClient);
			client.m_impl = interactiveClient;
		}

		static bool Available(ClientCLR client)
		{
			// Gives true only when the last recorded authorization status equals true.
			return client.m_impl.LastAuthorizationStatus == true;
		}

		static void _Logout(ClientCLR client)
		{
			// Blocks until logout completes and rethrows the task's own exception rather than an
			// AggregateException.
			client.m_impl.LogoutAsync().GetAwaiter().GetResult();
		}

		internal static DateTimeOffset? _parseDateTimeOffset(string dateTimeOffsetString)
		{
			// The catch names System.Exception because plain Exception here means
			// VallaVia.Exception. Any parse failure, including null input, yields null.
			try
			{
				return DateTimeOffset.Parse(dateTimeOffsetString);
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		public static void CreateClient(out ClientCLR client, string userName, string environmentFolder, string url, bool shouldWaitForAuthorization)
		{
			_newClientCLR(out client, environmentFolder, userName, url, shouldWaitForAuthorization);
		}

		public static void DisposeClient(ref ClientCLR client)
		{
			// A null handle is ignored, and the caller's ref variable is not cleared here.
			if (client != null)
			{
				_Dispose(client, true);
			}
		}

		public static bool IsAvailable(ClientCLR client)
		{
			return Available(client);
		}

		public static bool IsServerAvailable(ClientCLR client)
		{
			return client.m_impl.LastServerAvailabilityStatus;
		}

		public static void Release(ClientCLR client)
		{
			_Logout(client);
		}
	}
}
