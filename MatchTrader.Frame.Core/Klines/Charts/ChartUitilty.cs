/*
 * Shared moving-average helpers used by the chart classes, all static and holding no state. The
 * list overloads return one average per input element. The EMA variants seed with the first value
 * and apply the weight 2/(period+1), while the SMA variants grow a running mean until a full
 * window and then slide it. The index overloads return a single value at index: the EMA ones
 * replay the recurrence from element 0, and the SMA, SMA_MEDIAN and SMMA ones average a trailing
 * window shortened near the start. Callers pass an index inside the list and a positive period.
 */
using System.Collections.Generic;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    class ChartUitilty
    {
        /// <summary>
        /// 计算EMA的差值
        /// </summary>
        /// <param name="minuends"></param>
        /// <param name="subtrahends"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static List<decimal> EMA_SUB(List<decimal> minuends, List<decimal> subtrahends, int period)
        {
            List<decimal> emaList = new List<decimal>();
            // Each step smooths the difference minuends[i] - subtrahends[i], seeded with the first
            // difference. subtrahends must be at least as long as minuends, and an empty minuends
            // gives an empty list.
            for (int i = 0; i < minuends.Count; i++)
            {
                if (i == 0)
                {
                    emaList.Add(minuends[0] - subtrahends[0]);
                    continue;
                }
                emaList.Add((((minuends[i] - subtrahends[i]) * 2m) + ((period - 1) * emaList[i - 1])) / (period + 1));
            }
            return emaList;
        }
        /// <summary>
        /// 获取EMA值
        /// </summary>
        /// <param name="values"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static List<decimal> EMA(List<decimal> values, int period)
        {
            List<decimal> emaList = new List<decimal>();
            for (int i = 0; i < values.Count; i++)
            {
                if (i == 0)
                {
                    emaList.Add(values[0]);
                    continue;
                }
                // The new value weighs 2/(period+1). For period 3, a previous EMA of 10 and a
                // value of 14 give (28 + 2*10) / 4 = 12.
                emaList.Add(((values[i] * 2m) + ((period - 1) * emaList[i - 1])) / (period + 1));
            }
            return emaList;
        }

        public static List<decimal> EMA(List<KLineModel> kCollection, int period)
        {
            List<decimal> emaList = new List<decimal>();
            for (int i = 0; i < kCollection.Count; i++)
            {
                if (i == 0)
                {
                    // Same recurrence applied to candle closes, seeded with the first close.
                    emaList.Add(kCollection[0].Close);
                    continue;
                }
                emaList.Add(((kCollection[i].Close * 2m) + ((period - 1) * emaList[i - 1])) / (period + 1));
            }
            return emaList;
        }

        /// <summary>
        /// 获取index 位置的EMA
        /// </summary>
        /// <param name="kCollection"></param>
        /// <param name="period"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static decimal EMA(List<KLineModel> kCollection, int period, int index)
        {
            decimal ema = 0;
            if (index == 0)
            {
                ema = kCollection[0].Close;
            }
            else
            {
                decimal lastValue = kCollection[0].Close;
                // There is no cache: the recurrence is replayed from element 0 up to index. The
                // result matches entry index of the list overload, at a cost proportional to
                // index.
                for (int i = 1; i <= index; i++)
                {
                    lastValue = ((kCollection[i].Close * 2m) + ((period - 1) * lastValue)) / (period + 1);
                }
                ema = lastValue;
            }
            return ema;
        }

        /// <summary>
        /// 获取index 位置的EMA
        /// </summary>
        /// <param name="values"></param>
        /// <param name="period"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static decimal EMA(List<decimal> values, int period, int index)
        {
            decimal ema = 0;
            if (index == 0)
            {
                ema = values[0];
            }
            else
            {
                // Same replay over a decimal list, seeded with values[0]. index must be inside the
                // list.
                decimal lastValue = values[0];
                for (int i = 1; i <= index; i++)
                {
                    lastValue = ((values[i] * 2m) + ((period - 1) * lastValue)) / (period + 1);
                }
                ema = lastValue;
            }
            return ema;
        }

        /// <summary>
        /// 获取序列SMA
        /// </summary>
        /// <param name="kcollection"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static List<decimal> SMA(List<KLineModel> kcollection, int period)
        {
            List<decimal> smaList = new List<decimal>();
            for (int i = 0; i < kcollection.Count; i++)
            {
                if (i == 0)
                {
                    smaList.Add(kcollection[0].Close);
                    continue;
                }
                // Before a full window the running mean is extended: the previous mean times i,
                // plus the new close, divided by i + 1.
                if (i < period)
                {
                    smaList.Add(((smaList[i - 1] * i) + kcollection[i].Close) / (i + 1));
                    continue;
                }
                // After that the window slides, with the oldest close out and the new one in.
                // Closes 1, 2, 3, 4 with period 3 give 1, 1.5, 2, then (2*3 - 1 + 4) / 3 = 3.
                smaList.Add((((smaList[i - 1] * period) - kcollection[i - period].Close) + kcollection[i].Close) / period);
            }
            return smaList;
        }

        /// <summary>
        /// 获取序列SMA
        /// </summary>
        /// <param name="list"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static List<decimal> SMA(List<decimal> list, int period)
        {
            List<decimal> smaList = new List<decimal>();
            for (int i = 0; i < list.Count; i++)
            {
                if (i == 0)
                {
                    smaList.Add(list[0]);
                    continue;
                }
                // Same growing-then-sliding mean over plain values, used for example by the ATR
                // buffer.
                if (i < period)
                {
                    smaList.Add(((smaList[i - 1] * i) + list[i]) / (i + 1));
                    continue;
                }
                smaList.Add((((smaList[i - 1] * period) - list[i - period]) + list[i]) / period);
            }
            return smaList;
        }
        /// <summary>
        /// 获取SMA,给定index位置的SMA
        /// </summary>
        /// <param name="list"></param>
        /// <param name="period"></param>
        /// <param name="index"></param>
        public static decimal SMA(List<decimal> list, int period, int index)
        {
            decimal sma = 0;
            // The window holds up to period values ending at index and is cut at 0. The divisor is
            // its length, so period 5 at index 2 averages three values.
            int start = index - period + 1;
            start = start < 0 ? 0 : start;
            decimal sum = 0m;
            for (int i = start; i <= index; i++)
            {
                sum = sum + list[i];
            }
            int divisor = 1;
            // period must be at least 1. With 0 the divisor becomes 0 and decimal division throws
            // DivideByZeroException.
            if (index < period - 1)
            {
                divisor = index + 1;
            }
            else
            {
                divisor = period;
            }
            sma = sum / divisor;
            return sma;
        }

        /// <summary>
        /// 获取SMA,给定index位置的SMA
        /// </summary>
        /// <param name="kcollection"></param>
        /// <param name="period"></param>
        /// <param name="index"></param>
        public static decimal SMA(List<KLineModel> kcollection, int period, int index)
        {
            decimal sma = 0;
            // Same trailing-window rule as the decimal overload, applied to closes.
            int start = index - period + 1;
            start = start < 0 ? 0 : start;
            decimal sum = 0m;
            for (int i = start; i <= index; i++)
            {
                sum = sum + kcollection[i].Close;
            }
            int divisor=1;
            if (index < period - 1)
            {
                divisor = index + 1;
            }
            else
            {
                divisor = period;
            }
            sma = sum / divisor;
            return sma;
        }

        /// <summary>
        /// 获取中间价SMA
        /// </summary>
        /// <param name="kcollection"></param>
        /// <param name="period"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static decimal SMA_MEDIAN(List<KLineModel> kcollection, int period, int index)
        {
            decimal sma = 0;
            int start = index - period + 1;
            start = start < 0 ? 0 : start;
            decimal sum = 0m;
            for (int i = start; i <= index; i++)
            {
                // Averages the median price (high+low)/2 instead of the close.
                sum = sum + ((kcollection[i].High + kcollection[i].Low) / 2);
            }
            int divisor = 1;
            if (index < period - 1)
            {
                divisor = index + 1;
            }
            else
            {
                divisor = period;
            }
            sma = sum / divisor;
            return sma;
        }

        /// <summary>
        ///  SMMA,给定index位置的SMMA
        /// </summary>
        /// <param name="list"></param>
        /// <param name="period"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static decimal SMMA(List<decimal> list, int period, int index)
        {
            decimal value = 0;
            decimal lastSma = 0;
            int start = index - period + 1;
            start = start < 0 ? 0 : start;
            decimal sum = 0m;
            for (int i = start; i <= index; i++)
            {
                sum = sum + list[i];
            }
            int divisor = 1;
            if (index < period - 1)
            {
                divisor = index + 1;
            }
            else
            {
                divisor = period;
            }
            lastSma = sum / divisor;
            // The window mean is taken out of the sum and the value at index added again, then
            // divided by the same divisor. Values 3, 6, 9 with period 3 at index 2 give sum 18 and
            // mean 6, so the result is (18 - 6 + 9) / 3 = 7.
            value = (sum - lastSma + list[index]) / divisor;
            return value;

        }

    }
}
