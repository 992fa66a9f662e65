/*
 * Checks the k-line and minute views inside the trade window. It sends the quick commands the
 * quick input box would send and reads the views' private fields by reflection. Quick looks up a
 * registered key and broadcasts it on the UI thread. SiteBars loads the expected bars directly
 * through KLineProcesser, and ShowDaily combines the two, waiting until the main pane holds as
 * many bars as were loaded. Depute places an order and blocks until the reply, so the trade tests
 * can move price and volume. The tests share one running program, and Dispose returns it to the
 * quote list after each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MatchServer.Model;
using MatchTrader.Frame;
using MatchTrader.Frame.Core;
using MatchTrader.Frame.Core.Klines;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The k-line and minute views as the trade window hosts them, driven by the quick commands
    /// the program broadcasts, against the stand-in's k-line site and trades.
    /// </summary>
    [Collection("App")]
    public class ChartTests : IDisposable
    {
        static GlobalSingleton Global { get { return GlobalSingleton.CreateInstance(); } }

        /// <summary>Back to the quote list, as the program starts.</summary>
        public void Dispose()
        {
            // LoginControl is set only by App.LogIn, after Login exists, so this check keeps
            // App.On from invoking before there is a form to invoke on.
            if (App.LoginControl != null && App.On(() => App.MainForm.Visible))
            {
                Quick("HQLB");
            }
        }

        static T Field<T>(object owner, string name)
        {
            return Field<T>(owner.GetType(), owner, name);
        }

        /// <summary>
        /// The declaring type is passed explicitly because GetField with these flags does not find
        /// private fields of a base class, and MainForm's runtime type may derive from
        /// MainFormFrame.
        /// </summary>
        static T Field<T>(Type type, object owner, string name)
        {
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static TradeContainerForm Container { get { return Field<TradeContainerForm>(typeof(MainFormFrame), App.MainForm, "TradeForm"); } }

        /// <summary>The k-line view's panes, main pane first.</summary>
        static List<Section> Panes { get { return Field<List<Section>>(Field<ProductKChartForm>(Container, "kChartForm"), "sections"); } }

        /// <summary>A quick command as the quick input box sends it (the key the program registered).</summary>
        static void Quick(string key)
        {
            // First with an exact Key match picks the entry registered under this key and throws
            // when there is none, which fails the test.
            App.On(() => GlobalEventSingleton.CreateInstance().BroadCast_QuickCommand(Global.GetQuickKey(key).First(k => k.Key == key)));
        }

        static List<KLineModel> SiteBars(int productId, int period)
        {
            List<KLineModel> bars;
            // The expected bars come straight from the loader, apart from whatever the view has
            // drawn.
            new KLineProcesser().LoadByNum(productId, period, 1000, out bars);
            Assert.NotEmpty(bars);
            return bars;
        }

        /// <summary>Shows the product's daily k-line and waits until it holds the site's bars.</summary>
        static List<KLineModel> ShowDaily(string code, int productId)
        {
            Quick(code);
            Quick("96");
            List<KLineModel> bars = SiteBars(productId, (int)PeriodType.D);
            // Only the counts are compared: the view counts as ready once its main pane holds as
            // many bars as the loader returned.
            Assert.True(App.WaitFor(() => Panes[0].KLineCollection.Count == bars.Count), "daily bars not shown");
            return bars;
        }

        [Fact]
        public void KChart_ShowsTheCurrentProductsBarsScaledToTheirRange()
        {
            App.LogIn();
            List<KLineModel> bars = ShowDaily("100001", 1);
            App.On(() =>
            {
                Section main = Panes[0];
                Assert.True(main.IsMain && main.ChartList.Any(c => c.Name == "KChart") && main.ChartList.Any(c => c.Name == "MA"));
                Assert.Contains(Panes.Skip(1), s => s.ChartList.Any(c => c.Name == "MACD"));
                Assert.Equal(bars.Last().time, main.KLineCollection.Last().time);
                // Only the last ShowKNum bars are on screen, so the range is checked against
                // those. MinValue may lie up to 5 below their lowest low and MaxValue up to 5
                // above their highest high; for example, a lowest low of 10.2 allows a MinValue
                // from 5.2 to 10.2.
                List<KLineModel> shown = bars.Skip(bars.Count - main.ShowKNum).ToList();
                Assert.InRange(main.MinValue, shown.Min(b => b.Low) - 5, shown.Min(b => b.Low));
                Assert.InRange(main.MaxValue, shown.Max(b => b.High), shown.Max(b => b.High) + 5);
                // ValueToY grows downward, so a higher price gets a smaller y.
                Assert.True(main.ValueToY(shown.Max(b => b.High)) < main.ValueToY(shown.Min(b => b.Low)));
            });
        }

        [Fact]
        public void AddChart_BollAddsTheBandsOnceToTheMainPane()
        {
            App.LogIn();
            ShowDaily("100001", 1);
            // The bands are removed first so the count starts at zero whatever came before; two
            // BOLL commands must still leave exactly one.
            App.On(() => Panes[0].RemoveChart("Bands"));
            Quick("BOLL");
            Quick("BOLL");
            Assert.Equal(1, App.On(() => Panes[0].ChartList.Count(c => c.Name == "Bands")));
            // Removed again, so later tests see the main pane without the bands.
            App.On(() => Panes[0].RemoveChart("Bands"));
        }

        [Fact]
        public void PeriodKey_ReloadsTheBarsOfThatPeriod()
        {
            App.LogIn();
            ShowDaily("100001", 1);
            Quick("97");
            List<KLineModel> weeks = SiteBars(1, (int)PeriodType.W);
            // The bar count and PeriodIndex 7 are both waited for, since the reload follows the
            // command rather than happening inside it.
            Assert.True(App.WaitFor(() => Panes[0].KLineCollection.Count == weeks.Count && Panes[0].PeriodIndex == 7), "weekly bars not shown");
            Assert.Equal((int)PeriodType.W, Global.CurrentPeroidIndex);
            Assert.Equal(weeks.Last().Close, App.On(() => Panes[0].KLineCollection.Last().Close));
            // Back to the daily period the other tests expect.
            Quick("96");
        }

        [Fact]
        public void Trade_OnTheStandInMovesTheLastBar()
        {
            App.LogIn();
            ShowDaily("200001", 3);
            bool exists;
            // Selling and then buying one lot at the cached last price adds volume while leaving
            // the close at that price.
            decimal price = Global.ProductPoolCache.GetProduct(3, out exists).Price;
            KLineModel before = App.On(() => Panes[0].KLineCollection.Last());
            // alice sells one of her lot and buys it back at the last price
            Depute(3, price, false);
            Depute(3, price, true);
            // The wait is on volume, not on the close, because the close is expected to stay the
            // same.
            Assert.True(App.WaitFor(() => Panes[0].KLineCollection.Last().Volume > before.Volume), "last bar did not move");
            KLineModel after = App.On(() => Panes[0].KLineCollection.Last());
            // An unchanged time means the trades updated the current bar rather than adding one,
            // and that bar's volume must equal the product's day total.
            Assert.Equal(before.time, after.time);
            Assert.Equal(price, after.Close);
            Assert.Equal(Global.ProductPoolCache.GetProduct(3, out exists).DayAllTrade, after.Volume);
        }

        static void Depute(int productId, decimal price, bool isBuy)
        {
            var done = new ManualResetEvent(false);
            ResultModel_out result = null;
            var call = new FuncCall<DeputeModel_in, ResultModel_out>();
            // The reply may come after Call returns, so the event hands it to the test thread. The
            // assert waits up to ten seconds and reports the server's Msg when a reply came back
            // unsuccessful.
            call.FuncResult += r => { result = r; done.Set(); };
            Dictionary<string, string> errors;
            call.Call("Depute", new DeputeModel_in { ProductId = productId, Price = price, Count = 1, IsBuy = isBuy, IsDepute = true }, out errors);
            Assert.True(done.WaitOne(10000) && result.IsSucc, result == null ? "no reply" : result.Msg);
        }

        [Fact]
        public void MinuteChart_ShowsTodaysBarsAroundThePreviousClose_AndTakesTrades()
        {
            App.LogIn();
            Quick("200001");
            List<KLineModel> bars;
            decimal close = 0;
            // LoadMinute fills close by reference, and the view is expected to centre on it.
            new KLineProcesser().LoadMinute(3, Util.ToUnixTimp(DateTime.Now), out bars, ref close);
            Assert.NotEmpty(bars);
            Quick("FST");
            ProductMinuteForm view = Field<ProductMinuteForm>(Container, "minuteForm");
            Section main = Field<Section>(view, "mainSection");
            Section volume = Field<Section>(view, "volSection");
            // Centring means MaxValue + MinValue equals twice the close; for example, a close of
            // 100 with a range of 96 to 104.
            Assert.True(App.WaitFor(() => main.KLineCollection.Count == bars.Count && main.MaxValue + main.MinValue == 2 * close), "minute bars not shown");
            App.On(() =>
            {
                // The volume pane's top is the largest minute volume plus 1 percent; for example,
                // 500 gives 505.
                Assert.Equal(bars.Max(b => b.Volume) * 1.01m, volume.MaxValue);
                // the day from its first to its last bar fills the pane's width
                Assert.InRange(main.TimeToX(bars.First().time), main.Left, main.Left + main.AllKWidth);
                Assert.InRange(main.TimeToX(bars.Last().time), main.Left + main.Width - main.AllKWidth, main.Left + main.Width);
            });

            // a trade lands in the minute it was made; the volume pane recomputes from the last bar
            int minute = Util.ToUnixTimp(DateTime.Now) / 60 * 60;
            bool exists;
            decimal price = Global.ProductPoolCache.GetProduct(3, out exists).Price;
            Depute(3, price, false);
            Depute(3, price, true);
            // ComputeList is declared on ChartBase, so it is read there. The wait ends only when
            // the volume chart holds one computed entry per bar, meaning its recompute after the
            // trade has finished.
            var field = typeof(ChartBase).GetField("ComputeList", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(App.WaitFor(() => main.KLineCollection.Last().time >= minute
                && ((List<Dictionary<string, decimal>>)field.GetValue(volume.ChartList[0])).Count == volume.KLineCollection.Count), "trade not in the minute chart");
            Assert.Equal(price, App.On(() => main.KLineCollection.Last().Close));
        }
    }
}
