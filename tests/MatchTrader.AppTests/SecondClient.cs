/*
 * Opens its own TCP connection to the local server on App.StandIn.TcpPort, logs in as a second
 * user, and then sends signed requests and blocks until the matching reply arrives. The
 * constructor starts a background reader thread before it sends Login, because Call only returns
 * once Receive has stored a reply. Call and Receive share the replies dictionary, which is both
 * the mailbox and the monitor. Call writes a frame tagged with a fresh GUID and waits on the
 * monitor. Receive files each "resp" frame under that GUID and pulses the monitor. The SignStr and
 * CustomerId from the login reply switch later requests from password signing to session signing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace MatchTrader.Tests
{
    /// <summary>
    /// A second trader on the stand-in beside the program: a raw line client that signs its
    /// requests as PROTOCOL.md §4 describes and waits for each reply.
    /// </summary>
    public sealed class SecondClient : IDisposable
    {
        readonly TcpClient tcp;
        readonly StreamWriter writer;
        /// <summary>
        /// Replies keyed by their frame's ts, not yet taken by a caller; every access locks this
        /// same object.
        /// </summary>
        readonly Dictionary<string, JObject> replies = new Dictionary<string, JObject>();
        readonly string userName;
        readonly string passwordMD5;
        /// <summary>
        /// Set once from the login reply; it is the signing key for every request after Login.
        /// </summary>
        string signStr;

        /// <summary>
        /// Stays 0 until login succeeds, so the Login request itself carries Sys_CustomerId=0 and
        /// is signed with the password hash.
        /// </summary>
        public int CustomerId { get; private set; }

        /// <summary>Connects to the stand-in and logs in; throws when the login is refused.</summary>
        public SecondClient(string userName, string password)
        {
            this.userName = userName;
            passwordMD5 = MD5(password);
            tcp = new TcpClient("127.0.0.1", App.StandIn.TcpPort);
            // No byte order mark, so the first line written starts directly with the JSON frame
            // and the first line read is not prefixed by BOM bytes.
            var utf8 = new UTF8Encoding(false);
            writer = new StreamWriter(tcp.GetStream(), utf8) { AutoFlush = true };
            var reader = new StreamReader(tcp.GetStream(), utf8);
            // Must start before Call("Login"): Call blocks until this thread stores the reply. As
            // a background thread it does not keep the test process alive.
            new Thread(() => Receive(reader)) { IsBackground = true }.Start();
            JObject login = Call("Login");
            // A refused login is recognised only by the missing SignStr field.
            if (login["SignStr"] == null)
            {
                throw new InvalidOperationException("login refused: " + login);
            }
            signStr = (string)login["SignStr"];
            CustomerId = (int)login["CustomerId"];
        }

        /// <summary>
        /// Sends one request with the given fields ("Name=value") and returns the reply object.
        /// </summary>
        public JObject Call(string controller, params string[] fields)
        {
            // The GUID is both the signed Sys_Timestamp and the key that pairs this request with
            // its reply frame.
            string ts = Guid.NewGuid().ToString();
            // Ordinal ordering fixes the signing order. For example, "Count", "IsBuy", "Price" and
            // "ProductId" all sort before "Sys_Controller".
            var values = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "Sys_Controller", controller },
                { "Sys_CustomerId", CustomerId.ToString() },
                { "Sys_Timestamp", ts },
                { "Sys_UserName", userName },
            };
            foreach (string field in fields)
            {
                // The split is at the first '=', so a value may itself contain '='. A field
                // without '=' makes Substring(0, -1) throw. A field with an existing name replaces
                // the earlier value.
                int eq = field.IndexOf('=');
                values[field.Substring(0, eq)] = field.Substring(eq + 1);
            }
            // Sys_Key: MD5 of the values in key order, each followed by '#', then the key.
            string key = CustomerId == 0 ? passwordMD5 : signStr;
            // For values A=1 and B=2 this hashes "1#2#" followed by the key. Sys_Key is left out
            // of its own hash, even when a field of that name was passed in.
            values["Sys_Key"] = MD5(string.Concat(values.Where(p => p.Key != "Sys_Key").Select(p => p.Value + "#")) + key);
            // Sys_Key lands in its sorted place among the pairs, and the values are joined as they
            // are, without URL encoding.
            string content = string.Join("&", values.Select(p => p.Key + "=" + p.Value));
            // The write happens under the lock. Monitor.Wait releases the lock while it waits, so
            // Receive can get in and store the reply.
            lock (replies)
            {
                writer.WriteLine(new JObject { { "t", "req" }, { "ts", ts }, { "c", content } }.ToString(Newtonsoft.Json.Formatting.None));
                // waited counts wait turns, not elapsed time: each turn adds 100 even when a pulse
                // for another request ends the wait early. After 100 turns, at most about 10 s,
                // the call gives up.
                for (int waited = 0; !replies.ContainsKey(ts); waited += 100)
                {
                    if (waited >= 10000)
                    {
                        throw new TimeoutException(controller + ": no reply");
                    }
                    Monitor.Wait(replies, 100);
                }
                // The reply is removed once taken, so each reply goes to exactly one caller and
                // the dictionary does not grow.
                JObject reply = replies[ts];
                replies.Remove(ts);
                return reply;
            }
        }

        /// <summary>
        /// Runs until the stream ends. Only frames with t == "resp" are stored. Their "d" field is
        /// a JSON string and is parsed a second time into the reply object. The IO and disposed
        /// errors caught below end the thread quietly once Dispose closes the connection.
        /// </summary>
        void Receive(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JObject frame = JObject.Parse(line);
                    if ((string)frame["t"] == "resp")
                    {
                        lock (replies)
                        {
                            replies[(string)frame["ts"]] = JObject.Parse((string)frame["d"]);
                            // PulseAll wakes every waiting Call, and each one checks for its own
                            // ts and waits again if its reply is not there.
                            Monitor.PulseAll(replies);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Trims the text before hashing, so leading or trailing spaces in a password or signed
        /// string do not change the hash. The result is 32 lowercase hex digits.
        /// </summary>
        static string MD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text.Trim()));
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// Closing the client also ends Receive, through end of stream or one of its caught
        /// exceptions.
        /// </summary>
        public void Dispose()
        {
            tcp.Close();
        }
    }
}
