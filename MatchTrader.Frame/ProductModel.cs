/*
 * Holds one quote-list row and one column-header setting for that list's grid. Both types are
 * plain data with no behavior, and most quote fields are kept as preformatted text rather than
 * numbers.
 */
using System;
using System.Drawing;

namespace MatchTrader.Model
{
    /// <summary>
    /// 行情列表的一行。网格按属性自动生成列并按名字查找，横向滚动按列序号（5 + 值）定位，
    /// 所以前 22 个属性的次序与 ProductListForm.allHeaders 相同，隐藏列放在最后
    /// </summary>
    public class ProductModel
    {
        /// <summary>
        /// Because these are mostly strings, SortableBindingList sorts them by parsing them as
        /// numbers after removing "%", and falls back to text order only when parsing fails.
        /// </summary>
        public int Index { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Open { get; set; }
        public string Price { get; set; }
        public string UpDown { get; set; }
        public string UpDownRate { get; set; }
        public string High { get; set; }
        public string Low { get; set; }
        public string TW_Close { get; set; }
        public string AvgPrice { get; set; }
        public string NowCount { get; set; }
        public string AskPrice { get; set; }
        public string AskTradeCount { get; set; }
        public string BidPrice { get; set; }
        public string BidTradeCount { get; set; }
        public string DayAllTrade { get; set; }
        /// <summary>
        /// HasPostCount and the int and DateTime hidden fields are compared by their own type when
        /// sorted, not through text parsing.
        /// </summary>
        public int HasPostCount { get; set; }
        public string StoreCount { get; set; }
        public string DayAllTradeMoney { get; set; }
        public string DeputeRate { get; set; }
        public string ChangeCountRate { get; set; }

        // 以下为隐藏列
        public int Id { get; set; }
        public int CategoryId { get; set; }
        public int DeputeDif { get; set; }
        public string TopRate { get; set; }
        public string BottomRate { get; set; }
        public string BuyVolume { get; set; }
        public string SellVolume { get; set; }
        public DateTime RefreshTime { get; set; }
    }

    /// <summary>
    /// 行情列表的列头设置：绑定的属性名、标题、宽度（0 为不改）、是否冻结、文字颜色
    /// </summary>
    public class ProductListHeadModel
    {
        /// <summary>
        /// Key should match a ProductModel property name exactly, or the setting has no column to
        /// apply to.
        /// </summary>
        public string Key { get; set; }
        public string Text { get; set; }
        public int Width { get; set; }
        public bool Frozen { get; set; }
        public Color ForeColor { get; set; }
    }
}
