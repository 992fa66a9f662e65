/*
 * A one-connection TCP peer on a free loopback port. A background thread accepts the client and
 * queues each line it writes, and Read takes them from the queue with a timeout. Send writes
 * newline-terminated UTF-8 to the same socket. The assembly attribute runs all tests in sequence.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MatchTrader.Tests
{
    /// <summary>
    /// A TCP peer on loopback that speaks the client's line protocol by hand: the test reads what
    /// the client wrote and writes the server's lines.
    /// </summary>
    public sealed class LoopbackPeer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        TcpClient client;
        StreamWriter writer;

        public LoopbackPeer()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public bool SkipHeartbeats { get; set; }

        void Accept()
        {
            try
            {
                client = listener.AcceptTcpClient();
                // UTF8Encoding(false) writes no byte-order mark, NewLine "\n" matches the line
                // protocol, and AutoFlush sends each line at once.
                writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // A line is dropped only when SkipHeartbeats is on and it is exactly the
                    // heartbeat text; any other spacing still gets queued.
                    if (!(SkipHeartbeats && line == "{\"t\":\"hb\"}")) lines.Add(line);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>The next line the client wrote, or null after the timeout.</summary>
        public string Read(int milliseconds = 5000)
        {
            string line;
            return lines.TryTake(out line, milliseconds) ? line : null;
        }

        public void Send(string line)
        {
            // Waits up to 100 × 20 ms = 2 s for the accept thread to create the writer once the
            // client connects.
            for (int i = 0; writer == null && i < 100; i++) Thread.Sleep(20);
            writer.WriteLine(line);
        }

        public void Dispose()
        {
            // Stopping the listener and closing the client ends the accept or read on the
            // background thread.
            listener.Stop();
            if (client != null) client.Close();
        }
    }
}
