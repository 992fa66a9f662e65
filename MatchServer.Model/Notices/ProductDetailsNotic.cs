/*
 * Defines plain notice shapes with no base class and no ToJson of their own. ProductDetailsNotice
 * combines an Id with one list of TickNotice and two lists of DeputeModel. ProductNotice holds an
 * Id, decimal and int fields, and a PL list of PriceItemModel.
 */
using System.Collections.Generic;

namespace MatchServer.Model.Notices
{
     public  class DeputeModel
    {
        //委托量
        public int C { get; set; }
        //委托价
        public decimal P { get; set; }
        
    }
    public class NoticeItem
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }
    public class ProductDeputeCountModel
    {
        public int DBC { get; set; }
        public int DSC { get; set; }
        public int BFC { get; set; }
        public decimal BFP { get; set; }
        public int SFC { get; set; }
        public decimal SFP { get; set; }
    }
    public class ProductDetailsNotice
    {
        public int Id { get; set; }
       
        /// <summary>
        /// TL, BL and SL are public fields created empty, so a notice with no data carries empty
        /// lists rather than null.
        /// </summary>
        public List<TickNotice> TL = new List<TickNotice>();
       
        public List<DeputeModel> BL = new List<DeputeModel>();
      
        public List<DeputeModel> SL = new List<DeputeModel>();
    }

    public class ProductNotice
    {
        public int Id { get; set; }
        public decimal P { get; set; }
        public int NC { get; set; }

        public decimal SFP { get; set; }
        public int SFC { get; set; }
        public decimal BFP { get; set; }
        public int BFC { get; set; }


        public int AC { get; set; }
        public decimal MxP { get; set; }
        public decimal MiP { get; set; }
        public decimal AM { get; set; }

        //委托量
        public int DBC { get; set; }
        public int DSC { get; set; }
        public int BC { get; set; }
        public int SC { get; set; }


        /// <summary>
        /// Unlike the lists of ProductDetailsNotice, PL is a property with no initializer and stays
        /// null until assigned.
        /// </summary>
        public List<MatchServer.Model.Notices.PriceItemModel> PL { get; set; }
    }

    public class TickNotice
    {
        /// <summary>
        /// T is a string here, while PriceItemModel.T is an int.
        /// </summary>
        public string T { get; set; }
        //成交价
        public decimal P { get; set; }
        //成交量
        public int C { get; set; }
        //交易类型
        public int TP { get; set; }
    }
}
