/*
 * Start and end times of one trading session.
 */
using System;

namespace MatchTrader.Model
{
    /// <summary>
    /// 一段交易时间
    /// </summary>
    public class TradeDayModel
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
