using VallaVia;

namespace Examples
{
    /// <summary>
    /// vallavia &lt;server-url&gt; &lt;user&gt; &lt;environment-folder&gt;
    /// </summary>
    static class VallaViaExample
    {
        public static int Run(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: vallavia <server-url> <user> <environment-folder>");
                return 2;
            }
            // With VALLAVIA_NATIVE_CLIENT set, a user who is not signed in signs in through that program first.
            ClientCLI.CreateClient(out var client, args[1], args[2], args[0], true);
            Console.WriteLine("IsAvailable: " + ClientCLI.IsAvailable(client));
            Console.WriteLine("IsServerAvailable: " + ClientCLI.IsServerAvailable(client));
            ClientCLI.Release(client);
            Console.WriteLine("released, IsAvailable: " + ClientCLI.IsAvailable(client));
            ClientCLI.DisposeClient(ref client);
            return 0;
        }
    }
}
