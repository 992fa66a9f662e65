/*
 * Main window built in code: a dark header panel with page buttons and window buttons sits above a
 * fill panel that pages are shown in. When OptimizeSingleton raises MainFormLoaded, the trade
 * container is put into that panel on the UI thread, and the header button does the same later.
 * Dragging the header moves the window only while it is in Normal state. Closing asks for
 * confirmation unless isForceExit is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MatchTrader.Frame;
using MatchTrader.Frame.Core;

namespace MatchTrader
{
    /// <summary>
    /// 主窗体：标题栏（页面按钮、最小化、最大化、关闭，拖动移动窗体）和内容区 MainPanel。
    /// 主窗体加载完成后在内容区显示交易容器；关闭主窗体即退出程序（登录窗体只是隐藏）。
    /// </summary>
    public class MainForm : MainFormFrame
    {
        private Panel panel_head;
        private Label label_title;
        private Button button_trade;
        private Button button_bankSign;
        private Button button_min;
        private Button button_max;
        private Button button_close;
        private Panel panel_main;
        private Point dragStart;
        private bool isDragging;

        public MainForm()
        {
            InitializeComponent();
            // Registered only after InitializeComponent has created panel_main; "MainPanel" is the
            // target name that ShowTrade passes to HeadClickListener.
            controlDict["MainPanel"] = panel_main;
            OptimizeSingleton.CreateInstance().MainFormLoaded += MainForm_MainFormLoaded;
            UIHelper.SetIcon(this);
        }

        /// <summary>
        /// 在后台线程上触发，而且可能早在窗体加载完成之前（此时 InvokeRequired 还不可靠），所以总是投递到界面线程
        /// </summary>
        private void MainForm_MainFormLoaded()
        {
            BeginInvoke(new MethodInvoker(ShowTrade));
        }

        private void ShowTrade()
        {
            HeadClickListener("TradeContainerForm", "", "MainPanel", "ProductList", "");
        }

        private void button_trade_Click(object sender, EventArgs e)
        {
            ShowTrade();
        }

        private void button_bankSign_Click(object sender, EventArgs e)
        {
            HeadClickListener("BankSignDetailForm2", "dialog", "", "", "银行签约");
        }

        private void button_min_Click(object sender, EventArgs e)
        {
            MinWindows();
        }

        private void button_max_Click(object sender, EventArgs e)
        {
            ChangeWindowStates();
        }

        private void button_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void panel_head_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a left-button press starts a drag. Screen coordinates are used because they
            // stay valid while the form moves under the cursor.
            isDragging = e.Button == MouseButtons.Left;
            dragStart = Control.MousePosition;
        }

        private void panel_head_MouseMove(object sender, MouseEventArgs e)
        {
            // A maximized or minimized window ignores dragging.
            if (isDragging && WindowState == FormWindowState.Normal)
            {
                Point now = Control.MousePosition;
                MoveFrame(now.X - dragStart.X, now.Y - dragStart.Y);
                // Resetting the start point makes each event move the frame only by its own
                // increment. For example, a cursor going from x=100 to x=105 moves the frame 5
                // once, not again on the next event.
                dragStart = now;
            }
        }

        private void panel_head_MouseUp(object sender, MouseEventArgs e)
        {
            isDragging = false;
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // isForceExit is never set in this class; when it is true, the close goes ahead
            // without the question.
            if (!isForceExit && MessageBox.Show("确定要退出" + GlobalSingleton.SoftName + "吗？", "退出", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Exit();
        }

        private Button HeadButton(string text, int width, EventHandler click)
        {
            Button button = new Button { Text = text, Width = width, Dock = DockStyle.Right, FlatStyle = FlatStyle.Flat, ForeColor = Color.White };
            button.FlatAppearance.BorderSize = 0;
            button.Click += click;
            return button;
        }

        private void InitializeComponent()
        {
            this.label_title = new Label { Text = GlobalSingleton.SoftName, Dock = DockStyle.Left, AutoSize = true, Padding = new Padding(8, 8, 20, 0), ForeColor = Color.White, Font = new Font(Font.FontFamily, 11F, FontStyle.Bold) };
            this.button_trade = HeadButton("交易", 70, button_trade_Click);
            this.button_bankSign = HeadButton("银行签约", 80, button_bankSign_Click);
            this.button_min = HeadButton("_", 32, button_min_Click);
            this.button_max = HeadButton("□", 32, button_max_Click);
            this.button_close = HeadButton("×", 32, button_close_Click);
            this.button_trade.Dock = this.button_bankSign.Dock = DockStyle.Left;
            this.button_trade.Name = "button_trade";
            this.button_bankSign.Name = "button_bankSign";
            this.panel_head = new Panel { Name = "panel_head", Dock = DockStyle.Top, Height = 32, BackColor = Color.FromArgb(40, 44, 52) };
            this.panel_head.Controls.AddRange(new Control[] { button_bankSign, button_trade, label_title, button_min, button_max, button_close });
            this.panel_head.MouseDown += panel_head_MouseDown;
            this.panel_head.MouseMove += panel_head_MouseMove;
            this.panel_head.MouseUp += panel_head_MouseUp;
            this.panel_main = new Panel { Name = "panel_main", Dock = DockStyle.Fill };
            this.Controls.Add(this.panel_main);
            this.Controls.Add(this.panel_head);
            this.ClientSize = new Size(1100, 720);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosing += MainForm_FormClosing;
            this.FormClosed += MainForm_FormClosed;
        }
    }
}
