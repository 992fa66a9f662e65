// Stand-in for the trade server, which is not part of this project: entry point, ports and the stdin commands
// (PROTOCOL.md §10) for what only a server starts.
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;

namespace MatchServerStub
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var utf8 = new UTF8Encoding(false);
            Console.SetOut(TextWriter.Synchronized(new StreamWriter(Console.OpenStandardOutput(), utf8) { AutoFlush = true }));

            int tcpPort = 9290, httpPort = 9300;
            for (int i = 0; i < args.Length; i++)
            {
                int v;
                if ((args[i] == "--tcp" || args[i] == "--http") && i + 1 < args.Length
                    && int.TryParse(args[i + 1], out v) && v > 0 && v < 65536)
                {
                    if (args[i] == "--tcp") tcpPort = v; else httpPort = v;
                    i++;
                }
                else
                {
                    Console.WriteLine("usage: MatchServerStub.exe [--tcp <port>] [--http <port>]");
                    return 2;
                }
            }

            var market = new Market { Site = "http://127.0.0.1:" + httpPort };
            try
            {
                Seed.Load(market, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
            }
            catch (Exception ex)
            {
                Console.WriteLine("MatchServerStub seed error: " + ex.Message);
                return 1;
            }

            try
            {
                new TcpServer(market).Start(tcpPort);
                new HttpSite(market).Start(httpPort);
            }
            catch (Exception ex)
            {
                Console.WriteLine("MatchServerStub listen error: " + ex.Message);
                return 1;
            }
            Console.WriteLine("MatchServerStub listening tcp 127.0.0.1:{0} http 127.0.0.1:{1}", tcpPort, httpPort);

            ReadCommands(market, utf8);
            // stdin closed or at EOF (e.g. started in the background): keep serving.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void ReadCommands(Market market, Encoding utf8)
        {
            TextReader input;
            try
            {
                input = new StreamReader(Console.OpenStandardInput(), utf8);
            }
            catch
            {
                return;
            }
            while (true)
            {
                string line;
                try
                {
                    line = input.ReadLine();
                }
                catch
                {
                    return;
                }
                if (line == null) return;
                // With stdin closed (`<&-`) the runtime may reuse fd 0 for a file of its own: not text, so stop.
                if (line.Any(ch => (ch < ' ' && ch != '\t') || ch == '\uFFFD'))
                {
                    Console.WriteLine("stdin is not text; commands off");
                    return;
                }
                line = line.Trim();
                if (line.Length == 0) continue;
                string reply;
                lock (market.Lock)
                {
                    reply = Command(market, line);
                }
                Console.WriteLine(reply);
            }
        }

        /// <summary>One stdin command, run under the market lock; returns the line to print.</summary>
        private static string Command(Market m, string line)
        {
            int sp = line.IndexOf(' ');
            string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (cmd)
            {
                case "news":
                    int bar = rest.IndexOf('|');
                    if (bar <= 0) return "usage: news <title>|<content>";
                    var news = m.AddNews(rest.Substring(0, bar).Trim(), rest.Substring(bar + 1).Trim());
                    return "news " + news.Id + " added, sent to " + m.Broadcast("News") + " connection(s)";
                case "clear":
                    int cancelled = m.ClearDay();
                    return "day cleared, " + cancelled + " order(s) cancelled, sent to " + m.Broadcast("Clear") + " connection(s)";
                case "productchange":
                    return "productchange sent to " + m.Broadcast("ProductChange") + " connection(s)";
                case "remote":
                case "stop":
                    if (words.Length < (cmd == "remote" ? 2 : 1)) return cmd == "remote" ? "usage: remote <user> <ip>" : "usage: stop <user>";
                    object frame = cmd == "remote" ? (object)new { t = "relogin", ip = words[1] } : new { t = "stop" };
                    int sent = 0;
                    foreach (Conn c in m.ConnsOf(words[0]))
                    {
                        c.Send(JsonConvert.SerializeObject(frame));
                        sent++;
                    }
                    return cmd + " sent to " + sent + " connection(s) of " + words[0];
                case "drop":
                    int dropped = 0;
                    foreach (Conn c in words.Length > 0 ? m.ConnsOf(words[0]) : m.Conns.ToList())
                    {
                        c.Close();
                        dropped++;
                    }
                    return "dropped " + dropped + " connection(s)";
                default:
                    return "commands: news <title>|<content>, clear, productchange, remote <user> <ip>, stop <user>, drop [<user>]";
            }
        }
    }
}
