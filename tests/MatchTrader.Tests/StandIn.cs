/*
 * Starts the MatchServerStub executable under mono on two fresh loopback ports and waits until it
 * prints a line containing "listening". It then points GlobalSingleton.ServerHost at the server's
 * TCP port, so client code connects there. Output after that line is collected for Printed, and
 * Command feeds the process's standard input. Ui keeps one hidden control on an STA thread that
 * runs a message loop, and marshals delegates onto it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using MatchTrader.Frame.Core;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The stand-in trade server (stubs/MatchServerStub), started on free loopback ports; the
    /// client's ServerHost points at it.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// The reader thread fills this list and Printed copies it, and both lock on the list
        /// itself.
        /// </summary>
        readonly List<string> printed = new List<string>();

        public int TcpPort { get; private set; }
        public int HttpPort { get; private set; }
        public string Site { get { return "http://127.0.0.1:" + HttpPort; } }

        public StandIn()
        {
            TcpPort = FreePort();
            HttpPort = FreePort();
            // Climbs five directories from the test output directory to the stub's build output,
            // and GetFullPath resolves the ".." steps.
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../stubs/MatchServerStub/bin/Debug/net48/MatchServerStub.exe"));
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --tcp " + TcpPort + " --http " + HttpPort)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            string line;
            // If the process exits before it prints "listening", ReadLine returns null and the
            // constructor carries on anyway.
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("listening"))
            {
            }
            // Keeps draining standard output so the child never blocks on a full pipe. As a
            // background thread it does not keep the run alive.
            new Thread(() =>
            {
                string text;
                while ((text = process.StandardOutput.ReadLine()) != null)
                {
                    lock (printed) printed.Add(text);
                }
            }) { IsBackground = true }.Start();
            GlobalSingleton.ServerHost = new[] { new Server { Name = "stand-in", Host = "127.0.0.1", Port = TcpPort } };
        }

        static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read back and then released for
            // the child to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>The lines the stand-in has printed since its "listening" line.</summary>
        public string[] Printed()
        {
            lock (printed) return printed.ToArray();
        }

        /// <summary>A command on the stand-in's console.</summary>
        public void Command(string line)
        {
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.Dispose();
        }
    }

    /// <summary>
    /// One STA thread with a message loop for all the forms of the test run.
    /// </summary>
    public static class Ui
    {
        static readonly Control marshal;

        static Ui()
        {
            var ready = new ManualResetEventSlim();
            Control control = null;
            var thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                // Reading Handle forces the window handle to be created on this thread, which
                // Invoke needs. The ready event is set only after that.
                IntPtr handle = control.Handle;
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            marshal = control;
        }

        public static T Run<T>(Func<T> func)
        {
            // Invoke blocks until the delegate has run on the UI thread, and an exception it
            // throws is rethrown to the caller.
            return (T)marshal.Invoke(func);
        }

        public static void Run(Action action)
        {
            marshal.Invoke(action);
        }

        /// <summary>Waits until the condition, checked on the UI thread, holds.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 100 ms, so the default 20000 ms allows about 200 checks before it
            // returns false.
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                if (Run(condition)) return true;
                Thread.Sleep(100);
            }
            return false;
        }
    }
}
