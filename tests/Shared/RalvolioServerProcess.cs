/*
 * Picks a free loopback port by binding a listener to port 0, reading the port the system assigned
 * and releasing it, then runs the server's built assembly through dotnet on that URL, with an
 * optional data file. Every line the server prints goes into Output, under a lock on that list.
 * The constructor blocks until a status request succeeds, so a finished constructor means the
 * server is answering. Dispose kills the whole process tree and waits for it to exit.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Ralvolio.Tests
{
    /// <summary>
    /// Starts the application-server stand-in (stubs/RalvolioServer) on a free 127.0.0.1 port and
    /// stops it again; keeps the lines it prints.
    /// </summary>
    public sealed class RalvolioServerProcess : IDisposable
    {
        /// <summary>
        /// Owned by this instance and ended only in Dispose.
        /// </summary>
        readonly Process m_Process;

        public string Url { get; }
        /// <summary>
        /// Filled from the output callback's thread, so readers lock on this list as the callback
        /// does.
        /// </summary>
        public List<string> Output { get; } = new();

        public RalvolioServerProcess() : this(null) { }

        internal RalvolioServerProcess(string dataFile)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Only the port is read from the listener; stopping it frees the port so the server
            // can bind it.
            Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();

            string server = BuiltAssembly(Path.Combine("stubs", "RalvolioServer"), "RalvolioServer.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            // ArgumentList keeps each value one argument even if a path holds spaces; --DataFile
            // is added only when dataFile is not null.
            foreach (var argument in new[] { server, "--urls", Url }.Concat(dataFile == null ? [] : new[] { "--DataFile", dataFile }))
            {
                start.ArgumentList.Add(argument);
            }
            m_Process = Process.Start(start);
            // A null Data marks the end of the stream and is not stored.
            m_Process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (Output) Output.Add(e.Data); };
            m_Process.BeginOutputReadLine();

            using var probe = new System.Net.Http.HttpClient();
            // Retries every 100 ms for up to 30 seconds.
            for (var deadline = DateTime.Now.AddSeconds(30); ; Thread.Sleep(100))
            {
                try
                {
                    // The catch filter lets the error escape once the deadline passes or the
                    // server has exited, so the constructor throws instead of looping forever.
                    probe.GetAsync(Url + "/rest/about/dbinfo").Result.EnsureSuccessStatusCode();
                    return;
                }
                catch (System.Exception) when (DateTime.Now < deadline && !m_Process.HasExited)
                {
                }
            }
        }

        /// <summary>
        /// Another net10.0 project's built assembly, in this test's configuration:
        /// tests/&lt;project&gt;/bin/&lt;configuration&gt;/&lt;framework&gt;/ -> &lt;projectFolder&gt;/bin/&lt;configuration&gt;/net10.0/.
        /// </summary>
        public static string BuiltAssembly(string projectFolder, string assemblyName)
        {
            // TrimEnd makes the directory the framework folder itself: for
            // root/tests/P/bin/Debug/net10.0/, Parent is Debug, the fifth Parent is root, and the
            // result is root/stubs/RalvolioServer/bin/Debug/net10.0/RalvolioServer.dll.
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string root = output.Parent.Parent.Parent.Parent.Parent.FullName;
            return Path.Combine(root, projectFolder, "bin", output.Parent.Name, "net10.0", assemblyName);
        }

        public void Dispose()
        {
            // Kill(true) ends child processes too, and WaitForExit makes sure they are gone before
            // the handle is released.
            m_Process.Kill(true);
            m_Process.WaitForExit();
            m_Process.Dispose();
        }
    }
}
