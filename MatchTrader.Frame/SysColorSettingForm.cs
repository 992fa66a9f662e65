/*
 * Color-scheme dialog for SysSettingColor. The constructor reflects over its public Color
 * properties that can be read and written. For each one it stores the PropertyInfo, a working copy
 * of the current color and a list row, in three lists that share one index. Picking and "default"
 * change only the working copies. OK writes them all back and then broadcasts the change; Cancel
 * just closes, so nothing is written.
 */
using MatchTrader.Frame.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 颜色设置：列出 SysSettingColor 的各个颜色（属性名 + 色块），双击或“修改”选色，确定后写回并广播配色改变
    /// </summary>
    public class SysColorSettingForm : Form
    {
        GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();

        /// <summary>
        /// SysSettingColor 的颜色属性，按声明次序
        /// </summary>
        List<PropertyInfo> colorProps = new List<PropertyInfo>();
        /// <summary>
        /// 编辑中的颜色，与 colorProps 一一对应；确定时才写回
        /// </summary>
        List<Color> colors = new List<Color>();

        ListBox listBox1;
        Button btnModify;
        Button btnDefault;
        Button btnOk;
        Button btnCancel;

        public SysColorSettingForm()
        {
            InitializeComponent();

            // Creates a settings object when none exists, so the reads here and the writes in
            // btnOk_Click always have a target.
            if (globalSingleton.SysSettingColor == null)
            {
                globalSingleton.SysSettingColor = new SysSettingColor();
            }
            foreach (PropertyInfo pi in typeof(SysSettingColor).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Properties of any other type, or lacking a getter or setter, are skipped and
                // never shown.
                if (pi.PropertyType == typeof(Color) && pi.CanRead && pi.CanWrite)
                {
                    colorProps.Add(pi);
                    colors.Add((Color)pi.GetValue(globalSingleton.SysSettingColor, null));
                    listBox1.Items.Add(pi.Name);
                }
            }
            if (listBox1.Items.Count > 0)
            {
                // Selecting the first row lets "Modify" work at once without a click.
                listBox1.SelectedIndex = 0;
            }
        }

        void InitializeComponent()
        {
            listBox1 = new ListBox();
            btnModify = new Button();
            btnDefault = new Button();
            btnOk = new Button();
            btnCancel = new Button();
            SuspendLayout();

            listBox1.DrawMode = DrawMode.OwnerDrawFixed;
            listBox1.ItemHeight = 22;
            listBox1.IntegralHeight = false;
            listBox1.Location = new Point(12, 12);
            listBox1.Size = new Size(230, 330);
            listBox1.DrawItem += new DrawItemEventHandler(listBox1_DrawItem);
            listBox1.DoubleClick += new EventHandler(listBox1_DoubleClick);

            btnModify.Text = "修改";
            btnModify.Location = new Point(254, 12);
            btnModify.Size = new Size(75, 25);
            btnModify.Click += new EventHandler(btnModify_Click);

            btnDefault.Text = "默认";
            btnDefault.Location = new Point(254, 43);
            btnDefault.Size = new Size(75, 25);
            btnDefault.Click += new EventHandler(btnDefault_Click);

            btnOk.Text = "确定";
            btnOk.Location = new Point(254, 286);
            btnOk.Size = new Size(75, 25);
            btnOk.Click += new EventHandler(btnOk_Click);

            btnCancel.Text = "取消";
            btnCancel.Location = new Point(254, 317);
            btnCancel.Size = new Size(75, 25);
            btnCancel.DialogResult = DialogResult.Cancel;

            ClientSize = new Size(341, 354);
            Controls.Add(listBox1);
            Controls.Add(btnModify);
            Controls.Add(btnDefault);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "颜色设置";
            ResumeLayout(false);
        }

        /// <summary>
        /// 每行：色块 + 属性名
        /// </summary>
        void listBox1_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The background is painted before the index check, so a call with index -1 still
            // clears its area.
            e.DrawBackground();
            if (e.Index < 0 || e.Index >= colors.Count)
            {
                return;
            }
            // The swatch is inset 3 pixels and 30 wide. With ItemHeight 22 it is 16 pixels tall.
            Rectangle swatch = new Rectangle(e.Bounds.X + 3, e.Bounds.Y + 3, 30, e.Bounds.Height - 6);
            using (SolidBrush brush = new SolidBrush(colors[e.Index]))
            {
                e.Graphics.FillRectangle(brush, swatch);
            }
            e.Graphics.DrawRectangle(Pens.Gray, swatch);

            // The name starts 6 pixels right of the swatch and takes the rest of the row.
            Rectangle textRect = new Rectangle(swatch.Right + 6, e.Bounds.Y, e.Bounds.Right - swatch.Right - 6, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, listBox1.Items[e.Index].ToString(), e.Font, textRect, e.ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// 为选中项选色
        /// </summary>
        void ChooseColor()
        {
            int index = listBox1.SelectedIndex;
            if (index < 0 || index >= colors.Count)
            {
                return;
            }
            using (ColorDialog dlg = new ColorDialog())
            {
                // The dialog opens on the working color, not the saved one, so repeated edits
                // build on each other.
                dlg.Color = colors[index];
                dlg.FullOpen = true;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    colors[index] = dlg.Color;
                    // The row names do not change, so only a repaint is needed to show the new
                    // swatch.
                    listBox1.Invalidate();
                }
            }
        }

        void listBox1_DoubleClick(object sender, EventArgs e)
        {
            ChooseColor();
        }

        void btnModify_Click(object sender, EventArgs e)
        {
            ChooseColor();
        }

        /// <summary>
        /// 恢复默认方案（确定后才生效）
        /// </summary>
        void btnDefault_Click(object sender, EventArgs e)
        {
            // A fresh SysSettingColor supplies the defaults, so they are whatever its constructor
            // and initializers set.
            SysSettingColor def = new SysSettingColor();
            for (int i = 0; i < colorProps.Count; i++)
            {
                colors[i] = (Color)colorProps[i].GetValue(def, null);
            }
            listBox1.Invalidate();
        }

        void btnOk_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < colorProps.Count; i++)
            {
                // Values are written in the same index order they were read, relying on colorProps
                // and colors staying aligned.
                colorProps[i].SetValue(globalSingleton.SysSettingColor, colors[i], null);
            }
            // The broadcast comes only after every color is written, so listeners see the complete
            // new scheme.
            GlobalEventSingleton.CreateInstance().BroadCast_SysColorChange();
            // Setting DialogResult makes a modal ShowDialog caller receive OK.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
