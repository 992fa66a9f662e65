/*
 * Adds header-click sorting to a BindingList. ApplySortCore reorders the wrapped Items in place
 * using a stable comparison, then raises one Reset so bound grids redraw from the new order. Ties
 * are broken first by the DefaultSortItem property, then by original position. CompareValues lets
 * text columns holding numbers or percentages sort numerically. RemoveSortCore only clears the
 * sort state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 可按列头排序的绑定列表：就地排序内部列表后发出 Reset，网格第 i 行始终对应第 i 项
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        bool isSorted;
        PropertyDescriptor sortProperty;
        ListSortDirection sortDirection = ListSortDirection.Ascending;

        /// <summary>
        /// 排序值相同时的次序属性名（如 "Code"），为空则保持原有先后
        /// </summary>
        public string DefaultSortItem { get; set; }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return isSorted; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        /// <summary>
        /// 按 prop 就地排序，然后通知 Reset
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            if (prop == null)
            {
                return;
            }

            PropertyDescriptor tieProp = null;
            if (!string.IsNullOrEmpty(DefaultSortItem))
            {
                // The name lookup is case-sensitive. An unknown name gives null, so ties fall
                // straight to original position.
                tieProp = TypeDescriptor.GetProperties(typeof(T)).Find(DefaultSortItem, false);
            }

            // 带原位置排序，使完全相同的项保持原先后（List.Sort 本身不稳定）
            int count = Items.Count;
            // Each item is paired with its starting index, which later serves as the final
            // tie-breaker.
            KeyValuePair<T, int>[] pairs = new KeyValuePair<T, int>[count];
            for (int i = 0; i < count; i++)
            {
                pairs[i] = new KeyValuePair<T, int>(Items[i], i);
            }

            // The sign applies only to the main property. The tie property always sorts ascending,
            // so a descending Price sort still orders equal prices by Code from A upward.
            int sign = direction == ListSortDirection.Descending ? -1 : 1;
            Array.Sort(pairs, (a, b) =>
            {
                int result = CompareValues(prop.GetValue(a.Key), prop.GetValue(b.Key)) * sign;
                if (result == 0 && tieProp != null)
                {
                    result = CompareValues(tieProp.GetValue(a.Key), tieProp.GetValue(b.Key));
                }
                if (result == 0)
                {
                    // Comparing original indexes makes the order total, so equal items keep their
                    // previous relative order.
                    result = a.Value.CompareTo(b.Value);
                }
                return result;
            });

            for (int i = 0; i < count; i++)
            {
                // Writing the inner list directly raises no per-item change events. Only the
                // single Reset below tells the grid.
                Items[i] = pairs[i].Key;
            }

            sortProperty = prop;
            sortDirection = direction;
            isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// 取消排序标记，已排好的次序不还原
        /// </summary>
        protected override void RemoveSortCore()
        {
            isSorted = false;
            sortProperty = null;
            sortDirection = ListSortDirection.Ascending;
        }

        /// <summary>
        /// 同类型的非字符串值（数值、时间）直接比较；两边去掉 "%" 后都是数字则按数字比较；否则按字符串比较
        /// </summary>
        static int CompareValues(object x, object y)
        {
            // Two non-null values of the same non-string comparable type, such as two ints or two
            // DateTimes, compare natively. Mixed types and nulls fall through to text.
            if (x != null && y != null && !(x is string) && x.GetType() == y.GetType() && x is IComparable)
            {
                return ((IComparable)x).CompareTo(y);
            }

            string sx = Convert.ToString(x, CultureInfo.CurrentCulture) ?? "";
            string sy = Convert.ToString(y, CultureInfo.CurrentCulture) ?? "";

            decimal dx, dy;
            // "3.5%" against "12%" parses to 3.5 and 12, so 3.5% sorts first. As plain text it
            // would sort after "12%".
            if (TryParseNumber(sx, out dx) && TryParseNumber(sy, out dy))
            {
                return dx.CompareTo(dy);
            }
            // This is reached when either side fails to parse, for example an empty string against
            // "1.20", so numeric order is not used for that pair.
            return string.Compare(sx, sy, StringComparison.CurrentCulture);
        }

        static bool TryParseNumber(string s, out decimal d)
        {
            // NumberStyles.Number accepts a sign, a decimal point and group separators of the
            // current culture, so "-1,234.5%" parses to -1234.5 there.
            return decimal.TryParse(s.Replace("%", "").Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out d);
        }
    }
}
