/*
 * Hosts a trading workspace window in two areas: panel2 shows one of five reusable product views,
 * chosen by the ParamList string, and panel1 below holds the bottom order form, which can collapse
 * to zero height. Global events from GlobalEventSingleton (product view changes, function keys,
 * quick commands and network status) each map to a view name and then call Fresh. Fresh clears
 * IsActive on the view recorded in oldForm and then shows and activates the new view. Unmodified
 * letter and digit keys pressed inside the child views open a modal quick input dialog. A
 * half-second timer shows a clock corrected by a server time offset, which is fetched again every
 * five minutes.
 */
using MatchServer.Model;
using MatchTrader.Frame.Core;
using MatchTrader.Frame.Properties;
using MatchTrader.Model;
using MatchTrader.NetCore;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    public class TradeContainerForm : FormFrame
    {
        /// <summary>
        /// Created in the constructor but docked into panel1 only on the first Fresh call.
        /// </summary>
        private BottomForm bottomForm;


        FormFrame topForm;


        GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();
        GlobalEventSingleton globalEventSingleton = GlobalEventSingleton.CreateInstance();


        /// <summary>
        /// Each view is created once and reused, so Fresh only re-parents an existing instance into
        /// panel2 and does not build a new one.
        /// </summary>
        ProductListForm listForm = new ProductListForm();
        ProductKChartForm kChartForm = new ProductKChartForm();
        ProductMinuteForm minuteForm = new ProductMinuteForm();
        ProductF10Form f10form = new ProductF10Form();
        ProductTicksForm tForm = new ProductTicksForm();

        /// <summary>
        /// Name of the view most recently shown by Fresh, or null before the first call; Fresh uses
        /// it to deactivate that view, and F5 uses it to toggle charts.
        /// </summary>
        string oldForm = null;

        /// <summary>
        /// Set to false whenever Load starts with the order panel collapsed.
        /// </summary>
        bool IsExpend = true;


        /// <summary>
        /// Ensures Fresh attaches bottomForm to panel1 only once.
        /// </summary>
        bool isFirst = true;

        private IContainer components = null;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ToolStripStatusLabel toolStripStatusLabel3;
        private ToolStripStatusLabel toolStripStatusLabel4;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripStatusLabel toolStripStatusLabel5;
        private Panel panel1;
        private Panel panel2;
        private ToolStripStatusLabel toolStripStatusLabel7;
        private ToolStripStatusLabel toolStripStatusLabel6;
        private Timer timeTimer1;

        /// <summary>
        /// The order panel starts expanded at 270 pixels; Load collapses it to 0 for guests and
        /// when the user setting does not ask for the split order panel.
        /// </summary>
        public TradeContainerForm()
        {

            this.InitializeComponent();

            this.bottomForm = new BottomForm();

            this.panel1.Height = 270;
        }


        /// <summary>
        /// Routes global product view change requests through ChangeTab, so they go through the
        /// same Fresh path as key commands.
        /// </summary>
        void TradeContainerForm_ProductFormChangeEvent(ProductFormType formType)
        {
            this.ChangeTab(formType);
        }

        private void TradeContainerForm_Load(object sender, EventArgs e)
        {
            // Guests always start with the order panel collapsed and the quick-trade label
            // visible; for other users the split setting decides.
            if (globalSingleton.IsVisitor)
            {
                this.IsExpend = false; 
                this.toolStripStatusLabel2.Visible = true;
                this.panel1.Height = 0;
            }
            else
            {
                if (globalSingleton.UserClientSetting.IsTradeContainerSplit)
                {
                    this.toolStripStatusLabel2.Visible = false;
                }
                else
                {
                    this.IsExpend = false;
                    this.panel1.Height = 0;
                } 
            }

            // These global subscriptions are removed again in Dispose.
            this.globalEventSingleton.ProductFormChangeEvent += new ProductFormChangeHandler(TradeContainerForm_ProductFormChangeEvent);
            this.globalEventSingleton.NetStatusChangeEvent += new NetStatusChangeHandler(TradeContainerForm_NetStatusChangeEvent);
            this.globalEventSingleton.KeyDownEvent += new KeyDownHandler(globalEventSingleton_KeyDownEvent);
            this.globalEventSingleton.QuickCommandEvent += new QuickCommandHandler(globalEventSingleton_QuickCommandEvent);

            // KeyPreview lets each child form see key presses before its focused control does, so
            // typing anywhere inside the view reaches ShowQuickCommand.
            this.listForm.KeyPreview = true;
            this.listForm.KeyDown += new KeyEventHandler(listForm_KeyDown);

            this.kChartForm.KeyPreview = true;
            this.kChartForm.KeyDown += new KeyEventHandler(kChartForm_KeyDown);

            this.minuteForm.KeyPreview = true;
            this.minuteForm.KeyDown += new KeyEventHandler(minuteForm_KeyDown);


            this.f10form.KeyPreview = true;
            this.f10form.KeyDown += new KeyEventHandler(f10form_KeyDown);

            // The first Fresh shows the view named by ParamList and also docks the bottom form.
            this.Fresh();

            this.timeTimer1.Start();

        }

        void f10form_KeyDown(object sender, KeyEventArgs e)
        {
            ShowQuickCommand(e);
        }

        void minuteForm_KeyDown(object sender, KeyEventArgs e)
        {
            ShowQuickCommand(e);
        }

        void kChartForm_KeyDown(object sender, KeyEventArgs e)
        {
            ShowQuickCommand(e);
        }

        void listForm_KeyDown(object sender, KeyEventArgs e)
        {
            this.ShowQuickCommand(e);
        }

        private void ShowQuickCommand(KeyEventArgs e)
        {
            // Keys.D0 through Keys.Z spans the digit and letter key codes; casting the code to
            // char gives the typed symbol, so pressing A yields "A". The dialog opens modally at
            // this form's bottom-right corner and is disposed after it closes.
            if (e.KeyValue >= (int)Keys.D0 && e.KeyValue <= (int)Keys.Z && e.Modifiers == Keys.None)
            {
                QuickInputForm quickInputForm = new QuickInputForm();
                quickInputForm.ShowLeft = this.Left + this.Width;
                quickInputForm.ShowTop = this.Top + this.Height;
                quickInputForm.InputString = ((char)e.KeyValue).ToString();
                quickInputForm.ShowDialog();
                quickInputForm.Dispose();

                return;
            }

            if (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9)
            {
                QuickInputForm quickInputForm = new QuickInputForm();
                quickInputForm.ShowLeft = this.Left + this.Width;
                quickInputForm.ShowTop = this.Top + this.Height;
                // Keys.NumPad7 prints as "NumPad7", which becomes "numpad7" after lowering and "7"
                // once the prefix is removed.
                quickInputForm.InputString = e.KeyCode.ToString().ToLower().Replace("numpad", "");
                quickInputForm.ShowDialog();
                quickInputForm.Dispose();

                return;
            }
        }

        /// <summary>
        /// Dispatches on key.Type: 2 means Param is a view name; 1 means Param is a product code;
        /// 0, 3 and 4 switch to the K-line view and then broadcast Param. For type 1, an unknown
        /// product falls through the later checks, none of which match, so nothing happens.
        /// </summary>
        void globalEventSingleton_QuickCommandEvent(QuickKey key)
        {
            if (key.Type == 2)
            {
                this.ParamList = key.Param;

                this.Fresh();
                return;
            }

            if (key.Type == 1)
            {
                ProductModel_out product = globalSingleton.ProductPoolCache.GetProduct(key.Param);
                if (product != null)
                {
                    globalSingleton.CurrentProductId = product.Id;

                    this.ParamList = "kchart";
                    this.Fresh();
                    return;
                }

            }


            if (key.Type == 0)
            {

                this.ParamList = "kchart";
                this.Fresh(); 

                // Runs after Fresh, so the K-line view is already shown and active when the
                // broadcast goes out.
                this.globalEventSingleton.BroadCast_AddChart(key.Param);

                  return;
            }

            if (key.Type == 3)
            {

                this.ParamList = "kchart";
                this.Fresh();
                this.globalEventSingleton.BroadCast_DrawLine(key.Param);
                return;
            }

            if (key.Type == 4)
            {

                this.ParamList = "kchart";
                this.Fresh();
                // 参数 P_n 的 n 即周期索引（PeriodType）
                this.globalEventSingleton.BroadCast_Period(int.Parse(key.Param.Substring(2)));
                return;
            }
        }

        /// <summary>
        /// Function keys map to views: F1 ticks, F5 chart toggle, F7 K-line, F10 F10 view, Esc and
        /// F2 product list, Enter chart toggle; F6 is swallowed with no action.
        /// </summary>
        void globalEventSingleton_KeyDownEvent(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                this.ParamList = "productticksform";
                this.Fresh();
                return;
            }

            if (e.KeyCode == Keys.F5)
            {
                // Toggles between the K-line and minute charts, based on the view last shown; from
                // any other view it goes to the K-line chart.
                if (this.oldForm == "kchart")
                {
                    this.ParamList = "minutechart";
                }
                else
                {
                    this.ParamList = "kchart";
                }
                this.Fresh();
                return;
            }

            if (e.KeyCode == Keys.F6)
            {
                return;
            }


            if (e.KeyCode == Keys.F7)
            {
                // Always ends on the K-line view, and calls Fresh even when that view is already
                // showing, which reloads it.
                if (ParamList.ToLower() != "kchart")
                {
                    this.ParamList = "kchart";
                }
                this.Fresh();
                return;
            }

            if (e.KeyCode == Keys.F10)
            {
                this.ParamList = "f10form";
                this.Fresh();
                return;
            }

            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.F2)
            {
                this.ParamList = "productlist";
                this.Fresh();
                return;
            }

            if (e.KeyCode == Keys.Enter)
            {
                // Unlike F5, this toggle reads ParamList rather than oldForm; any view other than
                // the two charts leads to the K-line chart.
                if (this.ParamList == "kchart")
                {
                    this.ParamList = "minutechart";
                }
                else if (this.ParamList == "minutechart")
                {
                    this.ParamList = "kchart";
                }
                else
                {
                    this.ParamList = "kchart";
                }

                this.Fresh();
            }
        }

        void TradeContainerForm_NetStatusChangeEvent(NetStatus status, decimal num)
        {
            // Any status other than Connected shows the NetStop image.
            if (status == NetStatus.Connected)
                UIHelper.UIMethod(this, () =>
                {
                    this.toolStripDropDownButton1.Image = Resources.NetConnect;
                }
             );
            else
                UIHelper.UIMethod(this, () =>
                {
                    this.toolStripDropDownButton1.Image = Resources.NetStop;
                }
            );
        }

        /// <summary>
        /// The previous view is deactivated before the new one is shown. If ParamList names no
        /// known view, nothing is shown and oldForm keeps its value, although that view has already
        /// been marked inactive.
        /// </summary>
        public override void Fresh()
        {
            if (this.oldForm != null)
            {
                switch (this.oldForm)
                {
                    case "productlist":
                        listForm.IsActive = false;
                        break;
                    case "kchart":

                   
                                kChartForm.IsActive = false;

                        break;

                    case "minutechart":

                        minuteForm.IsActive = false;
                        break;
                    case "f10form":

                        f10form.IsActive = false;
                        break;
                    case "productticksform":

                        tForm.IsActive = false;
                        break;
                }
            }



            // Lowering the name makes the match case-insensitive; ParamList must be non-null at
            // this point.
            switch (this.ParamList.ToLower())
            {
                case "productlist":
                    listForm.ShowInParent(this.panel2);
                    this.oldForm = "productlist";
                    listForm.Fresh();
                    listForm.Focus();
                    listForm.IsActive = true;
                    break;
                case "kchart":
                    kChartForm.ShowInParent(this.panel2);
                    kChartForm.Fresh();
                    kChartForm.Focus();
                    this.oldForm = "kchart";
                    kChartForm.IsActive = true;
                    break;

                case "minutechart":
                    minuteForm.ShowInParent(this.panel2);
                    minuteForm.Fresh();
                    minuteForm.Focus();
                    this.oldForm = "minutechart";
                    minuteForm.IsActive = true;
                    break;
                case "f10form":
                    f10form.ShowInParent(this.panel2);
                    f10form.Fresh();
                    f10form.Focus();
                    this.oldForm = "f10form";
                    f10form.IsActive = true;
                    break;
                case "productticksform":
                    tForm.ShowInParent(this.panel2);
                    tForm.Fresh();
                    tForm.Focus();
                    this.oldForm = "productticksform";
                    tForm.IsActive = true;
                    break;


            }

            // The bottom form receives a back-reference to this container and to its host panel
            // before it is shown.
            if (this.isFirst)
            {
                this.isFirst = false;
                this.bottomForm.TradeContainerForm = this;
                this.bottomForm.ParentPanel = panel1;
                this.bottomForm.ShowInParent(panel1);

            }
        }


        public void ChangeTab(ProductFormType formType)
        {


            // ProductFormType values other than these four leave ParamList unchanged, so the Fresh
            // call below just reloads the current view.
            switch (formType)
            {
                case ProductFormType.ProductList:
                    ParamList = "productlist";

                    break;

                case ProductFormType.ProductKChart:
                    ParamList = "kchart";

                    break;

                case ProductFormType.ProductMinuteChart:
                    ParamList = "minutechart";

                    break;
                case ProductFormType.F10Form:

                    ParamList = "f10form";
                    break;
                default:
                    break;
            }

            Fresh();

        }




        /// <summary>
        /// Collapses the order panel and shows the quick-trade label, which is the only control
        /// here that expands the panel again.
        /// </summary>
        public void HideTrade()
        {
            this.panel1.Height = 0;
            this.toolStripStatusLabel2.Visible = true;
        }

        private void toolStripStatusLabel2_Click(object sender, EventArgs e)
        {

            // Guests get a message saying that visitor logins cannot trade for now, and the panel
            // stays collapsed.
            if (globalSingleton.IsVisitor == true)
            {
                MessageBox.Show("您是以游客身份登陆的，暂时不可以交易！");
                return;
            }


            this.panel1.Height = 270;
            this.toolStripStatusLabel2.Visible = false;
        }

        /// <summary>
        /// 显示交易面板
        /// </summary>
        public void ShowTrade()
        {
            this.panel1.Height = 270;
            this.toolStripStatusLabel2.Visible = false;
        }
        /// <summary>
        /// Server time minus local time, in seconds, added to the local clock for display; it stays
        /// 0, showing local time, until the first server reply arrives.
        /// </summary>
        double subSecond = 0;

        /// <summary>
        /// Starts far in the past, so the first tick is more than 300 seconds later and fetches
        /// server time at once.
        /// </summary>
        DateTime lastCheckTime = DateTime.Parse("1970-01-01");


        /// <summary>
        /// Fires every 500 ms. For example, if subSecond is 2.5 and the local time is 10:00:00, the
        /// label shows 10:00:02, because the format drops fractions.
        /// </summary>
        private void timeTimer1_Tick(object sender, EventArgs e)
        {
            UIHelper.UIMethod(this, () =>
            {
                this.toolStripStatusLabel6.Text = DateTime.Now.AddSeconds(subSecond).ToString("yyyy-MM-dd HH:mm:ss");

            });



            // Re-syncs at most once every 300 seconds; lastCheckTime is updated before the
            // request, so a failed call still waits the full interval.
            if (DateTime.Now.Subtract(lastCheckTime).TotalSeconds > 300)
            {
                lastCheckTime = DateTime.Now;

                this.LoadServerTime();
            }
        }

        private void LoadServerTime()
        {
            Dictionary<string, string> errDict;

            // The request carries an empty ModelInBase to the "ServerTime" function; the result
            // arrives through funcCall_FuncResult, and errDict is not inspected here.
            MatchTrader.Frame.Core.FuncCall<Galnelix.Framework.WinFormMVC.ModelInBase, ServerTimeModel_out> funcCall
                 = new MatchTrader.Frame.Core.FuncCall<Galnelix.Framework.WinFormMVC.ModelInBase, ServerTimeModel_out>();
            funcCall.FuncResult += new FuncResultHandler<ServerTimeModel_out>(funcCall_FuncResult);


            Galnelix.Framework.WinFormMVC.ModelInBase model = new Galnelix.Framework.WinFormMVC.ModelInBase();

            funcCall.Call("ServerTime", model, out errDict);

        }

        void funcCall_FuncResult(ServerTimeModel_out result)
        {
            // The offset is taken when the reply is handled. For example, server 12:00:05 against
            // local 12:00:03 gives 2, and that value is used until the next sync.
            this.subSecond = result.ServerTime.Subtract(DateTime.Now).TotalSeconds; 
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Removing the four global handlers stops the long-lived singleton from keeping this
            // form reachable and calling into it after disposal; a new delegate for the same
            // method and target matches the one added in Load.
            if (disposing)
            {
                this.globalEventSingleton.ProductFormChangeEvent -= new ProductFormChangeHandler(TradeContainerForm_ProductFormChangeEvent);
                this.globalEventSingleton.NetStatusChangeEvent -= new NetStatusChangeHandler(TradeContainerForm_NetStatusChangeEvent);
                this.globalEventSingleton.KeyDownEvent -= new KeyDownHandler(globalEventSingleton_KeyDownEvent);
                this.globalEventSingleton.QuickCommandEvent -= new QuickCommandHandler(globalEventSingleton_QuickCommandEvent);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: panel2 fills, panel1 docks to the bottom above the status strip.
        /// Because panel2 is added first, it is docked last and takes whatever space the other two
        /// leave.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel5 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel7 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel6 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.timeTimer1 = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(917, 277);
            this.panel2.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 277);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(917, 253);
            this.panel1.TabIndex = 2;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel5,
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel3,
            this.toolStripStatusLabel7,
            this.toolStripStatusLabel6,
            this.toolStripStatusLabel4,
            this.toolStripDropDownButton1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 530);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(917, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel5
            // 
            this.toolStripStatusLabel5.Name = "toolStripStatusLabel5";
            this.toolStripStatusLabel5.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(243, 17);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Font = new System.Drawing.Font("新宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.toolStripStatusLabel2.ForeColor = System.Drawing.Color.Black;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(110, 17);
            this.toolStripStatusLabel2.Text = "点击快速交易";
            this.toolStripStatusLabel2.ToolTipText = "点击快速交易";
            this.toolStripStatusLabel2.Click += new System.EventHandler(this.toolStripStatusLabel2_Click);
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(243, 17);
            this.toolStripStatusLabel3.Spring = true;
            // 
            // toolStripStatusLabel7
            // 
            this.toolStripStatusLabel7.ForeColor = System.Drawing.Color.Black;
            this.toolStripStatusLabel7.Name = "toolStripStatusLabel7";
            this.toolStripStatusLabel7.Size = new System.Drawing.Size(80, 17);
            this.toolStripStatusLabel7.Text = "服务器时间：";
            // 
            // toolStripStatusLabel6
            // 
            this.toolStripStatusLabel6.ForeColor = System.Drawing.Color.Black;
            this.toolStripStatusLabel6.Margin = new System.Windows.Forms.Padding(0, 3, 15, 2);
            this.toolStripStatusLabel6.Name = "toolStripStatusLabel6";
            this.toolStripStatusLabel6.Size = new System.Drawing.Size(126, 17);
            this.toolStripStatusLabel6.Text = "2016-06-06 13:22:23";
            // 
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.ForeColor = System.Drawing.Color.Black;
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel4.Size = new System.Drawing.Size(56, 17);
            this.toolStripStatusLabel4.Text = "网络连接";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton1.Image = Resources.NetConnect;
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(29, 20);
            this.toolStripDropDownButton1.Text = "toolStripDropDownButton1";
            // 
            // timeTimer1
            // 
            this.timeTimer1.Interval = 500;
            this.timeTimer1.Tick += new System.EventHandler(this.timeTimer1_Tick);
            // 
            // TradeContainerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(917, 552);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.Name = "TradeContainerForm";
            this.Text = "交易容器";
            this.Load += new System.EventHandler(this.TradeContainerForm_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
