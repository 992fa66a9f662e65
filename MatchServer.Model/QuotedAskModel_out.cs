/*
 * Output model for a stored quoted ask. It repeats the input fields and adds Id, the submitting
 * customer's id and names, a status name, DealNote and CreateTime; ToJson serializes it with
 * Json.NET defaults.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;
    using Newtonsoft.Json;
    using System;

    public class QuotedAskModel_out : ModelOutBase
    {
        public int Id { get; set; }

        public int CustomerId { get; set; }

        public string CustomerName { get; set; }

        public string RealName { get; set; }

        public int ProductCategoryId { get; set; }

        public string ProductName { get; set; }

        public int Count { get; set; }

        public decimal MarketPrice { get; set; }

        public string Phone { get; set; }

        public int PostCount { get; set; }

        public decimal PostValue { get; set; }

        public string Material { get; set; }

        /// <summary>
        /// Status is carried as display text, not as a numeric code.
        /// </summary>
        public string StatusName { get; set; }

        public DateTime AskTime { get; set; }

        public string Note { get; set; }

        public string DealNote { get; set; }

        public DateTime CreateTime { get; set; }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
