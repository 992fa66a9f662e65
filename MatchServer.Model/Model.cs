/*
 * Declares request and reply shapes. Classes deriving from ModelInBase take input, and some mark
 * fields with Required and MaxLength attributes. Classes deriving from ModelOutBase override
 * ToJson. ResultModel_out builds its JSON by hand from three values. The replies that extend it
 * instead serialize themselves whole with Json.NET, so they also emit every inherited public
 * property. Several models create their lists and dictionaries in the constructor, so an unfilled
 * reply serializes empty collections rather than null.
 */
using System;
using System.Collections.Generic;
using Galnelix.Framework.WinFormMVC;
using Galnelix.Framework.WinFormMVC.Foundation;
using Newtonsoft.Json;

namespace MatchServer.Model
{
    /// <summary>
    /// Base for success/failure replies; several reply classes below extend it with extra fields
    /// and their own ToJson.
    /// </summary>
    public class ResultModel_out : Galnelix.Framework.WinFormMVC.ModelOutBase
    {
        public bool IsSucc { get; set; }
        public string Msg { get; set; }


        /// <summary>
        /// Builds the reply from exactly three keys rather than reflecting over the object, so a
        /// subclass that kept this ToJson would leave its own properties out. Timestamp comes from
        /// the base class, and the finished dictionary is handed to Utility.ToJsonData.
        /// </summary>
        public override string ToJson()
        {
            Dictionary<string, string> reDict = new Dictionary<string, string>();
            reDict.Add("Timestamp", this.Timestamp);
            // bool.ToString() gives "True" or "False"; ToLower turns these into "true" or "false",
            // which are stored as strings because the dictionary holds only strings.
            reDict.Add("IsSucc", this.IsSucc.ToString().ToLower());
            reDict.Add("Msg", this.Msg);

            return Utility.ToJsonData(reDict);
        }

    }
    
    /// <summary>
    /// Holds the same fields as BankSignInfoModel_out plus the branch location: Province, City and
    /// BankDetail.
    /// </summary>
    public class BankSignInfoDetailModel_out : ResultModel_out
    {
        public bool IsSigned { get; set; }
        public string SignedSettingName { get; set; }
        public string SignedBankName { get; set; }
        public string SignedPhone { get; set; }
        public string SignedBankNo { get; set; }
        public string RealName { get; set; }
        /// <summary>
        /// Maps a string key to a list of strings; it is created empty in the constructor, so it
        /// serializes as {} when nothing is added.
        /// </summary>
        public Dictionary<string, List<string>> SettingBankDict { get; set; }

        public string Province { get; set; }
        public string City { get; set; }
        public string BankDetail { get; set; }

        public BankSignInfoDetailModel_out()
        {
            this.SettingBankDict = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// Replaces the dictionary-based ToJson of ResultModel_out with full Json.NET
        /// serialization. As a result IsSucc is written as a JSON boolean, not a string, alongside
        /// every other public property.
        /// </summary>
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }


    /// <summary>
    /// SettingName, BankName and BankNo are marked Required, and all six string properties carry a
    /// MaxLength of 30.
    /// </summary>
    public class BankSignDetailModel_in : ModelInBase
    {
        [MaxLength(30, "字符过长")]
        [Required(ErrorMessage = "签约类型不能为空")]
        [DisplayName("签约类型")]
        public string SettingName { get; set; }

        [DisplayName("银行")]
        [Required(ErrorMessage = "银行不能为空")]
        [MaxLength(30, "字符过长")]
        public string BankName { get; set; }

        [DisplayName("银行卡号")]
        [Required(ErrorMessage = "银行不能为空")]
        [MaxLength(30, "字符过长")]
        public string BankNo { get; set; }

        /// <summary>
        /// BankDetail, Province and City carry only the MaxLength attribute and no Required, so
        /// they may be left out.
        /// </summary>
        [DisplayName("支行信息")]
        [MaxLength(30, "字符过长")]
        public string BankDetail { get; set; }

        [DisplayName("开户行所在省")]
        [MaxLength(30, "字符过长")]
        public string Province { get; set; }

        [DisplayName("开户行所在市")]
        [MaxLength(30, "字符过长")]
        public string City { get; set; }

    }



    /// <summary>
    /// Serialized whole, so the output holds IsSucc and Msg from ResultModel_out as well as the
    /// rate.
    /// </summary>
    public class GetFromChargeModel_out : ResultModel_out
    {
        public decimal PositionTransferFromRate { get; set; }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

    }


    /// <summary>
    /// Serialized whole like the other ResultModel_out subclasses, so Desc travels with IsSucc and
    /// Msg.
    /// </summary>
    public class LoadProductCateDescModel_out : ResultModel_out
    {
        public string Desc { get; set; }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Signing-status reply without the branch location fields; SettingBankDict starts empty for
    /// the same reason as in the detail model.
    /// </summary>
    public class BankSignInfoModel_out : ResultModel_out
    {

        public bool IsSigned { get; set; }
        public string SignedSettingName { get; set; }
        public string SignedBankName { get; set; }
        public string SignedPhone { get; set; }
        public string SignedBankNo { get; set; }
        public string RealName { get; set; }
        public Dictionary<string, List<string>> SettingBankDict { get; set; }

        public BankSignInfoModel_out()
        {
            this.SettingBankDict = new Dictionary<string, List<string>>();
        }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }




    /// <summary>
    /// Status and StatusName are independent properties; the code that fills the model has to set
    /// both.
    /// </summary>
    public class AskRecordModel_out : Galnelix.Framework.WinFormMVC.ModelOutBase
    {
        public int Id { get; set; }
        public string ProductName { get; set; }
        public string Code { get; set; }
        public int Count { get; set; }
        public decimal AskMoney { get; set; }
        public int Status { get; set; }
        public string StatusName { get; set; }
        public int SuccCount { get; set; }
        public decimal UsedMoney { get; set; }
        public decimal ReturnMoney { get; set; }
        public string Note { get; set; }
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Plain pair with no base class and no ToJson of its own.
    /// </summary>
    public class NameValueModel
    {
        public string Name { get; set; }

        public string Value { get; set; }

    }

    /// <summary>
    /// SysCreateTime is a DateTime, so Json.NET writes it in its default date format. Several
    /// models below instead keep creation time as a preformatted string.
    /// </summary>
    public class NewsModel_out : ModelOutBase
    {

        public int Id { get; set; }
        public DateTime SysCreateTime { get; set; }

        public string Title { get; set; }
        public string Content { get; set; }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Has no validation attributes, so neither field is checked by attribute, and an unset Money
    /// stays 0.
    /// </summary>
    public class DoMoneyOutModel_in : ModelInBase
    {
        public string PhoneCode { get; set; }
        public decimal Money { get; set; }
    }

    public class DoMoneyInModel_in : ModelInBase
    {
        public decimal Money { get; set; }
    }

    /// <summary>
    /// Like BankSignDetailModel_in without Province and City; the shared fields carry the same
    /// Required and 30-length attributes.
    /// </summary>
    public class BankSignModel_in : ModelInBase
    {
        [MaxLength(30, "字符过长")]
        [Required(ErrorMessage = "签约类型不能为空")]
        [DisplayName("签约类型")]
        public string SettingName { get; set; }

        [MaxLength(30, "字符过长")]
        [DisplayName("银行")]
        [Required(ErrorMessage = "银行不能为空")]
        public string BankName { get; set; }

        [Required(ErrorMessage = "银行不能为空")]
        [MaxLength(30, "字符过长")]
        [DisplayName("银行卡号")]
        public string BankNo { get; set; }

        [DisplayName("支行信息")]
        [MaxLength(30, "字符过长")]
        public string BankDetail { get; set; }
    }

    /// <summary>
    /// Price, CostPrice and Charge are strings, so their number format is fixed by whoever fills
    /// the model and JSON carries them quoted. Count and the ids stay numeric.
    /// </summary>
    public class DoneDetailModel_out : Galnelix.Framework.WinFormMVC.ModelOutBase
    {
        public int CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string TradeType { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public int ProductId { get; set; }
        public string Price { get; set; }
        public int Count { get; set; }
        public string CostPrice { get; set; }
        public string Charge { get; set; }
        public DateTime Inputtime { get; set; }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }


    public class CustomerInfoModel_out : Galnelix.Framework.WinFormMVC.ModelOutBase
    {
        public string UserName { get; set; }
        public string Type { get; set; }
        public string PhoneNum { get; set; }
        public string RoleName { get; set; }
        public string Money { get; set; }
        public string Jifen { get; set; }
        public string FrozenMoney { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Every property is an immutable string, so changing
        /// a property on the copy leaves the original untouched.
        /// </summary>
        public CustomerInfoModel_out Clone()
        {
            return (CustomerInfoModel_out)this.MemberwiseClone();

        }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }


    /// <summary>
    /// Holds one page of T items plus buy/sell totals and paging counts; T must derive from
    /// ModelOutBase. Nothing here derives AllPage from AllCount and PageSize, so each value is set
    /// by the code that fills the page.
    /// </summary>
    public class DonePageResultModel_out<T> : Galnelix.Framework.WinFormMVC.ModelOutBase where T : ModelOutBase
    {
        public decimal BuyAllMoney { get; set; }
        public decimal SellAllMoney { get; set; }
        public int BuyCount { get; set; }
        public int SellCount { get; set; }
        public decimal BuyCharge { get; set; }
        public decimal SellCharge { get; set; }

        public int AllCount { get; set; }
        public int AllPage { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// A public field, not a property; Json.NET serializes public fields by default, so it
        /// still appears in ToJson output, starting as an empty list.
        /// </summary>
        public List<T> EntityCollection = new List<T>();
    }

    /// <summary>
    /// Base for the paging inputs IdPageModel_in, KeywordPageModel_in and DateTimePageModel_in.
    /// </summary>
    public class PageModel_in : ModelInBase
    {
        [DisplayName("页号")]
        [Required]
        public int Page { get; set; }

        [DisplayName("每页大小")]
        [Required]
        public int PageSize { get; set; }


    }

    public class IdPageModel_in : PageModel_in
    {
        [Required(ErrorMessage = "信息丢失")]
        public int Id { get; set; }
    }



    /// <summary>
    /// IsPass is a bool, so the audit decision on the transfer named by TransferId is a plain
    /// yes/no.
    /// </summary>
    public class PositionTransferAuditModel_in : ModelInBase
    {
        [Required]
        [DisplayName("TransferId")]
        public int TransferId { get; set; }

        [Required]
        public bool IsPass { get; set; }
    }

    /// <summary>
    /// Only CustomerName is Required. ProductId, Count and Price are value types that stay 0 when
    /// not supplied.
    /// </summary>
    public class PositionTransferAddModel_in : ModelInBase
    {
        [Required]
        public string CustomerName { get; set; }
        public int ProductId { get; set; }
        public int Count { get; set; }
        public decimal Price { get; set; }
    }


    /// <summary>
    /// Holds both sides of a transfer, each with its own charge. Status and SysCreateTime are
    /// strings, so their display form is set by the filler.
    /// </summary>
    public class PositionTransferModel_out : ModelOutBase
    {
        public int Id { get; set; }
        public int FromCustomerId { get; set; }
        public int ToCustomerId { get; set; }
        public int ProductId { get; set; }
        public string ToCustomerName { get; set; }
        public string FromCustomerName { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public int Count { get; set; }
        public decimal Price { get; set; }
        public decimal Money { get; set; }
        public string Status { get; set; }
        public decimal FromCharge { get; set; }
        public decimal ToCharge { get; set; }
        public string SysCreateTime { get; set; }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }


    /// <summary>
    /// BuyDeputeList and SellDeputeList are not created in a constructor, so they serialize as null
    /// unless assigned.
    /// </summary>
    public class BtmProductDetailModel_out : ModelOutBase
    {
        public decimal IPOPrice { get; set; }
        public decimal TW_Close { get; set; }
        public decimal TopPrice { get; set; }
        public decimal BtmPrice { get; set; }
        public decimal Price { get; set; }
        public decimal UpDown { get; set; }

        public List<Model.DeputeModels> BuyDeputeList { get; set; }
        public List<Model.DeputeModels> SellDeputeList { get; set; }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }


    /// <summary>
    /// Creates all three lists in the constructor, so an empty reply serializes as [] for each.
    /// AskList holds full rows, while HouseList and StatusList hold plain strings.
    /// </summary>
    public class DepositAskListModel_out : ModelOutBase
    {
        public DepositAskListModel_out()
        {
            this.AskList = new List<DepositAskModel_out>();
            this.HouseList = new List<string>();
            this.StatusList = new List<string>();
        }
        
        public List<DepositAskModel_out> AskList { get; set; }
        public List<string> HouseList { get; set; }

        public List<string> StatusList { get; set; }
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
        
    }

    /// <summary>
    /// Row type for AskList; it has no base class or ToJson and is serialized as part of
    /// DepositAskListModel_out.
    /// </summary>
    public class DepositAskModel_out
    {
        public int Id { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public int ProductId { get; set; }
        public string WarehouseName { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// A stored flag, not derived from Status here; the filler decides it.
        /// </summary>
        public bool CanCancel { get; set; }
        public int Count { get; set; }
        public string SysCreateTime { get; set; }
    }


    /// <summary>
    /// Has no validation attributes; an unset DepositTime stays DateTime.MinValue and the ints stay
    /// 0.
    /// </summary>
    public class DepositAskModel_in : ModelInBase
    {
        public int ProductId { get; set; }
        public int HouseId { get; set; }
        public int Count { get; set; }
        public DateTime DepositTime { get; set; }
    }

    public class PositionTransferSearchModel_in : ModelInBase
    {
        public string Keyword { get; set; }

        public int Status { get; set; }
    }

    /// <summary>
    /// All four filters are strings, Status included, whereas PositionTransferSearchModel_in uses
    /// an int Status.
    /// </summary>
    public class DepositAskSearchModel_in : ModelInBase
    {
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string WarehouseName { get; set; }
        public string Status { get; set; }
    }


    public class IDDateModel_in : ModelInBase
    {
        [Required]
        public int Id { get; set; }
        [Required]
        public DateTime Time { get; set; }
    }

    public class PickSearchModel_in : ModelInBase
    {
        public string No { get; set; }
    }


    /// <summary>
    /// ProductHouseDict maps an int key to a list of WarehouseModel. Json.NET writes int dictionary
    /// keys as JSON property names, so key 7 becomes "7": [...].
    /// </summary>
    public class DepositAskInitModel_out : ModelOutBase
    {
        public DepositAskInitModel_out()
        {
            ProductHouseDict = new Dictionary<int, List<WarehouseModel>>();
        }


        public string Paper { get; set; }
        public Dictionary<int, List<WarehouseModel>> ProductHouseDict { get; set; }


        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Same dictionary shape as DepositAskInitModel_out but without Paper, and likewise created
    /// empty in the constructor.
    /// </summary>
    public class ProductWarehouseModel_out : ModelOutBase
    {
        public ProductWarehouseModel_out()
        {
            this.ProductHouseDict = new Dictionary<int, List<WarehouseModel>>();
        }

        public Dictionary<int, List<WarehouseModel>> ProductHouseDict { get; set; }



        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public class WarehouseModel
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public string Addr { get; set; }

    }






}
