// Stand-in for the trade server, which is not part of this project: the k-line site (PROTOCOL.md §8) with its
// 24-byte little-endian records, and POST /Home/Receive, the bug report, decoded and printed to the console.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace MatchServerStub
{
    internal class HttpSite
    {
        private readonly Market m;
        private HttpListener listener;

        public HttpSite(Market market)
        {
            m = market;
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "http" }.Start();
        }

        private void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch
                {
                    if (!listener.IsListening) return;
                    continue;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            int status = 404;
            byte[] body = null;
            string contentType = "application/octet-stream";
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                NameValueCollection q = ctx.Request.QueryString;
                Match file = Regex.Match(path, @"^/DataFile/(\d+)_(\d+)\.rar$", RegexOptions.IgnoreCase);
                if (ctx.Request.HttpMethod == "POST" && path.Equals("/Home/Receive", StringComparison.OrdinalIgnoreCase))
                {
                    string text;
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
                    Console.WriteLine("bug report: " + WebUtility.UrlDecode(text));
                    body = Encoding.UTF8.GetBytes("ok");
                    contentType = "text/plain; charset=utf-8";
                }
                else if (file.Success)
                {
                    lock (m.Lock)
                    {
                        body = Records(m.Bars(int.Parse(file.Groups[1].Value), int.Parse(file.Groups[2].Value)));
                    }
                }
                else if (path.StartsWith("/DataLoader/", StringComparison.OrdinalIgnoreCase))
                {
                    lock (m.Lock)
                    {
                        body = Loader(path.Substring("/DataLoader/".Length).ToLowerInvariant(), q, ref contentType);
                    }
                }
                if (body != null) status = 200;
            }
            catch (Exception)
            {
                status = 400;
                body = null;
            }
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = contentType;
                body = body ?? new byte[0];
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch
            {
            }
        }

        /// <summary>/DataLoader/*; null (404) when there is no data.</summary>
        private byte[] Loader(string name, NameValueCollection q, ref string contentType)
        {
            int productId = Int(q, "productId");
            switch (name)
            {
                case "loadbynum":
                    return Records(Last(m.Bars(productId, Int(q, "type")), Int(q, "num")));
                case "loadbytimenum":
                    int end = U.ToUnix(Time(q));
                    List<Bar> upTo = m.Bars(productId, Int(q, "type"));
                    return Records(Last(upTo == null ? null : upTo.Where(b => b.T <= end).ToList(), Int(q, "num")));
                case "loaddatabytime":
                    int type = Int(q, "type");
                    List<Bar> from = m.Bars(productId, type);
                    if (from == null) return null;
                    int start = U.PeriodStart(U.ToUnix(Time(q)), type);
                    return Records(from.Where(b => b.T >= start).ToList());
                case "loadminute":
                    DateTime day = Day(q);
                    List<Bar> minutes = m.Bars(productId, 0);
                    return Records(minutes == null ? null : minutes.Where(b => U.FromUnix(b.T).Date == day).ToList());
                case "loadtw":
                    decimal? close = m.PrevClose(productId, Day(q));
                    if (close == null) return null;
                    contentType = "text/plain; charset=utf-8";
                    return Encoding.UTF8.GetBytes(U.F2(close.Value));
                default:
                    return null;
            }
        }

        private static List<Bar> Last(List<Bar> bars, int num)
        {
            return bars == null ? null : bars.Skip(Math.Max(0, bars.Count - num)).ToList();
        }

        /// <summary>Open, High, Low, Close as float32, Volume, bar start (Unix seconds) as int32, little-endian,
        /// oldest first; null when empty.</summary>
        private static byte[] Records(List<Bar> bars)
        {
            if (bars == null || bars.Count == 0) return null;
            var ms = new MemoryStream();
            using (var w = new BinaryWriter(ms))
            {
                foreach (Bar b in bars)
                {
                    w.Write((float)b.O);
                    w.Write((float)b.H);
                    w.Write((float)b.L);
                    w.Write((float)b.C);
                    w.Write(b.V);
                    w.Write(b.T);
                }
            }
            return ms.ToArray();
        }

        private static int Int(NameValueCollection q, string key)
        {
            return int.Parse(q[key], NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private static DateTime Day(NameValueCollection q)
        {
            return new DateTime(Int(q, "year"), Int(q, "month"), Int(q, "day"));
        }

        private static DateTime Time(NameValueCollection q)
        {
            return Day(q).AddHours(Int(q, "hour")).AddMinutes(Int(q, "minute"));
        }
    }
}
