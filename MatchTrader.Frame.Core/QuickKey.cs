/*
 * Describes one shortcut entry: its key, name, note, numeric type and target parameter. A list
 * built in the constructor turns the type number into a label. Entries sort by Key.
 */
using System.Collections.Generic;
using System;

namespace MatchTrader.Frame.Core
{
    public class QuickKey:IComparable
    {
        // 辅助字段用于打标显示
        private List<string> TypeNameArray = new List<string>();
        /// <summary>
        /// Positions 0 to 4 of TypeNameArray give the labels that TypeName shows for Type 0 to 4.
        /// </summary>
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
                // A Type outside 0 to 4, such as -1 or 5, returns the unknown-type text instead of
                // throwing.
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
        /// Orders by Key; anything not a QuickKey gives 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            int ret = 0;
            try
            {
                // A null obj passes the cast, but then other.Key throws NullReferenceException.
                // The catch below swallows it, so the result is 0. When both sides are QuickKeys,
                // a null Key sorts before any non-null Key.
                QuickKey other = (QuickKey)obj;
                ret = string.Compare(Key, other.Key);
            }
            catch { }
            return ret;
        }
    }
}
