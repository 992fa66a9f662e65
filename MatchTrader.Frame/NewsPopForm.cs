/*
 * Shows a list of announcements. SetNews copies the given list, fills the title and time columns
 * and selects the first row. Selecting a row puts that item's content into the read-only text box
 * below. The rows and newsList keep the same order, which is how a selected index finds its
 * content.
 */
using MatchServer.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 公告弹窗：上方为标题列表，下方为选中公告的内容
    /// </summary>
    public class NewsPopForm : Form
    {
        private ListView listView_news;
        private TextBox textBox_content;
        private Panel panel_bottom;
        private Button button_close;

        private List<NewsModel_out> newsList = new List<NewsModel_out>();

        public NewsPopForm()
        {
            this.InitializeComponent();
            UIHelper.SetIcon(this);
        }

        /// <summary>
        /// Lists the titles with their time and selects the first item. A null list shows nothing.
        /// </summary>
        public void SetNews(List<NewsModel_out> news)
        {
            // A copy is kept so later changes to the caller's list cannot put the rows and their
            // contents out of step.
            this.newsList = news == null ? new List<NewsModel_out>() : new List<NewsModel_out>(news);

            this.listView_news.BeginUpdate();
            this.listView_news.Items.Clear();
            foreach (NewsModel_out model in this.newsList)
            {
                ListViewItem item = new ListViewItem(model.Title ?? "");
                item.SubItems.Add(model.SysCreateTime.ToString("yyyy-MM-dd HH:mm"));
                this.listView_news.Items.Add(item);
            }
            this.listView_news.EndUpdate();

            this.textBox_content.Text = "";
            if (this.newsList.Count > 0)
            {
                this.listView_news.Items[0].Selected = true;
                this.listView_news.Items[0].Focused = true;
                this.ShowContent(0);
            }
        }

        private void ShowContent(int index)
        {
            // A null content is shown as empty text.
            string content = this.newsList[index].Content ?? "";
            // Bare line feeds are shown as line breaks in the multi-line box.
            this.textBox_content.Text = content.Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        private void listView_news_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The count check skips the moments during a selection change when no row is selected.
            if (this.listView_news.SelectedIndices.Count > 0)
            {
                this.ShowContent(this.listView_news.SelectedIndices[0]);
            }
        }

        private void button_close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.listView_news = new ListView();
            this.textBox_content = new TextBox();
            this.panel_bottom = new Panel();
            this.button_close = new Button();
            this.panel_bottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView_news
            // 
            this.listView_news.Dock = DockStyle.Top;
            this.listView_news.Height = 160;
            this.listView_news.View = View.Details;
            this.listView_news.FullRowSelect = true;
            this.listView_news.HideSelection = false;
            this.listView_news.MultiSelect = false;
            this.listView_news.Name = "listView_news";
            this.listView_news.Columns.Add("标题", 400);
            this.listView_news.Columns.Add("发布时间", 130);
            this.listView_news.SelectedIndexChanged += new EventHandler(this.listView_news_SelectedIndexChanged);
            // 
            // textBox_content
            // 
            this.textBox_content.Dock = DockStyle.Fill;
            this.textBox_content.Multiline = true;
            this.textBox_content.ReadOnly = true;
            this.textBox_content.BackColor = SystemColors.Window;
            this.textBox_content.ScrollBars = ScrollBars.Vertical;
            this.textBox_content.Name = "textBox_content";
            // 
            // button_close
            // 
            this.button_close.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.button_close.Location = new Point(474, 8);
            this.button_close.Name = "button_close";
            this.button_close.Size = new Size(75, 25);
            this.button_close.Text = "关闭";
            this.button_close.Click += new EventHandler(this.button_close_Click);
            // 
            // panel_bottom
            // 
            // Sized to the form's width before the right-anchored button is added, so the button
            // keeps its place inside the panel.
            this.panel_bottom.Size = new Size(560, 40);
            this.panel_bottom.Controls.Add(this.button_close);
            this.panel_bottom.Dock = DockStyle.Bottom;
            this.panel_bottom.Name = "panel_bottom";
            // 
            // NewsPopForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.button_close;
            this.ClientSize = new Size(560, 420);
            this.Controls.Add(this.textBox_content);
            this.Controls.Add(this.listView_news);
            this.Controls.Add(this.panel_bottom);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewsPopForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "系统公告";
            this.panel_bottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
