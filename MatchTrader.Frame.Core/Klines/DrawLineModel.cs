using System.Collections.Generic;
namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 一根K线位置上的绘制模型
    /// </summary>
    public class DrawLineModel
    {
        /// <summary>
        /// X坐标
        /// </summary>
        public float X { get; set; }
        /// <summary>
        /// 各键的值与Y坐标
        /// </summary>
        public Dictionary<string, DrawValueModel> ValueDictionary { get; set; }
        /// <summary>
        /// 绘制类型
        /// </summary>
        public List<DrawTypeModel> DrawTypeCollection { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawLineModel()
        {
            ValueDictionary = new Dictionary<string, DrawValueModel>();
            DrawTypeCollection = new List<DrawTypeModel>();
        }
    }
}
