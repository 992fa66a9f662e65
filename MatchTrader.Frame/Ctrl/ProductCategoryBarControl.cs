using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame.Ctrl
{
    /// <summary>
    /// 品种分类条：一排平面按钮，点击后高亮该按钮并发出 ProductCategorySelect(分类Id)
    /// </summary>
    public class ProductCategoryBarControl : UserControl
    {
        Color normalForeColor = Color.Silver;
        Color selectForeColor = Color.White;
        Color selectBackColor = Color.FromArgb(70, 70, 70);

        List<Button> buttons = new List<Button>();

        public event ProductCategorySelectHandler ProductCategorySelect;

        public ProductCategoryBarControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Size = new Size(600, 30);
        }

        /// <summary>
        /// 重建按钮（重新登录后会再次调用）；高亮第一项，调用方随后显示的正是它（全部品种）
        /// </summary>
        public void SetCategory(List<Category> list)
        {
            SuspendLayout();
            foreach (Button b in buttons)
            {
                Controls.Remove(b);
                b.Dispose();
            }
            buttons.Clear();

            int left = 0;
            if (list != null)
            {
                foreach (Category c in list)
                {
                    Button b = new Button();
                    b.Text = c.Name;
                    b.Tag = c.Id;
                    b.FlatStyle = FlatStyle.Flat;
                    b.FlatAppearance.BorderSize = 0;
                    b.ForeColor = normalForeColor;
                    b.Cursor = Cursors.Hand;
                    b.TabStop = false;
                    b.Width = TextRenderer.MeasureText(c.Name ?? "", b.Font).Width + 24;
                    b.Height = ClientSize.Height;
                    b.Location = new Point(left, 0);
                    b.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                    b.Click += new EventHandler(button_Click);
                    left += b.Width;

                    buttons.Add(b);
                    Controls.Add(b);
                }
            }

            if (buttons.Count > 0)
            {
                Highlight(buttons[0]);
            }
            ResumeLayout();
        }

        void button_Click(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            Highlight(b);
            if (ProductCategorySelect != null)
            {
                ProductCategorySelect((int)b.Tag);
            }
        }

        void Highlight(Button selected)
        {
            foreach (Button b in buttons)
            {
                if (b == selected)
                {
                    b.BackColor = selectBackColor;
                    b.ForeColor = selectForeColor;
                }
                else
                {
                    // Empty 即沿用本控件的背景色
                    b.BackColor = Color.Empty;
                    b.ForeColor = normalForeColor;
                }
            }
        }
    }
}
