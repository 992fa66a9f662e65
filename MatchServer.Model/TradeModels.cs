/*
 * Declares trading request and reply models. Classes deriving from ModelInBase take input, and
 * several mark mandatory fields with Required. Classes deriving from ModelOutBase serialize
 * themselves whole through Json.NET in ToJson. Plain classes such as DeputeItem, DeputeModels and
 * KLineModel have no base class and carry only data. ManagementEventModel produces its JSON
 * through ToString instead.
 */
using System;
using System.Collections.Generic;
using Galnelix.Framework.WinFormMVC;
using Galnelix.Framework.WinFormMVC.Foundation;

namespace MatchServer.Model
{
    public class PickUpModel_in : ModelInBase
    {
        [Required]
        public int PositionId { get; set; }

        [Required]
        public int WarehouseId { get; set; }

        [Required]
        public int Count { get; set; }

        [Required]
        public DateTime PickTime { get; set; }
    }
    public class CancelDeputeModel_in : ModelInBase
    {
        [Required]
        public int DeputeId { get; set; }
    }
    public class DeputeItem
    {
        public decimal Price { get; set; }
        public int Count { get; set; }
        public int DeputeCount { get; set; }
    }
    /// <summary>
    /// Repeats Page and PageSize instead of deriving from PageModel_in, so it cannot be used where
    /// a PageModel_in is expected. CategoryId and Keyword have no Required attribute, and an unset
    /// CategoryId stays 0.
    /// </summary>
    public class CategoryIdKeywordModel_in : ModelInBase
    {
        [DisplayName("当前页")]
        [Required]
        public int Page { get; set; }

        [DisplayName("每页记录")]
        [Required]
        public int PageSize { get; set; }

        [DisplayName("分类")]
        public int CategoryId { get;set;}

        [DisplayName("关键字")]
        public string Keyword { get; set; }

    }

    public class CancelAllDeputeModel_in : ModelInBase
    {
        [Required]
        public int Type { get; set; }
    }
    public class DeputeModels
    {
        public int Count { get; set; }
        public decimal Price { get; set; }
    }
    /// <summary>
    /// Charges, average prices and CollectDate are strings, so their formatting comes from whoever
    /// fills the model; the counts stay ints.
    /// </summary>
    public class DoneTotalModel_out : Galnelix.Framework.WinFormMVC.ModelOutBase
    {
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public int BuyCount { get; set; }
        public string BuyCharge { get; set; }
        public string BuyAvgPrice { get; set; }
        public int SellCount { get; set; }
        public string SellCharge { get; set; }
        public string SellAvgPrice { get; set; }
        public int TotalCount { get; set; }
        public string TotalCharge { get; set; }
        public string CollectDate { get; set; }
        public override string ToJson()
        {            
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }


    /// <summary>
    /// Several ids arrive in one string; splitting it is left to the code that reads the model.
    /// </summary>
    public class IDsModel_in:ModelInBase
    {
        [Required]
        [DisplayName("Ids")]
        public string Ids { get; set; }
    }

    public class KLineModel
    {
        /// <summary>
        /// Json.NET keeps property names as written, so this one appears as lowercase "time" beside
        /// "Open", "High" and the others.
        /// </summary>
        public int time { get; set; }
        public decimal Open { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }
        public decimal Close { get; set; }
        public int Volume { get; set; }
    }
    public class LoadDeputeModel_in : ModelInBase
    {
        public string Code { get; set; }
    }
    public class DeputyModel_out : Galnelix.Framework.WinFormMVC.ModelOutBase
    {
        public int Id { get; set; }
        public DateTime SysCreateTime { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string TradeType { get; set; }
        public decimal Price { get; set; }
        public int Count { get; set; }
        public string Status { get; set; }
        public int DeputingCount { get; set; }
        public override string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
    /// <summary>
    /// All five fields are Required; IsDepute and IsBuy are two separate flags sent with ProductId,
    /// Price and Count.
    /// </summary>
    public class DeputeModel_in : ModelInBase
    {
        [Required]
        public int ProductId { get; set; }
        [Required]
        public bool IsDepute { get; set; }
        [Required]
        public bool IsBuy { get; set; }
        [Required]
        public decimal Price { get; set; }
        [Required]
        public int Count { get; set; }
    }
    public class IDModel_in : ModelInBase
    {
        [Required]
        [DisplayName("Id")]
        public int Id { get; set; }
    }
    public class KeywordPageModel_in : PageModel_in
    {
        public string Keyword { get; set; }
    }
    /// <summary>
    /// ItemCollection is created in the constructor, so an unfilled list serializes as [] rather
    /// than null.
    /// </summary>
    public class ListModel_out<T> : Galnelix.Framework.WinFormMVC.ModelOutBase
    {
        public List<T> ItemCollection { get; set; }
        public ListModel_out()
        {
            this.ItemCollection = new List<T>();
        }
        public override string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
    /// <summary>
    /// Declares nothing of its own; all its input comes from ModelInBase.
    /// </summary>
    public class LoginModel_in : ModelInBase
    {
    }
    /// <summary>
    /// Does not derive from ResultModel_out and is serialized whole, so IsSucc is written as a JSON
    /// boolean.
    /// </summary>
    public class LoginResultModel_out : Galnelix.Framework.WinFormMVC.ModelOutBase
    {
        public bool IsSucc { get; set; }
        public string Msg { get; set; }
        public int CustomerId { get; set; }
        public string CustomerUserName { get; set; }
        public string TrueName { get; set; }
        public string SignStr { get; set; }
        public string KLineDownLoadWebSite { get; set; }
        public override string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
    /// <summary>
    /// Nullable dates let a caller omit either bound; an omitted bound stays null rather than
    /// DateTime.MinValue.
    /// </summary>
    public class DateTimePageModel_in : PageModel_in
    {
        [DisplayName("起始时间")]
        public DateTime? StartDate { get; set; }
        [DisplayName("截止时间")]
        public DateTime? EndDate { get; set; }
    }
    /// <summary>
    /// Not a ModelOutBase, so its JSON comes from ToString. Type is an enum, which Json.NET's
    /// default settings write as its number.
    /// </summary>
    public class ManagementEventModel
    {
        public MatchTrader.NetCore.ManagementEventType Type { get; set; }
        public int Key { get; set; }
        public string Value { get; set; }
        public string Timestamp { get; set; }

        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
