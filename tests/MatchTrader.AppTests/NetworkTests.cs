using System;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using MatchTrader.Frame;
using MatchTrader.Frame.Core;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The trade window's status bar: the server clock (job 10) and the network icon with
    /// reconnect and relogin (job 11).
    /// </summary>
    [Collection("App")]
    public class NetworkTests
    {
        static StatusStrip Strip()
        {
            return App.On(() => App.Find<StatusStrip>(App.MainForm, "statusStrip1"));
        }

        /// <summary>
        /// The field is looked up on TradeContainerForm itself, so the form passed must be that
        /// type; the write runs inside App.On, like every other access to the window here.
        /// </summary>
        static void SetField(Form form, string name, object value)
        {
            App.On(() => typeof(TradeContainerForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value));
        }

        /// <summary>
        /// Polls for up to 10 seconds until the label's text parses to within 3 seconds of time;
        /// for example, 12:00:02 against 12:00:00 passes.
        /// </summary>
        static bool ClockShows(ToolStripItem clock, DateTime time)
        {
            return App.WaitFor(() => Math.Abs((DateTime.Parse(clock.Text) - time).TotalSeconds) < 3, 10000);
        }

        /// <summary>
        /// The stand-in's clock is this machine's, so the window's offset is first set an hour off;
        /// the next fetch of "ServerTime" must bring the clock back to the stand-in's time.
        /// </summary>
        internal static bool ClockComesBackToTheStandInsTime()
        {
            StatusStrip strip = Strip();
            Form container = App.On(() => strip.FindForm());
            ToolStripItem clock = strip.Items["toolStripStatusLabel6"];
            // With the last check set to now and the offset set to 3600 seconds, the label should
            // read one hour ahead of this machine.
            SetField(container, "lastCheckTime", DateTime.Now);
            SetField(container, "subSecond", 3600.0);
            Assert.True(ClockShows(clock, DateTime.Now.AddHours(1)));
            // A last check this far in the past makes a fetch of ServerTime due, and that fetch
            // should bring the offset back.
            SetField(container, "lastCheckTime", new DateTime(1970, 1, 1));
            return ClockShows(clock, DateTime.Now);
        }

        [Fact]
        public void ServerClock_ShowsTheStandInsTime()
        {
            App.LogIn();
            Assert.True(ClockComesBackToTheStandInsTime());
        }

        static Image Resource(string name)
        {
            // The resources class and its properties are not public, so the icons are read by
            // reflection and compared by reference with the button's image.
            return (Image)typeof(TradeContainerForm).Assembly.GetType("MatchTrader.Frame.Properties.Resources")
                .GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void Network_DropShowsDisconnectedAndRefusesTrading_ThenReconnectsAndRelogsIn()
        {
            App.LogIn();
            GlobalSingleton global = GlobalSingleton.CreateInstance();
            ToolStripItem icon = Strip().Items["toolStripDropDownButton1"];
            Image connected = Resource("NetConnect"), stopped = Resource("NetStop");
            Assert.Same(connected, App.On(() => icon.Image));
            string signStr = global.SignStr;

            // Dropped by the stand-in, with nothing answering at the server's address for a while.
            Server[] hosts = GlobalSingleton.ServerHost;
            // Port 0 lets the system pick a free port; the listener is stopped at once, so no one
            // answers at that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            GlobalSingleton.ServerHost = new[] { new Server { Host = "127.0.0.1", Port = ((IPEndPoint)probe.LocalEndpoint).Port } };
            probe.Stop();
            try
            {
                App.StandIn.Command("drop alice");
                // Waits until both the icon and the online flag show the drop.
                Assert.True(App.WaitFor(() => icon.Image == stopped && !global.IsOnLine));
                // The buy click brings up a message box, so it goes through Dialogs.Post and the
                // box is answered afterwards.
                Dialogs.Post(() => App.Find<Button>(App.Find<BuySellControl>(App.MainForm, "buySellControl_buy"), "button_trade").PerformClick());
                Assert.Equal("您的系统已经断开连接，请等待自动连接或者退出重新登录!", Dialogs.Answer());
            }
            finally
            {
                GlobalSingleton.ServerHost = hosts;
            }

            Assert.True(App.WaitFor(() => icon.Image == connected && global.IsOnLine, 30000));
            // A relogin should give a new sign string while keeping the same customer.
            Assert.NotEqual(signStr, global.SignStr);
            Assert.Equal(1001, global.CustomerId);
            Assert.Contains("relogin alice from 127.0.0.1", App.StandIn.Printed());
        }
    }
}
