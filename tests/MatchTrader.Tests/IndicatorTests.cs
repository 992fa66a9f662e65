using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MatchServer.Model;
using MatchTrader.Frame.Core;
using MatchTrader.Frame.Core.Klines;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The indicator charts against their standard definitions, each computed through
    /// Section.AddChart and ComputeData(0) on a fixed series of 40 bars, with default parameters
    /// (where a case varies the bars, a parameter or the start, it says so).
    /// EMA(p) below is always seeded with the first value: e[0] = x[0], e[i] = a·x[i] + (1 − a)·e[i−1],
    /// a = 2/(p+1). SMA(p) at i is the mean of the last p values, of i+1 values while i &lt; p−1.
    /// </summary>
    public class IndicatorTests
    {
        const int Count = 40;
        static readonly List<KLineModel> Bars = MakeBars();
        static readonly decimal[] H = Bars.Select(b => b.High).ToArray();
        static readonly decimal[] L = Bars.Select(b => b.Low).ToArray();
        static readonly decimal[] C = Bars.Select(b => b.Close).ToArray();

        static List<KLineModel> MakeBars()
        {
            var list = new List<KLineModel>();
            decimal prev = 50m;
            for (int i = 0; i < Count; i++)
            {
                decimal close = Math.Round((decimal)(50 + 8 * Math.Sin(i * 0.45) + 0.15 * i) + (i * 7 % 5) * 0.2m, 2);
                decimal open = i == 0 ? close - 0.3m : prev + ((i * 3 % 4) - 1.5m) * 0.2m;
                list.Add(new KLineModel
                {
                    time = 1500000000 + i * 60,
                    Open = open,
                    Close = close,
                    High = Math.Max(open, close) + 0.1m + (i * 5 % 3) * 0.25m + (i == 1 ? 1m : 0m),
                    Low = Math.Min(open, close) - 0.1m - (i * 11 % 4) * 0.2m,
                    Volume = 1000 + i * 137 % 700
                });
                prev = close;
            }
            return list;
        }

        /// <summary>A fresh section holding the bars (the fixed series by default) and one chart, computed from bar 0.</summary>
        static ChartBase Chart(string name, List<KLineModel> bars = null)
        {
            var section = new Section(800, 400, 0, 0, 0, 0, 0, 0, 0);
            section.KlineSafeCollection = new KlineSafeCollection();
            section.KlineSafeCollection.Set(bars ?? Bars);
            Assert.Equal(AddChartResult.Success, section.AddChart(name));
            section.ComputeData(0);
            return section.ChartList.Last();
        }

        /// <summary>The chart's per-bar values (ChartBase.ComputeList), one dictionary per bar.</summary>
        static List<Dictionary<string, decimal>> Values(ChartBase chart)
        {
            var field = typeof(ChartBase).GetField("ComputeList", BindingFlags.NonPublic | BindingFlags.Instance);
            var list = (List<Dictionary<string, decimal>>)field.GetValue(chart);
            Assert.Equal(Count, list.Count);
            return list;
        }

        static decimal[] Ema(decimal[] x, int p)
        {
            var e = new decimal[x.Length];
            decimal a = 2m / (p + 1);
            for (int i = 0; i < x.Length; i++) e[i] = i == 0 ? x[0] : a * x[i] + (1 - a) * e[i - 1];
            return e;
        }

        static decimal Sma(decimal[] x, int p, int i)
        {
            int from = Math.Max(0, i - p + 1);
            decimal sum = 0;
            for (int j = from; j <= i; j++) sum += x[j];
            return sum / (i - from + 1);
        }

        static void Near(decimal expected, decimal actual, string what, int bar)
        {
            decimal tolerance = 1e-9m * Math.Max(1m, Math.Abs(expected));
            Assert.True(Math.Abs(expected - actual) <= tolerance,
                string.Format("{0} at bar {1}: expected {2}, got {3}", what, bar, expected, actual));
        }

        [Fact]
        public void MA_IsTheMeanOfTheLastNCloses()
        {
            var v = Values(Chart("MA"));
            foreach (int n in new[] { 5, 10, 20, 60 })
            {
                for (int i = 0; i < Count; i++) Near(Sma(C, n, i), v[i]["MA" + n], "MA" + n, i);
            }
        }

        [Fact]
        public void BandsAndStdDev_MeasureDeviationFromTheCurrentMiddleLine()
        {
            var bands = Values(Chart("Bands"));
            var stdDev = Values(Chart("StdDev"));
            const int n = 20;
            for (int i = n - 1; i < Count; i++)
            {
                // σ = √(Σ (C[j] − SMA20[i])² / 20) over j = i−19..i
                decimal mid = Sma(C, n, i), sumSq = 0;
                for (int j = i - n + 1; j <= i; j++) sumSq += (C[j] - mid) * (C[j] - mid);
                decimal sigma = (decimal)Math.Sqrt((double)(sumSq / n));
                Near(mid, bands[i]["middle"], "Bands middle", i);
                Near(mid + 2 * sigma, bands[i]["up"], "Bands up", i);
                Near(mid - 2 * sigma, bands[i]["down"], "Bands down", i);
                Near(sigma, stdDev[i]["StdDev"], "StdDev", i);
            }
        }

        [Fact]
        public void OsMA_IsMacdMinusItsSignal()
        {
            ChartBase chart = Chart("OsMA");
            var v = Values(chart);
            string key = chart.ResultList[0].Name;
            decimal[] fast = Ema(C, 12), slow = Ema(C, 26);
            decimal[] macd = fast.Select((f, i) => f - slow[i]).ToArray();
            decimal[] signal = Ema(macd, 9);
            for (int i = 0; i < Count; i++) Near(macd[i] - signal[i], v[i][key], "OsMA", i);
        }

        [Fact]
        public void CCI_UsesTheMeanOfTypicalPrices()
        {
            var v = Values(Chart("CCI"));
            const int n = 14;
            decimal[] tp = Bars.Select(b => (b.High + b.Low + b.Close) / 3).ToArray();
            for (int i = n - 1; i < Count; i++)
            {
                // CCI = (TP[i] − SMA14(TP)) / (0.015 · mean |TP[j] − SMA14(TP)|)
                decimal mean = Sma(tp, n, i), meanDev = 0;
                for (int j = i - n + 1; j <= i; j++) meanDev += Math.Abs(tp[j] - mean) / n;
                Near((tp[i] - mean) / (0.015m * meanDev), v[i]["CCI"], "CCI", i);
            }
        }

        [Fact]
        public void MomentumRocAndChaikin_LookBackNBars()
        {
            var momentum = Values(Chart("Momentum"));
            var roc = Values(Chart("ROC"));
            var chv = Values(Chart("CHV"));
            decimal[] rocRef = new decimal[Count];
            decimal[] range = Bars.Select(b => b.High - b.Low).ToArray();
            decimal[] emaRange = Ema(range, 10);
            for (int i = 0; i < Count; i++)
            {
                // The reference bar is N back, clamped at bar 0 for the first bars.
                int m = Math.Max(0, i - 14), r = Math.Max(0, i - 12), h = Math.Max(0, i - 10);
                Near(C[i] * 100 / C[m], momentum[i]["Momentum"], "Momentum", i);
                rocRef[i] = (C[i] - C[r]) / C[r] * 100;
                Near(rocRef[i], roc[i]["ROC"], "ROC", i);
                Near(Sma(rocRef, 6, i), roc[i]["ROCMA"], "ROCMA", i);
                Near((emaRange[i] - emaRange[h]) / emaRange[h] * 100, chv[i]["CHV"], "CHV", i);
            }
        }

        [Fact]
        public void CHV_IsZeroWhileTheRangeItComparesWithIsZero()
        {
            // A first bar that trades at one price has no range, so the smoothed range at the
            // comparison point is 0 up to bar 10; from bar 11 it includes bar 1.
            var bars = MakeBars();
            bars[0].High = bars[0].Low = bars[0].Open = bars[0].Close;
            var chv = Values(Chart("CHV", bars));
            decimal[] emaRange = Ema(bars.Select(b => b.High - b.Low).ToArray(), 10);
            for (int i = 0; i < Count; i++)
            {
                int h = Math.Max(0, i - 10);
                Near(i <= 10 ? 0 : (emaRange[i] - emaRange[h]) / emaRange[h] * 100, chv[i]["CHV"], "CHV", i);
            }
        }

        [Fact]
        public void MassIndex_SumsTheEmaRatioOverNineBars()
        {
            var v = Values(Chart("MassIndex"));
            decimal[] e1 = Ema(Bars.Select(b => b.High - b.Low).ToArray(), 9);
            decimal[] e2 = Ema(e1, 9);
            decimal[] ratio = e1.Select((e, i) => e2[i] == 0 ? 0 : e / e2[i]).ToArray();
            for (int i = 0; i < Count; i++)
            {
                decimal sum = 0;
                for (int j = Math.Max(0, i - 8); j <= i; j++) sum += ratio[j];
                Near(sum, v[i]["MassIndex"], "MassIndex", i);
            }
            Assert.InRange(v[Count - 1]["MassIndex"], 7m, 11m);
        }

        [Fact]
        public void MACD_DeaIsTheEmaOfDiffSeededWithDiff0()
        {
            var v = Values(Chart("MACD"));
            decimal[] shortEma = Ema(C, 12), longEma = Ema(C, 26);
            decimal[] diff = shortEma.Select((s, i) => s - longEma[i]).ToArray();
            decimal[] dea = Ema(diff, 9);
            for (int i = 0; i < Count; i++)
            {
                Near(diff[i], v[i]["DIFF"], "DIFF", i);
                Near(dea[i], v[i]["DEA"], "DEA", i);
                Near(2 * (diff[i] - dea[i]), v[i]["MACD"], "MACD", i);
            }
        }

        [Fact]
        public void ADX_CountsDirectionalMovementFromBar1()
        {
            var v = Values(Chart("ADX"));
            decimal[] plus = new decimal[Count], minus = new decimal[Count];
            for (int i = 1; i < Count; i++)
            {
                // +DM = H[i] − H[i−1], −DM = L[i−1] − L[i]; negatives are 0, only the larger one
                // counts (both 0 when equal); each as a percentage of the true range.
                decimal up = Math.Max(0, H[i] - H[i - 1]), down = Math.Max(0, L[i - 1] - L[i]);
                if (up == down) up = down = 0;
                else if (up < down) up = 0;
                else down = 0;
                decimal tr = Math.Max(H[i] - L[i], Math.Max(Math.Abs(H[i] - C[i - 1]), Math.Abs(L[i] - C[i - 1])));
                plus[i] = tr == 0 ? 0 : 100 * up / tr;
                minus[i] = tr == 0 ? 0 : 100 * down / tr;
            }
            Assert.NotEqual(0m, plus[1] + minus[1]);
            decimal[] diPlus = Ema(plus, 14), diMinus = Ema(minus, 14);
            decimal[] dx = diPlus.Select((p, i) =>
                p + diMinus[i] == 0 ? 0 : 100 * Math.Abs(p - diMinus[i]) / (p + diMinus[i])).ToArray();
            decimal[] adx = Ema(dx, 14);
            Assert.NotEqual(0m, v[1]["DI+"] + v[1]["DI-"]);
            for (int i = 0; i < Count; i++)
            {
                Near(diPlus[i], v[i]["DI+"], "DI+", i);
                Near(diMinus[i], v[i]["DI-"], "DI-", i);
                Near(adx[i], v[i]["ADX"], "ADX", i);
            }
        }

        /// <summary>
        /// Computes the chart over all bars but the last, then adds the last bar and resumes at it, as a
        /// view does when a new bar arrives: every value must be that of a full compute over all bars.
        /// </summary>
        static void ResumesAsAFullCompute(string name)
        {
            ChartBase resumed = Chart(name, Bars.Take(Count - 1).ToList());
            resumed.Parent.KlineSafeCollection.Set(Bars);
            resumed.Parent.ComputeData(Count - 1);
            var full = Values(Chart(name));
            for (int i = 0; i < Count; i++)
            {
                foreach (var value in full[i]) Near(value.Value, Values(resumed)[i][value.Key], name + " " + value.Key, i);
            }
        }

        [Fact]
        public void ADXAndSAR_ResumedAtANewBarGiveTheValuesOfAFullCompute()
        {
            ResumesAsAFullCompute("ADX");
            ResumesAsAFullCompute("SAR");
        }

        [Fact]
        public void SAR_FactorGrowsByTheStepUpToTheMaximum()
        {
            // Long, the SAR moves the factor's share of the way toward the previous low, short toward
            // the previous high; the factor starts at the step and grows by it a bar up to 0.2, and
            // starts again after a close crosses the SAR, which turns the direction. A step of 0.06
            // reaches 0.2 (not 0.24) within the trends of this series.
            ChartBase chart = Chart("SAR");
            chart.ParameterList[0].Value = 0.06m;
            chart.Compute(0);
            var v = Values(chart);
            decimal sar = L[0], af = 0;
            bool isLong = true;
            for (int i = 1; i < Count; i++)
            {
                af = Math.Min(af + 0.06m, 0.2m);
                sar += af * ((isLong ? L[i - 1] : H[i - 1]) - sar);
                Near(sar, v[i]["SAR"], "SAR", i);
                if (isLong ? C[i] < sar : C[i] > sar)
                {
                    isLong = !isLong;
                    af = 0;
                }
            }
        }

        /// <summary>Checks that a rising value is stored under the 上升 key and a falling one under 下降.</summary>
        static void RisingFallingLabels(ChartBase chart, decimal[] value)
        {
            var v = Values(chart);
            string up = chart.ResultList.Single(r => r.DisplayName == "上升").Name;
            string down = chart.ResultList.Single(r => r.DisplayName == "下降").Name;
            int rising = 0;
            for (int i = 1; i < Count; i++)
            {
                bool isRising = value[i] > value[i - 1];
                if (isRising && value[i] != 0) rising++;
                Near(isRising ? value[i] : 0, v[i][up], chart.Name + " 上升", i);
                Near(isRising ? 0 : value[i], v[i][down], chart.Name + " 下降", i);
            }
            Assert.True(rising > 3);
        }

        [Fact]
        public void ACAndAwesome_StoreRisingBarsUnderTheRisingLabel()
        {
            // AO = SMA5(median) − SMA34(median), median = (H + L) / 2; AC = AO − SMA5(AO)
            decimal[] median = Bars.Select(b => (b.High + b.Low) / 2).ToArray();
            decimal[] ao = Enumerable.Range(0, Count).Select(i => Sma(median, 5, i) - Sma(median, 34, i)).ToArray();
            decimal[] ac = Enumerable.Range(0, Count).Select(i => ao[i] - Sma(ao, 5, i)).ToArray();
            RisingFallingLabels(Chart("Awesome"), ao);
            RisingFallingLabels(Chart("AC"), ac);
        }

        [Fact]
        public void BarsAndBulls_ShowBearsAndBullsPower()
        {
            ChartBase bears = Chart("Bars"), bulls = Chart("Bulls");
            Assert.Equal("熊市力量", bears.DisplayName);
            Assert.Equal("牛市力量", bulls.DisplayName);
            decimal[] ema = Ema(C, 13);
            for (int i = 0; i < Count; i++)
            {
                Near(L[i] - ema[i], Values(bears)[i]["Bars"], "Bears power", i);
                Near(H[i] - ema[i], Values(bulls)[i]["Bulls"], "Bulls power", i);
            }
        }
    }
}
