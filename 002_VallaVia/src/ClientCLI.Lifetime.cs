using System;
using Ralvolio.Client;

namespace VallaVia
{
	public partial class ClientCLR
	{
		public void Dispose()
		{
			ClientCLI._Dispose(this, true);
		}
	}

	public static partial class ClientCLI
	{
		/// <summary>
		/// The native client program (its path, then its arguments) that a user signs in with, read
		/// from VALLAVIA_NATIVE_CLIENT each time a client is created; unset, no program is started.
		/// </summary>
		static string _nativeClientProcessPathAndArgs => Environment.GetEnvironmentVariable("VALLAVIA_NATIVE_CLIENT");

		internal static void _Dispose(ClientCLR client, bool disposing)
		{
			if (disposing)
			{
				HttpClientProvider.Instance.DiscardHttpClient();
				client.m_impl = null;
			}
		}
	}
}
