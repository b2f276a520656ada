using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace KEdObestBD.Tests
{
    /// <summary>
    /// Runs the stand-in application server under mono on a free loopback port and keeps what it prints.
    /// </summary>
    public class StandInServer : IDisposable
    {
        public string Port { get; }

        Process process;
        readonly List<string> lines = new List<string>();

        public StandInServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Start();
        }

        void Start()
        {
            // The tests run from tests/bin/CONFIGURATION/net10.0, the stand-in from its own bin/CONFIGURATION/net48,
            // away from the WCF client's assemblies.
            string configuration = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/')));
            string exe = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/KEdObestWCF/bin", configuration, "net48/KEdObestWCF.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.GetFullPath(exe) + " " + Port);
            start.RedirectStandardOutput = true;
            lock (lines)
            {
                lines.Clear();
            }
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) =>
            {
                lock (lines)
                {
                    if (e.Data != null) lines.Add(e.Data);
                }
            };
            process.BeginOutputReadLine();
            Assert.True(Printed("Listening on"), "the stand-in server did not start");
        }

        /// <summary>
        /// Stops the server and starts it again on the same port, which ends every session.
        /// </summary>
        public void Restart()
        {
            Dispose();
            Start();
        }

        /// <summary>
        /// Waits a few seconds for a printed line that holds the text.
        /// </summary>
        public bool Printed(string text)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (lines)
                {
                    if (lines.Any(line => line.Contains(text))) return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<StandInServer>
    {
    }
}
