/*
 * Runs the backup server program as a child dotnet process on a loopback port found free, serving
 * a new temporary folder, and kills it on Dispose. Tests wrap it in using, so each test gets its
 * own server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Cryp2pass.Tests
{
    /// <summary>
    /// The desktop backup server stand-in, started on a free loopback port with a fresh folder.
    /// </summary>
    internal sealed class BackupServerProcess : IDisposable
    {
        private readonly Process FServer;

        public BackupServerProcess()
        {
            Folder = Path.Combine(Path.GetTempPath(), "cryp2pass-backups-" + Guid.NewGuid().ToString("N"));
            Port = FreePort();
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(BackupServer.Program).Assembly.Location + "\" \"" + Folder + "\" " + Port)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            FServer = Process.Start(start);
            // Reads one line of the redirected output, which blocks until the server prints it,
            // before the constructor returns.
            FServer.StandardOutput.ReadLine();
        }

        public string Folder { get; private set; }
        public int Port { get; private set; }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused loopback port, and the listener is stopped at
            // once so the number can be passed on. Tests also use this to get a port that nothing
            // listens on.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            FServer.Kill();
            FServer.WaitForExit();
        }
    }
}
