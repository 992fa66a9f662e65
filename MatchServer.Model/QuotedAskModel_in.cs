/*
 * Input model for submitting a quoted ask. Framework attributes mark which properties are
 * required, cap string lengths and attach Chinese display names that can label each field.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;
    using Galnelix.Framework.WinFormMVC.Foundation;
    using System;
    using System.Runtime.CompilerServices;

    public class QuotedAskModel_in : ModelInBase
    {
        [DisplayName("类型"), Required]
        public int ProductCategoryId { get; set; }

        [MaxLength(20), DisplayName("产品名称"), Required]
        public string ProductName { get; set; }

        [Required, DisplayName("收藏数量")]
        public int Count { get; set; }

        [DisplayName("市场价格"), Required]
        public decimal MarketPrice { get; set; }

        /// <summary>
        /// Phone is capped at 11 characters, the tightest limit on any property here.
        /// </summary>
        [DisplayName("手机号码"), MaxLength(11), Required]
        public string Phone { get; set; }

        [DisplayName("发行数量"), Required]
        public int PostCount { get; set; }

        [DisplayName("发行价格"), Required]
        public decimal PostValue { get; set; }

        /// <summary>
        /// Material and Note share the same 256-character limit.
        /// </summary>
        [MaxLength(256), Required, DisplayName("材质")]
        public string Material { get; set; }

        [Required, DisplayName("挂牌时间")]
        public DateTime AskTime { get; set; }

        /// <summary>
        /// Note is the only property without Required, so it alone may be left out.
        /// </summary>
        [DisplayName("备注"), MaxLength(256)]
        public string Note { get; set; }
    }
}
