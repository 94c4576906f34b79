using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Cryp2pass.Tests
{
    /// <summary>
    /// Runs the start (the phone host) in a fresh process on the given isolated store, types the
    /// commands in, and returns the screen after the start and after each command.
    /// </summary>
    internal static class PhoneSession
    {
        public static string NewStore()
        {
            return Path.Combine(Path.GetTempPath(), "cryp2pass-test-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// A store with the sample safe of a first start under the password "secret".
        /// </summary>
        public static string NewSafe()
        {
            string store = NewStore();
            Run(store, "type passwordBox1 secret", "type pbPasswordAgain secret", "tap btnLogin", "exit");
            return store;
        }

        /// <summary>
        /// Unlocks the safe of NewSafe, then types the commands in.
        /// </summary>
        public static string[] Unlocked(string store, params string[] commands)
        {
            return Run(store, new[] { "type passwordBox1 secret", "tap btnLogin" }.Concat(commands).ToArray());
        }

        public static string[] Run(string store, params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(PhoneHost.Program).Assembly.Location + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["XDG_DATA_HOME"] = store;
            using (Process host = Process.Start(start))
            {
                host.StandardInput.Write(string.Join("\n", commands) + "\n");
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                return output.Split(new[] { "\n> " }, StringSplitOptions.None).Select(screen => screen.TrimEnd('\n') + "\n").ToArray();
            }
        }
    }
}
