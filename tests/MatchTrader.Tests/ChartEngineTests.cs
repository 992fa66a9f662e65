/*
 * Builds Section panes directly, without any window, from generated bars and checks the numbers
 * the chart views use. Bars makes deterministic KLineModel lists, and Pane wraps them in a 600 by
 * 300 section with the named charts added. Tests then call ComputeData and ComputeDraw in that
 * order before reading the scale. The MVol test compares an incrementally updated pane with a
 * fresh full compute over the same bars, reading each chart's private ComputeList by reflection
 * through Values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MatchServer.Model;
using MatchServer.Model.Notices;
using MatchTrader.Frame.Core;
using MatchTrader.Frame.Core.Klines;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The chart engine rules the two chart views rest on: a pane's scale, the intraday volume
    /// pane's incremental update, and chart names as the layout file and the quick keys give them.
    /// </summary>
    public class ChartEngineTests
    {
        static List<KLineModel> Bars(int count, int step)
        {
            var list = new List<KLineModel>();
            for (int i = 0; i < count; i++)
            {
                // Closes cycle with periods 7 and 3, so they rise and fall; for example, i=4 gives
                // 20+4-0.5=23.5. High is always close+0.4 and Low is close-0.6.
                decimal close = 20m + i % 7 - i % 3 * 0.5m;
                // i*13%50 binds as (i*13)%50, so i=4 gives a volume of 100+2=102. The step sets
                // bar spacing in seconds.
                list.Add(new KLineModel { time = 1500000000 + i * step, Open = close - 0.2m, High = close + 0.4m, Low = close - 0.6m, Close = close, Volume = 100 + i * 13 % 50 });
            }
            return list;
        }

        static Section Pane(List<KLineModel> bars, params string[] charts)
        {
            var section = new Section(600, 300, 0, 0, 0, 0, 5, 5, 60) { HeadHight = 20 };
            section.KlineSafeCollection = new KlineSafeCollection();
            section.KlineSafeCollection.Set(bars);
            foreach (string chart in charts)
            {
                // Each named chart must be accepted. An unknown or duplicate name fails here
                // rather than in a later assertion.
                Assert.Equal(AddChartResult.Success, section.AddChart(chart));
            }
            return section;
        }

        [Fact]
        public void ComputeRate_GivesCandleAndIndicatorPanesTheRangeOfTheirData()
        {
            List<KLineModel> bars = Bars(40, 86400);
            Section main = Pane(bars, "KChart");
            main.IsMain = true;
            // ComputeData(0) computes from the first bar. ComputeDraw then sets MinValue, MaxValue
            // and the scale that ValueToY uses.
            main.ComputeData(0);
            main.ComputeDraw();
            Assert.Equal(bars.Min(b => b.Low), main.MinValue);
            Assert.Equal(bars.Max(b => b.High), main.MaxValue);
            // 270 px (300 less offsets and legend) over the range: highs at the top, lows at the bottom
            Assert.Equal(25f, main.ValueToY(main.MaxValue));
            // Any value between the extremes falls between these two pixels in proportion.
            Assert.Equal(295f, main.ValueToY(main.MinValue));

            Section volume = Pane(bars, "VOL");
            volume.ComputeData(0);
            volume.ComputeDraw();
            // The volume pane's range starts at zero, not at the smallest bar volume.
            Assert.Equal(0m, volume.MinValue);
            Assert.Equal(bars.Max(b => b.Volume), volume.MaxValue);
        }

        [Fact]
        public void XToTime_GivesZeroOnACandlePaneWithNoBars()
        {
            Section pane = Pane(new List<KLineModel>(), "KChart");
            pane.ComputeData(0);
            // With no bars there is no time to map, and XToTime returns 0 instead of throwing.
            Assert.Equal(0, pane.XToTime(100));
        }

        [Fact]
        public void MVol_RecomputesFromTheLastBarAsAFullComputeDoes()
        {
            List<KLineModel> bars = Bars(30, 60);
            Section pane = Pane(bars, "MVol");
            pane.IsMinitue = true;
            pane.ComputeData(0);
            // Both trades come after the last bar, 10 s and 70 s later, with bars 60 s apart. The
            // asserts expect the first to add its 7 to bar 29 and the second to open bar 30,
            // giving 31 bars.
            var trades = new List<PriceItemModel>
            {
                new PriceItemModel { P = 21m, T = bars[29].time + 10, C = 7 },
                new PriceItemModel { P = 22m, T = bars[29].time + 70, C = 9 }
            };
            pane.KlineSafeCollection.ComputePrice(1, trades, (int)PeriodType.Unit);
            // ComputeData(29) recomputes from the last original bar onwards instead of from the
            // start.
            pane.ComputeData(29);

            Section full = Pane(pane.KlineSafeCollection.GetAll(), "MVol");
            full.IsMinitue = true;
            full.ComputeData(0);
            Assert.Equal(31, Values(full).Count);
            // The vol series of the incremental pane must equal that of a pane computed in full
            // from the same bars.
            Assert.Equal(Values(full).Select(d => d["vol"]), Values(pane).Select(d => d["vol"]));
            Assert.Equal(bars[29].Volume + 7, Values(pane)[29]["vol"]);
        }

        /// <summary>
        /// A layout is saved by chart Name and rebuilt through ChartFactory, and the quick keys
        /// send BOLL, DEM and VOL: every such name gives a chart whose Name gives it again.
        /// </summary>
        [Fact]
        public void ChartNames_RebuildTheSameChartAndQuickKeysProduceCharts()
        {
            string[] names = { "KChart", "MA", "ADX", "Bands", "StdDev", "SAR", "Env", "ASI", "MassIndex", "W_AD", "ATR",
                "CHV", "Dem", "DPO", "Bars", "Bulls", "Momentum", "MACD", "OsMA", "ROC", "RSI", "RVI", "Stoch", "WPR", "CCI",
                "AC", "Alligator", "Awesome", "KDJ", "Vol", "MVol", "Minute", "BOLL", "DEM", "VOL" };
            // The list holds layout-file spellings and the quick-key spellings BOLL, DEM and VOL.
            // The round trip checks that chart.Name, which can differ from the input, maps back to
            // the same type.
            foreach (string name in names)
            {
                ChartBase chart = ChartFactory.ProduceChart(name);
                Assert.True(chart != null, name);
                ChartBase again = ChartFactory.ProduceChart(chart.Name);
                Assert.True(again != null && again.GetType() == chart.GetType(), name + " → " + chart.Name);
            }

            Section pane = Pane(Bars(10, 86400), "KChart", "Bands");
            // BOLL yields a chart that counts as already present beside Bands, so the pane refuses
            // a second one.
            Assert.Equal(AddChartResult.AlreadyExist, pane.AddChart(ChartFactory.ProduceChart("BOLL")));
            pane.RemoveChart("KChart");
            pane.RemoveChart("Bands");
            // Charts are removed by their Name strings, after which the list is empty.
            Assert.Empty(pane.ChartList);
        }

        static List<Dictionary<string, decimal>> Values(Section section)
        {
            // ComputeList is non-public on ChartBase, so reflection reads the first chart's
            // computed rows. Renaming that field breaks these tests.
            var field = typeof(ChartBase).GetField("ComputeList", BindingFlags.NonPublic | BindingFlags.Instance);
            return (List<Dictionary<string, decimal>>)field.GetValue(section.ChartList[0]);
        }
    }
}
