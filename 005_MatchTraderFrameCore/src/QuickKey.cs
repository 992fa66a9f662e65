using System.Collections.Generic;
using System;

namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// Hotkey entry; Type picks a label from the fixed list built in the constructor.
    /// </summary>
    public class QuickKey:IComparable
    {
        // 辅助字段用于打标显示
        private List<string> TypeNameArray = new List<string>();
        public QuickKey()
        {
            TypeNameArray.Add("指标");
            TypeNameArray.Add("品种");
            TypeNameArray.Add("窗口");
            TypeNameArray.Add("画线");
            TypeNameArray.Add("功能");
        }
        // 快捷键键值
        public string Key { get; set; }
        // 快捷键名称
        public string Name { get; set; }
        // 快捷键描述
        public string Note { get; set; }
        // 快捷键类型
        public int Type { get; set; }
        public string TypeName {
            get
            {
                // Values outside 0 to 4 give the unknown-type label instead of throwing.
                if (Type < TypeNameArray.Count && Type >= 0 )
                {
                    return TypeNameArray[Type];
                }
                else
                {
                    return "未知类型";
                }
            }
        }
        // 快捷键指向地址
        public string Param { get; set; }

        /// <summary>
        /// Returns only 0 or 1, never negative, and anything not a QuickKey gives 0, so sort
        /// results may not be consistent.
        /// </summary>
        public int CompareTo(object obj)
        {
            int ret = 0;
            try
            {
                QuickKey ot = (QuickKey)obj;
                // This tests only for exactly -1; string.Compare is only guaranteed to return a
                // negative number, not -1 specifically.
                if (string.Compare(ot.Key, Key) == -1)
                {
                    ret = 0;
                }
                else
                {
                    ret = 1;
                }
            }
            catch { }
            return ret;
        }
    }
}
