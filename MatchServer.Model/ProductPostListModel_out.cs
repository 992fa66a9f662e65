/*
 * Output row for a list of product postings. It differs from the detail model in naming its window
 * StartAskTime and EndAskTime and in leaving out the freeze and cancel fields.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;
    using Newtonsoft.Json;
    using System;

    public class ProductPostListModel_out : ModelOutBase
    {
        public int Id { get; set; }

        public string ProductName { get; set; }

        public string CategoryName { get; set; }

        public int ProductId { get; set; }

        public int AllCount { get; set; }

        public DateTime StartAskTime { get; set; }

        public DateTime EndAskTime { get; set; }

        public int AcceptAskType { get; set; }

        public int PerMinCount { get; set; }

        public int PerMaxCount { get; set; }

        public decimal Price { get; set; }

        public string Note { get; set; }

        public decimal PerMinLastMoney { get; set; }

        public decimal Charge { get; set; }

        /// <summary>
        /// Json.NET writes each public property under its C# name, for example StartAskTime.
        /// </summary>
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
