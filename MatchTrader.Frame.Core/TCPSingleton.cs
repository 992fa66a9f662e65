/*
 * Keeps one line-based JSON connection to a trading server. Connect picks a host, sets up the
 * writer and starts a receive thread for that socket. FuncSend and HeartBeat write through Write.
 * The receive thread parses each line and Dispatch routes it by type. Pending reply callbacks, the
 * client, the writer, the connected flag and heartbeat tracking are shared across threads and
 * guarded by one lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Galnelix.Framework.Communication;
using MatchTrader.Frame.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MatchTrader.NetCore
{
    /// <summary>
    /// 交易服务器的TCP连接（进程内唯一）：UTF-8，每行一个JSON对象。
    /// 发出 {"t":"req","ts":…,"c":…} 和 {"t":"hb"}；收到 resp、hb、notice、relogin、stop。
    /// 心跳、推送、异地登录和停止在接收线程上依次触发；应答回调在线程池上执行，回调等待时不耽误后面的行。
    /// 事件都在后台线程上触发，由订阅方自己切换到界面线程。
    /// </summary>
    public class TCPSingleton
    {
        /// <summary>
        /// Created eagerly; with the private constructor, CreateInstance always hands out this one
        /// object.
        /// </summary>
        private static TCPSingleton instance = new TCPSingleton();

        public static TCPSingleton CreateInstance()
        {
            return instance;
        }

        private TCPSingleton() { }

        public event ConnectSuccHandler ConnectSucc;
        public event ConnectFailHandler ConnectFail;
        public event SendFailHandler SendFail;
        public event HeartBeartRecvHandler HeartBeatRecv;
        public event HeartStopHandler HeartStop;
        public event NoticeHandler Notice;
        public event ReLoginOtherPlaceHandler ReLoginOtherPlace;
        public event ServiceStopHandler ServiceStop;

        /// <summary>
        /// 心跳无应答多久算心跳停止
        /// </summary>
        private const int HeartStopSeconds = 15;

        private readonly object sync = new object();
        /// <summary>
        /// Pending reply callbacks keyed by request timestamp. Sending again with the same
        /// timestamp replaces the earlier callback, so only the last one receives the reply.
        /// </summary>
        private readonly Dictionary<string, DataReceive> callbacks = new Dictionary<string, DataReceive>();
        private TcpClient client;
        private StreamWriter writer;
        private bool connected;
        /// <summary>
        /// Index of the host that last connected; the next Connect starts trying from it.
        /// </summary>
        private int hostIndex;
        /// <summary>
        /// Null until the first HeartBeat after connecting seeds it or an hb reply sets it.
        /// </summary>
        private DateTime? lastBeatReply;
        /// <summary>
        /// Keeps HeartStop to one firing per silence; cleared when an hb reply arrives.
        /// </summary>
        private bool heartStopped;

        /// <summary>
        /// 从上次连上的服务器起依次尝试 GlobalSingleton.ServerHost，成功触发 ConnectSucc，全部失败稍等后触发 ConnectFail
        /// </summary>
        public void Connect()
        {
            // Closing first drops the old socket and pending callbacks. Closing the old socket
            // ends its receive thread's read.
            Close();
            Server[] hosts = GlobalSingleton.ServerHost;
            for (int i = 0; i < hosts.Length; i++)
            {
                // Rotation example: three hosts with hostIndex 1 are tried in the order 1, 2, 0.
                int index = (hostIndex + i) % hosts.Length;
                TcpClient tcp = new TcpClient();
                try
                {
                    IAsyncResult result = tcp.BeginConnect(hosts[index].Host, hosts[index].Port, null, null);
                    // Waits up to 3 seconds per host; the handle also signals when a connect
                    // fails, so Connected is checked too. EndConnect rethrows a failure, which the
                    // catch turns into trying the next host.
                    if (!result.AsyncWaitHandle.WaitOne(3000) || !tcp.Connected)
                    {
                        tcp.Close();
                        continue;
                    }
                    tcp.EndConnect(result);
                }
                catch (Exception)
                {
                    tcp.Close();
                    continue;
                }
                lock (sync)
                {
                    hostIndex = index;
                    client = tcp;
                    // No byte-order mark, "\n" line ends to match the line protocol, and AutoFlush
                    // so each WriteLine goes out at once.
                    writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
                    connected = true;
                    // Heartbeat tracking starts over for the new connection.
                    lastBeatReply = null;
                    heartStopped = false;
                }
                // Each connection gets its own background thread reading that socket, so it does
                // not keep the process alive.
                new Thread(() => Receive(tcp)) { IsBackground = true, Name = "TCPSingleton" }.Start();
                if (ConnectSucc != null) ConnectSucc();
                return;
            }
            // Connect blocks its caller throughout: up to 3 seconds per host, plus this 2-second
            // pause before ConnectFail.
            Thread.Sleep(2000);
            if (ConnectFail != null) ConnectFail();
        }

        /// <summary>
        /// 关闭连接，丢弃未应答的回调
        /// </summary>
        public void Close()
        {
            lock (sync)
            {
                connected = false;
                // Requests still waiting for a reply never get their callbacks once cleared.
                callbacks.Clear();
                if (client != null)
                {
                    client.Close();
                    client = null;
                }
            }
        }

        /// <summary>
        /// 发送请求；应答到达时在线程池上回调一次（绝不在本方法内回调）；发不出去时抛出 IOException
        /// </summary>
        public void FuncSend(string content, string timestamp, DataReceive callback)
        {
            lock (sync)
            {
                // Registered before writing so a reply that arrives before Write returns still
                // finds its callback.
                callbacks[timestamp] = callback;
            }
            if (!Write(JsonConvert.SerializeObject(new { t = "req", ts = timestamp, c = content })))
            {
                lock (sync)
                {
                    callbacks.Remove(timestamp);
                }
                // Write has already raised SendFail by the time this is thrown.
                throw new IOException("网络连接中断，请求未能发出");
            }
        }

        /// <summary>
        /// 发送心跳；超过15秒没有心跳应答时触发一次 HeartStop
        /// </summary>
        public void HeartBeat()
        {
            bool stop = false;
            lock (sync)
            {
                if (connected)
                {
                    // The first call after connecting only starts the clock. Example: seeded at 0
                    // s with no hb reply since, a call at 16 s exceeds 15 and raises HeartStop.
                    // Later calls stay quiet until a reply resets the flag.
                    if (lastBeatReply == null)
                    {
                        lastBeatReply = DateTime.Now;
                    }
                    else if (!heartStopped && (DateTime.Now - lastBeatReply.Value).TotalSeconds > HeartStopSeconds)
                    {
                        heartStopped = stop = true;
                    }
                }
            }
            // Raised outside the lock so handlers do not hold up the receive thread.
            if (stop && HeartStop != null) HeartStop();
            // The heartbeat is written even after HeartStop; if the connection is down, Write
            // raises SendFail.
            Write("{\"t\":\"hb\"}");
        }

        private bool Write(string line)
        {
            try
            {
                lock (sync)
                {
                    // A closed connection goes through the same failure path as a write error.
                    if (!connected) throw new IOException("not connected");
                    writer.WriteLine(line);
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure marks the connection down and raises SendFail outside the lock.
                lock (sync)
                {
                    connected = false;
                }
                if (SendFail != null) SendFail();
                return false;
            }
        }

        private void Receive(TcpClient tcp)
        {
            try
            {
                StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
                string line;
                // ReadLine returns null when the server closes the stream.
                while ((line = reader.ReadLine()) != null)
                {
                    try
                    {
                        // A malformed line, or a handler that throws on this thread, skips only
                        // that line.
                        Dispatch(JObject.Parse(line));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (sync)
            {
                // Only the current connection clears the flag. A thread left over from a replaced
                // socket must not mark the new connection down.
                if (client == tcp) connected = false;
            }
        }

        private void Dispatch(JObject message)
        {
            switch ((string)message["t"])
            {
                case "resp":
                    DataReceive callback;
                    lock (sync)
                    {
                        string ts = (string)message["ts"];
                        // A reply with no timestamp, or one whose callback was removed by Close,
                        // is dropped.
                        if (ts == null || !callbacks.TryGetValue(ts, out callback)) return;
                        // Removed under the lock, so each callback runs at most once even if the
                        // server repeats a reply.
                        callbacks.Remove(ts);
                    }
                    ReceiveData data = new ReceiveData { Data = (string)message["d"] };
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        try
                        {
                            callback(data);
                        }
                        catch (Exception)
                        {
                        }
                    });
                    break;
                case "hb":
                    lock (sync)
                    {
                        lastBeatReply = DateTime.Now;
                        // A reply clears the stop flag, so a later silence can raise HeartStop
                        // again.
                        heartStopped = false;
                    }
                    if (HeartBeatRecv != null) HeartBeatRecv();
                    break;
                case "notice":
                    if (Notice != null) Notice((string)message["d"]);
                    break;
                case "relogin":
                    if (ReLoginOtherPlace != null) ReLoginOtherPlace((string)message["ip"]);
                    break;
                case "stop":
                    if (ServiceStop != null) ServiceStop();
                    break;
            }
        }
    }
}
