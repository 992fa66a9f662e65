/*
 * Output model for one line of a referrer commission breakdown, keyed by product and referral and
 * covering StartDate to EndDate. It declares no ToJson override, so it is serialized however
 * ModelOutBase does it.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;
    using System;

    public class ReferrerCommissionResultDetailModel_out : ModelOutBase
    {
        public int ProductId { get; set; }

        public string ProductName { get; set; }

        public int ReferralId { get; set; }

        public string ReferralName { get; set; }

        public string ReferralRealName { get; set; }

        public int Deep { get; set; }

        public int Type { get; set; }

        /// <summary>
        /// TypeName goes with the numeric Type as its display text.
        /// </summary>
        public string TypeName { get; set; }

        public decimal Rate { get; set; }

        public decimal Money { get; set; }

        public decimal CalculatedMoney { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }
}
