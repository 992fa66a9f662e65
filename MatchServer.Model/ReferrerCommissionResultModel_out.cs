/*
 * Output model for a referrer commission summary over StartDate to EndDate: Money, three separate
 * money amounts, and SubMoney with its SubReason text.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;
    using System;

    public class ReferrerCommissionResultModel_out : ModelOutBase
    {
        public decimal Money { get; set; }

        public decimal TradeChargeMoney { get; set; }

        public decimal PostChargeMoney { get; set; }

        public decimal PostPriceMoney { get; set; }

        public decimal SubMoney { get; set; }

        public string SubReason { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }
}
