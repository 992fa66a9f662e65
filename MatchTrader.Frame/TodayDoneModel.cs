/*
 * Plain data holder for one executed trade record: number, creation time, product code and name,
 * trade type, done price, count, sell profit, cost price and charge.
 */
using System;

namespace MatchTrader.Frame
{
    internal class TodayDoneModel
    {
        public string No { get; set; }

        public DateTime SysCreateTime { get; set; }

        public string ProductCode { get; set; }

        public string ProductName { get; set; }

        public string TradeType { get; set; }

        public decimal DonePrice { get; set; }

        public int Count { get; set; }

        public decimal SellProfit { get; set; }

        public decimal CostPrice { get; set; }

        public decimal Charge { get; set; }
    }
}
