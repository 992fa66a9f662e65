/*
 * A modal dialog for choosing which list columns are shown and in what order. The caller assigns
 * HasCheckCode before showing it. On Load, the checked columns are listed first in that order,
 * followed by the remaining columns unchecked in table order. Up and Down move the selected row
 * while keeping its check state. OK writes the checked keys, in on-screen order, back to
 * HasCheckCode and sets IsModify. Cancel closes through its DialogResult and leaves both
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 栏目设置：勾选要显示的列并调整次序。HasCheckCode 传入当前显示的列，确定后传出新的列（按次序）
    /// </summary>
    public class ProductListHeaderForm : Form
    {
        /// <summary>
        /// 全部列的键与标题，次序同 ProductListForm.allHeaders
        /// </summary>
        static readonly string[,] allHeaders = new string[,] {
            { "Index", "序号" },
            { "Code", "代码" },
            { "Name", "名称" },
            { "Open", "开盘价" },
            { "Price", "最新" },
            { "UpDown", "涨跌" },
            { "UpDownRate", "幅度" },
            { "High", "最高价" },
            { "Low", "最低价" },
            { "TW_Close", "昨收" },
            { "AvgPrice", "均价" },
            { "NowCount", "现量" },
            { "AskPrice", "买价" },
            { "AskTradeCount", "买量" },
            { "BidPrice", "卖价" },
            { "BidTradeCount", "卖量" },
            { "DayAllTrade", "成交量" },
            { "HasPostCount", "流通量" },
            { "StoreCount", "库存量" },
            { "DayAllTradeMoney", "成交金额" },
            { "DeputeRate", "委比" },
            { "ChangeCountRate", "换手率" }
        };

        /// <summary>
        /// Holds HeaderItem objects, so the box shows each title through ToString while btnOk_Click
        /// reads back the key.
        /// </summary>
        CheckedListBox checkedListBox1;
        Button btnUp;
        Button btnDown;
        Button btnOk;
        Button btnCancel;

        /// <summary>
        /// 显示的列键（按次序）
        /// </summary>
        public List<string> HasCheckCode { get; set; }

        /// <summary>
        /// 按了确定
        /// </summary>
        public bool IsModify { get; private set; }

        public ProductListHeaderForm()
        {
            // Starts empty, so if the caller assigns nothing, Load lists every column unchecked.
            HasCheckCode = new List<string>();
            InitializeComponent();
        }

        void InitializeComponent()
        {
            checkedListBox1 = new CheckedListBox();
            btnUp = new Button();
            btnDown = new Button();
            btnOk = new Button();
            btnCancel = new Button();
            SuspendLayout();

            checkedListBox1.CheckOnClick = true;
            checkedListBox1.IntegralHeight = false;
            checkedListBox1.Location = new Point(12, 12);
            checkedListBox1.Size = new Size(180, 380);

            btnUp.Text = "上移";
            btnUp.Location = new Point(204, 12);
            btnUp.Size = new Size(75, 25);
            btnUp.Click += new EventHandler(btnUp_Click);

            btnDown.Text = "下移";
            btnDown.Location = new Point(204, 43);
            btnDown.Size = new Size(75, 25);
            btnDown.Click += new EventHandler(btnDown_Click);

            btnOk.Text = "确定";
            btnOk.Location = new Point(204, 336);
            btnOk.Size = new Size(75, 25);
            btnOk.Click += new EventHandler(btnOk_Click);

            btnCancel.Text = "取消";
            btnCancel.Location = new Point(204, 367);
            btnCancel.Size = new Size(75, 25);
            btnCancel.DialogResult = DialogResult.Cancel;

            ClientSize = new Size(291, 404);
            Controls.Add(checkedListBox1);
            Controls.Add(btnUp);
            Controls.Add(btnDown);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "栏目设置";
            Load += new EventHandler(ProductListHeaderForm_Load);
            ResumeLayout(false);
        }

        /// <summary>
        /// 已勾选的列按 HasCheckCode 次序在前，其余按默认次序在后；不认识的键忽略
        /// </summary>
        void ProductListHeaderForm_Load(object sender, EventArgs e)
        {
            checkedListBox1.Items.Clear();
            // Tracks keys already placed, so a key repeated in HasCheckCode appears once and the
            // second loop skips it. For example, {"Price","Code","Price","Foo"} gives Price and
            // Code checked, then Index, Name, Open and the rest unchecked, and Foo is dropped.
            List<string> added = new List<string>();
            if (HasCheckCode != null)
            {
                foreach (string key in HasCheckCode)
                {
                    HeaderItem item = FindHeader(key);
                    if (item != null && !added.Contains(key))
                    {
                        added.Add(key);
                        checkedListBox1.Items.Add(item, true);
                    }
                }
            }
            for (int i = 0; i < allHeaders.GetLength(0); i++)
            {
                if (!added.Contains(allHeaders[i, 0]))
                {
                    checkedListBox1.Items.Add(new HeaderItem(allHeaders[i, 0], allHeaders[i, 1]), false);
                }
            }
            // Preselects the first row so Up and Down work at once, since MoveSelected does
            // nothing while SelectedIndex is -1.
            if (checkedListBox1.Items.Count > 0)
            {
                checkedListBox1.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Linear scan of the table that builds a fresh HeaderItem on a match. It returns null for
        /// a key not in the table, which is how Load drops unknown keys.
        /// </summary>
        static HeaderItem FindHeader(string key)
        {
            for (int i = 0; i < allHeaders.GetLength(0); i++)
            {
                if (allHeaders[i, 0] == key)
                {
                    return new HeaderItem(allHeaders[i, 0], allHeaders[i, 1]);
                }
            }
            return null;
        }

        /// <summary>
        /// 选中项与相邻项交换，保留勾选状态
        /// </summary>
        void MoveSelected(int offset)
        {
            int index = checkedListBox1.SelectedIndex;
            int target = index + offset;
            // Moving the top row up or the bottom row down is a no-op. For example, with 22 rows,
            // index 21 plus 1 gives target 22, which is not below Count.
            if (index < 0 || target < 0 || target >= checkedListBox1.Items.Count)
            {
                return;
            }
            object item = checkedListBox1.Items[index];
            // The check state is read before RemoveAt, because removing the item loses it;
            // SetItemChecked then restores it on the reinserted item.
            bool isChecked = checkedListBox1.GetItemChecked(index);
            checkedListBox1.Items.RemoveAt(index);
            checkedListBox1.Items.Insert(target, item);
            checkedListBox1.SetItemChecked(target, isChecked);
            // Reselecting the moved row lets repeated clicks keep moving the same column.
            checkedListBox1.SelectedIndex = target;
        }

        void btnUp_Click(object sender, EventArgs e)
        {
            MoveSelected(-1);
        }

        void btnDown_Click(object sender, EventArgs e)
        {
            MoveSelected(1);
        }

        void btnOk_Click(object sender, EventArgs e)
        {
            // Only checked rows are collected, in their current on-screen order; the order of
            // unchecked rows is discarded. Checking nothing yields an empty list.
            List<string> list = new List<string>();
            for (int i = 0; i < checkedListBox1.Items.Count; i++)
            {
                if (checkedListBox1.GetItemChecked(i))
                {
                    list.Add(((HeaderItem)checkedListBox1.Items[i]).Key);
                }
            }
            HasCheckCode = list;
            IsModify = true;
            // Sets OK before closing, so a caller using ShowDialog can tell confirmation apart
            // from the Cancel button's result.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// 列表中的一列，显示标题
        /// </summary>
        class HeaderItem
        {
            public string Key;
            public string Text;

            public HeaderItem(string key, string text)
            {
                Key = key;
                Text = text;
            }

            /// <summary>
            /// CheckedListBox displays items through ToString, so users see the title rather than
            /// the key.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }
        }
    }
}
