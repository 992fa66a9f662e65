// Stand-in for the trade server, which is not part of this project: the TCP wire (PROTOCOL.md §2), one JSON object
// per line: answers each req under its ts and each hb, and carries the notice/relogin/stop lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace MatchServerStub
{
    /// <summary>One client connection: the customer bound by Login/ReLogin and the products registered for details.</summary>
    internal class Conn
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);
        private readonly TcpClient client;
        private readonly object sendLock = new object();

        public readonly NetworkStream Stream;
        public readonly string Ip;
        public readonly HashSet<int> Registered = new HashSet<int>();
        public Customer Customer;
        public DateTime LastBeat = DateTime.Now;

        public Conn(TcpClient client)
        {
            this.client = client;
            client.NoDelay = true;
            // A client that stops reading must not stall the market lock for long.
            client.SendTimeout = 5000;
            Stream = client.GetStream();
            var ep = client.Client.RemoteEndPoint as IPEndPoint;
            Ip = ep == null ? "" : ep.Address.ToString();
        }

        public void Send(string line)
        {
            byte[] bytes = Utf8.GetBytes(line + "\n");
            try
            {
                lock (sendLock)
                {
                    Stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch
            {
                Close();
            }
        }

        public void Close()
        {
            try
            {
                client.Close();
            }
            catch
            {
            }
        }
    }

    internal class TcpServer
    {
        private readonly Market market;
        private readonly Controllers controllers;
        private TcpListener listener;

        public TcpServer(Market market)
        {
            this.market = market;
            controllers = new Controllers(market);
        }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "tcp-accept" }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch
                {
                    Thread.Sleep(100);
                    continue;
                }
                Conn conn;
                try
                {
                    conn = new Conn(client);
                }
                catch
                {
                    client.Close();
                    continue;
                }
                lock (market.Lock)
                {
                    market.Conns.Add(conn);
                }
                new Thread(() => Serve(conn)) { IsBackground = true, Name = "tcp-conn" }.Start();
            }
        }

        private void Serve(Conn conn)
        {
            try
            {
                var reader = new StreamReader(conn.Stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Handle(conn, line);
                }
            }
            catch
            {
            }
            lock (market.Lock)
            {
                market.Conns.Remove(conn);
                if (conn.Customer != null && conn.Customer.Conn == conn) conn.Customer.Conn = null;
                conn.Customer = null;
            }
            conn.Close();
        }

        private void Handle(Conn conn, string line)
        {
            string t, ts, content;
            try
            {
                var o = JObject.Parse(line);
                t = (string)o["t"];
                ts = (string)o["ts"];
                content = (string)o["c"];
            }
            catch
            {
                return; // unparseable lines are ignored
            }
            if (t == "hb")
            {
                conn.LastBeat = DateTime.Now;
                conn.Send("{\"t\":\"hb\"}");
                return;
            }
            if (t != "req" || string.IsNullOrEmpty(ts)) return;

            lock (market.Lock)
            {
                var changes = new Changes();
                string d = controllers.Handle(conn, ts, content ?? "", changes);
                conn.Send(U.Ser(new { t = "resp", ts = ts, d = d }));
                market.Publish(changes);
            }
        }
    }
}
