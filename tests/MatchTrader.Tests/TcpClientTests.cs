/*
 * Drives TCPSingleton and FuncCall against a LoopbackPeer on a loopback port. Read returns the raw
 * request lines the client writes, and Send writes raw reply, notice and control lines back. Each
 * line is a JSON object whose t field picks its kind, and whose ts field ties a reply to its
 * request. ReadSigned checks each request's signature and key order, and Reply shapes a model as a
 * server answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Galnelix.Framework.WinFormMVC;
using MatchServer.Model;
using MatchTrader.Frame.Core;
using MatchTrader.NetCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// FuncCall and TCPSingleton against a loopback peer that plays the server's side of the wire.
    /// </summary>
    public class TcpClientTests : IDisposable
    {
        readonly LoopbackPeer peer = new LoopbackPeer { SkipHeartbeats = true };
        readonly GlobalSingleton global = GlobalSingleton.CreateInstance();
        readonly TCPSingleton tcp = TCPSingleton.CreateInstance();

        public TcpClientTests()
        {
            GlobalSingleton.ServerHost = new[] { new Server { Name = "peer", Host = "127.0.0.1", Port = peer.Port } };
        }

        public void Dispose()
        {
            tcp.Close();
            peer.Dispose();
        }

        void ConnectToPeer()
        {
            var connected = new ManualResetEventSlim();
            ConnectSuccHandler succ = () => connected.Set();
            tcp.ConnectSucc += succ;
            tcp.Connect();
            tcp.ConnectSucc -= succ;
            // This check runs right after Connect returns, so ConnectSucc is expected to be raised
            // inside Connect.
            Assert.True(connected.IsSet);
        }

        /// <summary>Checks the request line as the server does: values in wire order, '#', then the key.</summary>
        static Dictionary<string, string> ReadSigned(string line, string key)
        {
            JObject request = JObject.Parse(line);
            Assert.Equal("req", (string)request["t"]);
            string[] pairs = ((string)request["c"]).Split('&');
            var values = pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));
            // The signature is the MD5 of every value except Sys_Key, each followed by '#', in
            // wire order, then the key. For c = "a=1&b=2&Sys_Key=..." and key K, that is
            // MD5("1#2#K").
            string signed = string.Concat(pairs.Where(p => !p.StartsWith("Sys_Key=")).Select(p => p.Substring(p.IndexOf('=') + 1) + "#")) + key;
            Assert.Equal(Util.MD5(signed), values["Sys_Key"]);
            Assert.Equal((string)request["ts"], values["Sys_Timestamp"]);
            // Keys must already be in ordinal order on the wire. For example, IsBuy comes before
            // Price, which comes before Sys_Key, which comes before Sys_Timestamp.
            Assert.Equal(values.Keys.OrderBy(k => k, StringComparer.Ordinal), values.Keys);
            return values;
        }

        static string Reply(string ts, object model)
        {
            // The d field carries the model as a JSON string inside the outer JSON, so the model
            // is serialized twice.
            return JsonConvert.SerializeObject(new { t = "resp", ts = ts, d = JsonConvert.SerializeObject(model) });
        }

        [Fact]
        public void FuncCall_SignsTheRequestAndHandsTheReplyWithItsTimestampToFuncResult()
        {
            ConnectToPeer();
            global.UserName = "alice";
            global.PasswordMD5 = Util.MD5("123456");
            global.CustomerId = 0;
            var login = new FuncCall<LoginModel_in, LoginResultModel_out>();
            LoginResultModel_out result = null;
            var got = new ManualResetEventSlim();
            Dictionary<string, string> errors;
            // FuncResult is subscribed only after Call returns its timestamp. This works because
            // the peer does not reply until later in the test.
            string ts = login.Call("Login", new LoginModel_in(), out errors);
            login.FuncResult += r => { result = r; got.Set(); };
            // Before login, the signing key is the password MD5 and the customer id sent is 0.
            Dictionary<string, string> sent = ReadSigned(peer.Read(), global.PasswordMD5);
            Assert.Equal("Login", sent["Sys_Controller"]);
            Assert.Equal("0", sent["Sys_CustomerId"]);
            Assert.Equal("alice", sent["Sys_UserName"]);

            peer.Send(Reply(ts, new LoginResultModel_out { Timestamp = ts, IsSucc = true, CustomerId = 1001, SignStr = "S1GNSTR" }));
            Assert.True(got.Wait(5000));
            Assert.Equal("S1GNSTR", result.SignStr);

            // After login, requests carry the customer id and are signed with the sign string from
            // the login reply.
            global.CustomerId = 1001;
            global.SignStr = "S1GNSTR";
            new FuncCall<DeputeModel_in, ResultModel_out>().Call("Depute", new DeputeModel_in { ProductId = 3, IsDepute = true, IsBuy = false, Price = 12.50m, Count = 10 }, out errors);
            sent = ReadSigned(peer.Read(), "S1GNSTR");
            // A bool goes on the wire as lowercase false, and the decimal keeps its two decimal
            // places.
            Assert.Equal("false", sent["IsBuy"]);
            Assert.Equal("12.50", sent["Price"]);
        }

        [Fact]
        public void FuncCall_ErrorReplyReachesFuncErrorAndAnotherTimestampReachesNeither()
        {
            ConnectToPeer();
            global.CustomerId = 1001;
            global.SignStr = "S1GNSTR";
            var call = new FuncCall<ModelInBase, CustomerInfoModel_out>();
            int results = 0;
            var gotError = new ManualResetEventSlim();
            ErrorModel_out error = null;
            Dictionary<string, string> errors;
            string ts = call.Call("CustomerInfo", new ModelInBase(), out errors);
            call.FuncResult += r => results++;
            call.FuncError += e => { error = e; gotError.Set(); };
            Assert.NotNull(peer.Read());

            // The reply with a different timestamp is ignored, and only the matching one reaches
            // FuncError.
            peer.Send(Reply("other", new ErrorModel_out { Timestamp = "other", ErrorCode = "AUTH", ErrorMsg = "x" }));
            peer.Send(Reply(ts, new ErrorModel_out { Timestamp = ts, ErrorCode = "AUTH", ErrorMsg = "签名错误" }));
            Assert.True(gotError.Wait(5000));
            Assert.Equal("签名错误", error.ErrorMsg);
            // A second reply for the same timestamp must not reach FuncResult. The 300 ms sleep
            // gives it time to arrive before results is checked.
            peer.Send(Reply(ts, new CustomerInfoModel_out { Timestamp = ts, Money = "1" }));
            Thread.Sleep(300);
            Assert.Equal(0, results);
        }

        [Fact]
        public void SendFail_WhenNotConnected()
        {
            tcp.Close();
            int fails = 0;
            SendFailHandler onFail = () => fails++;
            tcp.SendFail += onFail;
            tcp.HeartBeat();
            // With no connection, HeartBeat raises SendFail, and FuncSend raises it too and then
            // throws IOException, which makes two failures.
            Assert.Throws<System.IO.IOException>(() => tcp.FuncSend("a=1", "ts", d => { }));
            tcp.SendFail -= onFail;
            Assert.Equal(2, fails);
        }

        [Fact]
        public void PeerLines_ReachNoticeHeartBeatReLoginAndServiceStop()
        {
            ConnectToPeer();
            var seen = new List<string>();
            var done = new ManualResetEventSlim();
            NoticeHandler notice = msg => seen.Add("notice " + msg);
            HeartBeartRecvHandler beat = () => seen.Add("hb");
            ReLoginOtherPlaceHandler relogin = ip => seen.Add("relogin " + ip);
            ServiceStopHandler stop = () => { seen.Add("stop"); done.Set(); };
            tcp.Notice += notice; tcp.HeartBeatRecv += beat; tcp.ReLoginOtherPlace += relogin; tcp.ServiceStop += stop;
            // The notice handler receives the d string as decoded from the JSON line, without
            // further parsing.
            peer.Send("{\"t\":\"notice\",\"d\":\"[{\\\"Key\\\":0,\\\"Value\\\":\\\"{}\\\"}]\"}");
            // The unparsable line is dropped without stopping the reader, because the later lines
            // still arrive, in order.
            peer.Send("not json");
            peer.Send("{\"t\":\"hb\"}");
            peer.Send("{\"t\":\"relogin\",\"ip\":\"10.0.0.9\"}");
            peer.Send("{\"t\":\"stop\"}");
            Assert.True(done.Wait(5000));
            tcp.Notice -= notice; tcp.HeartBeatRecv -= beat; tcp.ReLoginOtherPlace -= relogin; tcp.ServiceStop -= stop;
            Assert.Equal(new[] { "notice [{\"Key\":0,\"Value\":\"{}\"}]", "hb", "relogin 10.0.0.9", "stop" }, seen);
        }

        [Fact]
        public void AHeldReplyCallback_HoldsUpNeitherTheNextReplyNorTheHeartbeat()
        {
            ConnectToPeer();
            var release = new ManualResetEventSlim();
            var second = new ManualResetEventSlim();
            var beat = new ManualResetEventSlim();
            HeartBeartRecvHandler onBeat = () => beat.Set();
            tcp.HeartBeatRecv += onBeat;
            // The first callback blocks until release is set. The second reply and the heartbeat
            // get through only if a held callback does not stop later lines from being read.
            tcp.FuncSend("a=1", "t1", d => release.Wait(10000));
            tcp.FuncSend("a=2", "t2", d => second.Set());
            peer.Send("{\"t\":\"resp\",\"ts\":\"t1\",\"d\":\"{}\"}");
            peer.Send("{\"t\":\"resp\",\"ts\":\"t2\",\"d\":\"{}\"}");
            peer.Send("{\"t\":\"hb\"}");
            bool arrived = second.Wait(5000) && beat.Wait(5000);
            // release is set before the assertion, so the blocked callback ends even when the test
            // fails.
            release.Set();
            tcp.HeartBeatRecv -= onBeat;
            Assert.True(arrived);
        }

        [Fact]
        public void HeartStop_AfterThePeerStopsAnsweringHeartbeats()
        {
            ConnectToPeer();
            int stops = 0;
            HeartStopHandler onStop = () => stops++;
            tcp.HeartStop += onStop;
            tcp.HeartBeat();
            peer.Send("{\"t\":\"hb\"}");
            Thread.Sleep(8000);
            // Eight seconds after the only hb arrived, a heartbeat does not yet raise HeartStop.
            tcp.HeartBeat();
            Assert.Equal(0, stops);
            Thread.Sleep(8500);
            // After about 16.5 seconds without an hb, HeartBeat raises HeartStop. The call right
            // after it does not raise it again, so stops is exactly 1.
            tcp.HeartBeat();
            tcp.HeartBeat();
            tcp.HeartStop -= onStop;
            Assert.Equal(1, stops);
        }

        [Fact]
        public void Connect_FallsOverToTheNextServerAndStartsThereNextTime()
        {
            // Binding port 0 and stopping again gives a loopback port with nothing listening, so
            // connecting to the first server fails.
            var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            closed.Start();
            int closedPort = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            GlobalSingleton.ServerHost = new[]
            {
                new Server { Host = "127.0.0.1", Port = closedPort },
                new Server { Host = "127.0.0.1", Port = peer.Port },
            };
            // Connect is expected to move on to the peer, which then receives the request line
            // with ts t1.
            ConnectToPeer();
            tcp.FuncSend("a=1", "t1", d => { });
            Assert.Contains("\"ts\":\"t1\"", peer.Read());
        }
    }
}
