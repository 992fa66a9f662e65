using MatchTrader.Frame.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 快捷键精灵：输入代码或拼音，回车执行选中的快捷指令
    /// </summary>
    public class QuickInputForm : Form
    {
        /// <summary>
        /// Screen x of the dialog's right edge.
        /// </summary>
        public int ShowLeft { get; set; }

        /// <summary>
        /// Screen y of the dialog's bottom edge.
        /// </summary>
        public int ShowTop { get; set; }

        /// <summary>
        /// Initial text of the input box; the caret is placed after it.
        /// </summary>
        public string InputString { get; set; }

        private TextBox textBox_input;
        private ListView listView_keys;

        /// <summary>
        /// Keys shown in the list, in list order.
        /// </summary>
        private List<QuickKey> keyList = new List<QuickKey>();

        /// <summary>
        /// Index into keyList of the selected row, -1 when the list is empty.
        /// </summary>
        private int selectedIndex = -1;

        public QuickInputForm()
        {
            InputString = "";
            this.InitializeComponent();
        }

        private void QuickInputForm_Load(object sender, EventArgs e)
        {
            // Bottom-right corner at (ShowLeft, ShowTop), kept inside the working area.
            Rectangle area = Screen.FromPoint(new Point(ShowLeft, ShowTop)).WorkingArea;
            int left = ShowLeft - this.Width;
            int top = ShowTop - this.Height;
            left = Math.Max(area.Left, Math.Min(left, area.Right - this.Width));
            top = Math.Max(area.Top, Math.Min(top, area.Bottom - this.Height));
            this.Location = new Point(left, top);

            this.textBox_input.Text = InputString ?? "";
            this.textBox_input.SelectionStart = this.textBox_input.Text.Length;
            this.textBox_input.SelectionLength = 0;
            this.RefillList();
        }

        private void QuickInputForm_Shown(object sender, EventArgs e)
        {
            this.textBox_input.Focus();
            this.textBox_input.SelectionStart = this.textBox_input.Text.Length;
            this.textBox_input.SelectionLength = 0;
        }

        private void textBox_input_TextChanged(object sender, EventArgs e)
        {
            this.RefillList();
        }

        private void textBox_input_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.OnInputKey(e.KeyCode))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Up/Down move the selection, Enter closes and runs the selected key, Escape closes.
        /// Returns true when the key was consumed; other keys are left to the text box.
        /// </summary>
        private bool OnInputKey(Keys key)
        {
            switch (key)
            {
                case Keys.Up:
                    if (this.selectedIndex > 0)
                    {
                        this.SelectRow(this.selectedIndex - 1);
                    }
                    return true;
                case Keys.Down:
                    if (this.selectedIndex < this.keyList.Count - 1)
                    {
                        this.SelectRow(this.selectedIndex + 1);
                    }
                    return true;
                case Keys.Enter:
                    QuickKey selected = null;
                    if (this.selectedIndex >= 0 && this.selectedIndex < this.keyList.Count)
                    {
                        selected = this.keyList[this.selectedIndex];
                    }
                    this.Close();
                    if (selected != null)
                    {
                        GlobalEventSingleton.CreateInstance().BroadCast_QuickCommand(selected);
                    }
                    return true;
                case Keys.Escape:
                    this.Close();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the list from the quick keys matching the current text and selects the first row.
        /// </summary>
        private void RefillList()
        {
            this.keyList = GlobalSingleton.CreateInstance().GetQuickKey(this.textBox_input.Text ?? "");

            this.listView_keys.BeginUpdate();
            this.listView_keys.Items.Clear();
            foreach (QuickKey key in this.keyList)
            {
                ListViewItem item = new ListViewItem(key.Key ?? "");
                item.SubItems.Add(key.Note ?? "");
                item.SubItems.Add(key.TypeName);
                this.listView_keys.Items.Add(item);
            }
            this.listView_keys.EndUpdate();

            this.selectedIndex = -1;
            if (this.keyList.Count > 0)
            {
                this.SelectRow(0);
            }
        }

        private void SelectRow(int index)
        {
            // Clears the old selection first: without a window handle the list does not do it itself.
            foreach (ListViewItem old in this.listView_keys.Items)
            {
                if (old.Index != index && old.Selected)
                {
                    old.Selected = false;
                }
            }
            ListViewItem item = this.listView_keys.Items[index];
            item.Selected = true;
            item.Focused = true;
            item.EnsureVisible();
            this.selectedIndex = index;
        }

        /// <summary>
        /// A mouse pick becomes the selection; focus goes back to the input box so its keys keep working.
        /// </summary>
        private void listView_keys_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listView_keys.SelectedIndices.Count > 0)
            {
                this.selectedIndex = this.listView_keys.SelectedIndices[0];
            }
        }

        private void listView_keys_Click(object sender, EventArgs e)
        {
            this.textBox_input.Focus();
        }

        private void InitializeComponent()
        {
            this.textBox_input = new TextBox();
            this.listView_keys = new ListView();
            this.SuspendLayout();
            // 
            // textBox_input
            // 
            this.textBox_input.Dock = DockStyle.Top;
            this.textBox_input.Font = new Font("宋体", 12F);
            this.textBox_input.CharacterCasing = CharacterCasing.Upper;
            this.textBox_input.Name = "textBox_input";
            this.textBox_input.TabIndex = 0;
            this.textBox_input.TextChanged += new EventHandler(this.textBox_input_TextChanged);
            this.textBox_input.KeyDown += new KeyEventHandler(this.textBox_input_KeyDown);
            // 
            // listView_keys
            // 
            this.listView_keys.Dock = DockStyle.Fill;
            this.listView_keys.View = View.Details;
            this.listView_keys.FullRowSelect = true;
            this.listView_keys.HideSelection = false;
            this.listView_keys.MultiSelect = false;
            this.listView_keys.HeaderStyle = ColumnHeaderStyle.None;
            this.listView_keys.Name = "listView_keys";
            this.listView_keys.TabStop = false;
            this.listView_keys.Columns.Add("代码", 80);
            this.listView_keys.Columns.Add("名称", 120);
            this.listView_keys.Columns.Add("类型", 50);
            this.listView_keys.SelectedIndexChanged += new EventHandler(this.listView_keys_SelectedIndexChanged);
            this.listView_keys.Click += new EventHandler(this.listView_keys_Click);
            // 
            // QuickInputForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(270, 240);
            this.Controls.Add(this.listView_keys);
            this.Controls.Add(this.textBox_input);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "QuickInputForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "键盘精灵";
            this.TopMost = true;
            this.Load += new EventHandler(this.QuickInputForm_Load);
            this.Shown += new EventHandler(this.QuickInputForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
