/*
 * Hosts the trading client's main borderless window and keeps its server session alive. On load it
 * subscribes to the shared TCP connection's events and starts a heartbeat. It also starts a
 * background thread that reconnects each time a connect failure, send failure or heartbeat stop
 * signals the shared AutoResetEvent. A successful connect logs in again with the stored sign
 * string, reloads products and broadcasts that the network is back to normal. Server notices
 * arrive as JSON and are dispatched by type to cache updates, broadcast events, a news popup or a
 * forced close. Public methods give callers navigation, window-state control and user info, and
 * quick keys are registered at load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Galnelix.Framework.WinFormMVC;
using MatchServer.Model;
using MatchTrader.Frame.Core;
using MatchServer.Model.Notices;
using MatchTrader.NetCore;
using System.Threading;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace MatchTrader.Frame
{
    /// <summary>
    /// The attribute exposes the public methods below, such as HeadClickListener, GetUserInfo and
    /// MoveFrame, to callers that go through COM.
    /// </summary>
    [ComVisibleAttribute(true)]
    public class MainFormFrame : Form
    {
        /// <summary>
        /// Shared application state: TCP connection, product cache, login identity and quick-key
        /// registry are all reached through this one instance.
        /// </summary>
        GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();
        /// <summary>
        /// Maps a parent name to a host control. GetControl looks names up here, and
        /// HeadClickListener uses the result as the parent when it shows a form.
        /// </summary>
        protected Dictionary<string, Control> controlDict = new Dictionary<string, Control>();
        Panel hiddenPanel = new Panel();
        private TradeContainerForm TradeForm;
        Heartbeat heartbeat;
        string defaultPage = "";
        NewsLoader newsLoader = new NewsLoader();
        /// <summary>
        /// Auto-reset, so each Set releases one WaitOne in TryConnect and then re-arms. Several
        /// failures signalled before the loop waits again lead to one Connect, not several.
        /// </summary>
        AutoResetEvent connectResetEvent = new AutoResetEvent(false);
        bool first = true;
        public Color borderColor { set; get; }
        public LoginControl loginControl { set; get; }

        public MainFormFrame()
        {
            // Runs first so designer settings such as KeyPreview and the Load and KeyDown handlers
            // exist before the fields below are used.
            InitializeComponent();
            // One TradeContainerForm is kept for the frame's whole life, and HeadClickListener
            // shows this same instance each time instead of creating a new one.
            TradeForm = new TradeContainerForm();
            TradeForm.ParamList = "ProductList";
            BackColor = borderColor;
            IniFile file = new IniFile(globalSingleton.CfgFilePath);
            // The [SysCfg] DefaultPage value from the config file decides what CheckDefaultPage
            // returns; an empty or missing value falls back to GlobalSingleton.DefaultPage.
            defaultPage = file.ReadValue("SysCfg", "DefaultPage");
            if (string.IsNullOrEmpty(defaultPage))
            {
                defaultPage = GlobalSingleton.DefaultPage;
            }
        }
        /// <summary>
        /// Set to true just before each Close that a server notice forces, so that the close path
        /// can tell a forced exit from a user close.
        /// </summary>
        protected bool isForceExit = false;
        private void MainFormFrame_Load(object sender, EventArgs e)
        {
            // Skipped in the designer so that no connection, thread or server call starts while
            // the form is being edited.
            if (!DesignMode)
            {
                Text = GlobalSingleton.SoftName;
                heartbeat = new Heartbeat(5);
                heartbeat.HeartStop += heartbeat_HeartStop;
                globalSingleton.TCPSingleton.ConnectFail += TCPSingleton_ConnectFail;
                globalSingleton.TCPSingleton.ConnectSucc += TCPSingleton_ConnectSucc;
                globalSingleton.TCPSingleton.ReLoginOtherPlace += TCPSingleton_ReLoginOtherPlace;
                globalSingleton.TCPSingleton.HeartBeatRecv += TCPSingleton_HeartBeatRecv;
                globalSingleton.TCPSingleton.SendFail += TCPSingleton_SendFail;
                globalSingleton.TCPSingleton.ServiceStop += TCPSingleton_ServiceStop;
                globalSingleton.TCPSingleton.Notice += TCPSingleton_Notice;
                // The handlers are attached before the heartbeat starts, so a heartbeat stop
                // raised right away still reaches heartbeat_HeartStop.
                heartbeat.Start();

                // The event is unsignalled, so the reconnect thread blocks until the first failure
                // instead of connecting at once.
                connectResetEvent.Reset();

                // Background thread, so its endless wait loop does not keep the process alive
                // after the window closes.
                Thread t = new Thread(new ThreadStart(TryConnect));
                t.IsBackground = true;
                t.Start();

                {
                    Panel hiddenPanel = new Panel();
                    // Loads the trade form into a local panel that is not added to the window, so
                    // its contents are built before the user first opens it.
                    TradeForm.ShowInParent(hiddenPanel);

                    // The handler is attached before the broadcast thread starts, so
                    // MainFormFrame_MainFormLoaded is sure to receive the broadcast.
                    OptimizeSingleton.CreateInstance().MainFormLoaded += MainFormFrame_MainFormLoaded;
                    Thread loadedThread = new Thread(new ThreadStart(() =>
                    {
                        OptimizeSingleton.CreateInstance().BroadCast_MainFormLoaded();
                    }));
                    loadedThread.Start();

                    GlobalEventSingleton.CreateInstance().ProductDeputeClearEvent += MainFormFrame_ProductDeputeClearEvent;

                    AddQuickKeys();

                    this.Focus();
                }
               
            }
        }

        /// <summary>
        /// Raised through the global event hub when the previous day's orders are cleared. It tells
        /// the user to log in again and closes the frame on the UI thread.
        /// </summary>
        private void MainFormFrame_ProductDeputeClearEvent()
        {
            UIHelper.UIMethod(this, () =>
            {
                MessageBox.Show("交易清空上一日委托，请重新登录软件，更新交易参数！");
                this.isForceExit = true;
                this.Close();
            });
        }

        /// <summary>
        /// Can run off the UI thread. Hiding the login control and hooking the mouse wheel go
        /// through UIHelper.UIMethod, while the news request is made from the calling thread.
        /// </summary>
        void MainFormFrame_MainFormLoaded()
        {
            UIHelper.UIMethod(loginControl, () =>
            {
                loginControl.HideForm();
                this.MouseWheel += MainFormFrame_MouseWheel;
            });
         
            newsLoader.GetNewsListByMaxId();
            newsLoader.NewsListByMaxIdLoadFinish += newsLoader_NewsListByMaxIdLoadFinish;

        }

        void MainFormFrame_MouseWheel(object sender, MouseEventArgs e)
        {
            // Forwards wheel events received by the frame to every subscriber of the global event
            // hub.
            GlobalEventSingleton.CreateInstance().BroadCast_MouseWheal(e);
        }

        void TCPSingleton_HeartBeatRecv()
        {
        }

        /// <summary>
        /// Guards against overlapping news requests: set when a "News" notice starts a load,
        /// cleared in newsLoader_NewsListByMaxIdLoadFinish.
        /// </summary>
        bool isLoadingNews = false;

        /// <summary>
        /// The message is a JSON list of NoticeItem, each with an int Key matched against
        /// NoticeType and a Value holding its own JSON payload.
        /// </summary>
        void TCPSingleton_Notice(string msg)
        {
            List<NoticeItem> list = new List<NoticeItem>();
            bool isErr = false;
            try
            {
                list = JsonConvert.DeserializeObject<List<NoticeItem>>(msg);
            }
            catch
            {
                // If the outer list cannot be parsed, the whole message is dropped without any
                // report.
                isErr = true;
            }

            if (!isErr)
            {
                GlobalEventSingleton globalEvent = GlobalEventSingleton.CreateInstance();
                foreach (NoticeItem item in list)
                {
                    switch (item.Key)
                    {
                        case (int)NoticeType.CustomerNotice:
                            // Each item has its own try/catch, so one bad payload is skipped and
                            // the items after it are still processed.
                            try
                            {
                                CustomerNotice customerNotice = JsonConvert.DeserializeObject<CustomerNotice>(item.Value);
                                if (customerNotice.IsNotice)
                                {
                                    // Position takes precedence. A CodeList with both "Position"
                                    // and "Depute" runs only LoadAll, and LoadDepute runs only
                                    // when "Position" is absent.
                                    if (customerNotice.CodeList.Contains("Position"))
                                    {
                                        globalSingleton.TradeTotalLoader.LoadAll();
                                    }
                                    else if (customerNotice.CodeList.Contains("Depute"))
                                    {
                                        globalSingleton.TradeTotalLoader.LoadDepute("");
                                    }

                                    // The close is marshalled to the UI thread because this
                                    // handler is raised by the TCP layer.
                                    if (customerNotice.CodeList.Contains("Clear"))
                                    {
                                        UIHelper.UIMethod(this, () =>
                                        {
                                            MessageBox.Show("交易清空上一日委托，请重新登录软件，更新交易参数！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                            this.isForceExit = true;
                                            this.Close();
                                        });
                                    }

                                    if (customerNotice.CodeList.Contains("MoneyChange"))
                                    {
                                        globalEvent.BroadCast_MoneyChange();
                                    }

                                    if (customerNotice.CodeList.Contains("ProductChange"))
                                    {
                                        UIHelper.UIMethod(this, () =>
                                        {
                                            MessageBox.Show("系统产品和产品分类发生了更改，请退出重新登录，以便获得最新产品信息", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                            this.isForceExit = true;
                                            this.Close();
                                        });
                                    }

                                    if (customerNotice.CodeList.Contains("News"))
                                    {
                                        // If a load is already running, further "News" notices are
                                        // ignored until the finish handler clears the flag.
                                        if (!isLoadingNews)
                                        {
                                            isLoadingNews = true;
                                            newsLoader.GetNewsListByMaxId();
                                        }
                                    }
                                }
                                else if (customerNotice.IsRemoteLogin)
                                {
                                    UIHelper.UIMethod(this, () =>
                                    {
                                        MessageBox.Show(String.Format("您的账户在异地登陆，请检查您的账户安全\r\n登陆地址为{0}\r\n", customerNotice.RemoteIP), "安全提醒", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        this.isForceExit = true;
                                        this.Close();
                                    });
                                }
                            }
                            catch
                            {

                            }
                            break;
                        case (int)NoticeType.ProductNotice:
                            try
                            {
                                // The payload is a dictionary keyed by int. It updates the product
                                // cache, and then the same dictionary is broadcast to listeners.
                                Dictionary<int, ProductNotice> notices = JsonConvert.DeserializeObject<Dictionary<int, ProductNotice>>(item.Value);
                                globalSingleton.ProductPoolCache.ModifyProducts(notices);
                                globalEvent.BroadCast_ProductNotice(notices);
                            }
                            catch
                            {
                            }
                            break;
                        case (int)NoticeType.ProductDetailNotice:
                            try
                            {
                                Dictionary<int, ProductDetailsNotice> notices = JsonConvert.DeserializeObject<Dictionary<int, ProductDetailsNotice>>(item.Value);
                                // For detail and depute notices, ModifyProducts returns a list of
                                // ints, and that list is broadcast instead of the raw notices.
                                List<int> pIdList = globalSingleton.ProductPoolCache.ModifyProducts(notices, false);
                                globalEvent.BroadCast_ProductDetailNotice(pIdList);
                            }
                            catch
                            {
                            }
                            break;
                        case (int)NoticeType.DeputeNotice:
                            try
                            {
                                Dictionary<int, ProductDeputeCountModel> notices = JsonConvert.DeserializeObject<Dictionary<int, ProductDeputeCountModel>>(item.Value);
                                List<int> pIdList = globalSingleton.ProductPoolCache.ModifyProducts(notices);
                                globalEvent.BroadCast_ProductDepute(pIdList);
                            }
                            catch
                            {
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the message and then ends the whole process with exit code 0, without the normal
        /// form close path.
        /// </summary>
        void TCPSingleton_ServiceStop()
        {
            MessageBox.Show("您的系统账户有异常，被禁止登录，如有疑问请联系客服人员！");
            Environment.Exit(0);
        }

        void TCPSingleton_ReLoginOtherPlace(string ip)
        {
            // Invoke blocks this thread until the user dismisses the box, so the process exits
            // only after the message has been read.
            this.Invoke(new MethodInvoker(() =>
            {
                MessageBox.Show("您的账户已经在异地登录，IP：" + ip + "，如有疑问请联系客服人员！");
            }));
            Environment.Exit(0);
        }

        /// <summary>
        /// Signalling the event wakes TryConnect for one reconnect attempt. The broadcast lets
        /// listeners show the disconnected state.
        /// </summary>
        void TCPSingleton_SendFail()
        {
            connectResetEvent.Set();
            GlobalEventSingleton.CreateInstance().BroadCast_NetChange(NetStatus.DisConnect, 0);
        }

        void TCPSingleton_ConnectSucc()
        {
            // Each successful connect, first or reconnect, is followed by a login using the stored
            // sign string.
            TryLogin();

        }

        void TCPSingleton_ConnectFail()
        {
            connectResetEvent.Set();
            GlobalEventSingleton.CreateInstance().BroadCast_NetChange(NetStatus.ConnectFail, 0);
        }

        private void heartbeat_HeartStop()
        {
            // A heartbeat stop is treated like a send failure: one reconnect attempt and a
            // DisConnect broadcast.
            connectResetEvent.Set();
            GlobalEventSingleton.CreateInstance().BroadCast_NetChange(NetStatus.DisConnect, 0);
        }

        /// <summary>
        /// Runs forever on the background thread, making one Connect call per signal. A failed
        /// Connect raises ConnectFail, which signals again, so attempts repeat until one succeeds.
        /// </summary>
        private void TryConnect()
        {
            while (true)
            {
                connectResetEvent.WaitOne();

                globalSingleton.TCPSingleton.Connect();
            }
        }

        private void TryLogin()
        {
            string curSignStr = globalSingleton.SignStr;
            // CustomerId is cleared before the call and set again only in loginCall_FuncResult, so
            // it reads 0 while the re-login is pending or after it fails.
            globalSingleton.CustomerId = 0;

            Dictionary<string, string> dictAlert = new Dictionary<string, string>();
            FuncCall<ReLoginModel_in, LoginResultModel_out> loginCall = new FuncCall<ReLoginModel_in, LoginResultModel_out>();
            ReLoginModel_in model = new ReLoginModel_in();
            model.SignStr = curSignStr;
            loginCall.FuncError += loginCall_FuncError;
            loginCall.FuncResult += loginCall_FuncResult;
            loginCall.Call("ReLogin", model, out dictAlert);
            // Any entry in dictAlert counts as a failed re-login and shows a message on the UI
            // thread.
            if (dictAlert.Count > 0)
            {
                UIHelper.UIMethod(this, () =>
                {
                    MessageBox.Show("掉线后重新登陆失败");
                });
            }
        }

        /// <summary>
        /// Closing and then connecting raises ConnectSucc on success, which leads to TryLogin with
        /// the current sign string.
        /// </summary>
        public void ReLogin()
        {
            globalSingleton.TCPSingleton.Close();
            globalSingleton.TCPSingleton.Connect();
        }

        void loginCall_FuncResult(LoginResultModel_out result)
        {
            globalSingleton.CustomerId = result.CustomerId;
            // The server returns a new sign string, which replaces the stored one and is used on
            // the next re-login.
            globalSingleton.SignStr = result.SignStr;
            globalSingleton.TrueName = result.TrueName;

            globalSingleton.KlineDownLoadSite = result.KLineDownLoadWebSite;
            ProductLoader loader = new ProductLoader();
            // Products are reloaded after every re-login, before the relogin and network-normal
            // broadcasts go out.
            loader.LoadProduct();

            GlobalEventSingleton.CreateInstance().BroadCast_ReloginEvent();
            GlobalEventSingleton.CreateInstance().BroadCast_NetChange(NetStatus.Normal, 100);
        }

        void newsLoader_NewsListByMaxIdLoadFinish(List<NewsModel_out> newsList)
        {
            MethodInvoker call = null;
            // Cleared even for an empty list, so the next "News" notice can start a new load.
            isLoadingNews = false;
            if (newsList.Count > 0)
            {
                call = new MethodInvoker(() =>
                {
                    isLoadingNews = false;
                    NewsPopForm newForm = new NewsPopForm();
                    newForm.SetNews(newsList);
                    newForm.ShowDialog();
                });
                // Invoke waits until the modal NewsPopForm closes, so the loader's thread is held
                // for as long as the popup is open.
                this.Invoke(call);
            }
        }

        void loginCall_FuncError(ErrorModel_out error)
        {
            UIHelper.AlertFuncErr(this, error);
        }

        /// <summary>
        /// Returns null when no control is registered under the name. FormCallFactory.Show is then
        /// given a null parent.
        /// </summary>
        private Control GetControl(string controlName)
        {
            if (controlDict.ContainsKey(controlName))
            {
                return controlDict[controlName];
            }
            return null;
        }

        /// <summary>
        /// Opens a form by class name under the named parent. "TradeContainerForm" reuses the kept
        /// instance and the param, while any other name goes through the factory with type and
        /// title.
        /// </summary>
        public void HeadClickListener(string className, string type, string parentName, string param, string formTitle)
        {
            if (className != "TradeContainerForm")
            {
                FormCallFactory.Show(className, type, GetControl(parentName), param, formTitle, false);
            }
            else
            {
                FormCallFactory.Show(TradeForm, GetControl(parentName), param);
                TradeForm.Focus();
            }

            // The case-insensitive check returns focus to the frame after a web popup is shown.
            if (className.ToLower() == "webpopform")
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Returns null when no user name is set. Otherwise it returns "UserName,TrueName", with
        /// any comma inside a name replaced by '#', so the one comma always separates the two
        /// fields; for example "a,b" and "Li" give "a#b,Li".
        /// </summary>
        public string GetUserInfo()
        {
            string userinfo = null;
            if (!string.IsNullOrEmpty(globalSingleton.UserName))
            {
                userinfo += globalSingleton.UserName.Replace(',', '#') + "," + globalSingleton.TrueName.Replace(',', '#');
            }

            return userinfo;
        }

        /// <summary>
        /// Returns "1" unless the configured default page is "trade", ignoring case. In that case
        /// it returns "2" when the product cache is empty and "3" when it has products.
        /// </summary>
        public string CheckDefaultPage()
        {
            string page = "1";
            if (!string.IsNullOrEmpty(defaultPage) && defaultPage.ToLower().Equals("trade"))
            {
                int pCount = globalSingleton.ProductPoolCache.GetAllProduct().Count;
                if (pCount <= 0)
                {
                    page = "2";
                }
                else
                {
                    page = "3";
                }
            }

            return page;
        }
        /// <summary>
        /// Shifts the window by the given offsets; for example (10, -5) moves it 10 pixels right
        /// and 5 up.
        /// </summary>
        public void MoveFrame(int x, int y)
        {
            Top += y;
            Left += x;
        }

        public void ChangeWindowStates()
        {
            if (WindowState == System.Windows.Forms.FormWindowState.Normal)
            {
                // Caps the size to the primary screen's working area before maximizing, so the
                // borderless window fills that area instead of the whole screen.
                this.MaximumSize = new System.Drawing.Size(
                System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width,
                System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height);
                this.WindowState = System.Windows.Forms.FormWindowState.Maximized;

            }
            else
            {
                this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            }
        }

        public void MaxWindows()
        {
            WindowState = FormWindowState.Maximized;
        }

        public void MinWindows()
        {
            WindowState = FormWindowState.Minimized;
        }

        public void NormalWindows()
        {
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// KeyValue D0 to Z covers the digit keys 0–9 and the letters A–Z. These are not
        /// broadcast. All other keys are.
        /// </summary>
        private void MainFormFrame_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the frame sees every key before its child controls. Only keys
            // outside the D0–Z range reach the global broadcast.
            if (e.KeyValue >= (int)Keys.D0 && e.KeyValue <= (int)Keys.Z)
            {
                return;
            }
            GlobalEventSingleton.CreateInstance().BroadCast_KeyDown(e);

        }

        private void AddQuickKeys()
        {
            // The registry is initialised first, then filled in order: indicators, products, chart
            // views, drawing tools and periods, with Type values 0 to 4 marking these groups.
            globalSingleton.InitiQuickKey();

            // Entries are separated by ';' and fields by ','. For example "MA,MA,平均线,0" gives Key
            // MA, Name MA, Note 平均线, Type 0 and Param MA.
            string indicatorKeys = "MACD,MACD,平滑异均线,0;MA,MA,平均线,0;CCI,CCI,CCI,0;BOLL,BOLL,BOLL,0;DEM,DEM,DEM,0;VOL,VOL,成交量,0;SAR,SAR,动态止损,0;KDJ,KDJ,KDJ,0";
            string[] entries = indicatorKeys.Split(';');
            foreach (string entry in entries)
            {
                string[] fields = entry.Split(',');
                // An entry without exactly four fields is skipped. A non-numeric fourth field
                // would make int.Parse throw.
                if (fields.Length == 4)
                {
                    globalSingleton.AddQuickKey(new QuickKey() { Key = fields[0], Name = fields[1], Note = fields[2], Type = int.Parse(fields[3]), Param = fields[0] });
                }
            }

            List<ProductModel_out> pList = globalSingleton.ProductPoolCache.GetAllProduct();
            foreach (ProductModel_out p in pList)
            {

                // Each product gets two keys: its trimmed code, and the initial letters of its
                // name from GetSpellCode. Both point to the trimmed code as Param.
                globalSingleton.AddQuickKey(new QuickKey() { Key = p.Code.Trim(), Name = p.Code.Trim(), Type = 1, Note = p.Name.Trim(), Param = p.Code.Trim() });
                globalSingleton.AddQuickKey(new QuickKey() { Key = GetSpellCode(p.Name), Name = GetSpellCode(p.Name), Note = p.Name + p.Code, Type = 1, Param = p.Code.Trim() });

            }


            globalSingleton.AddQuickKey(new QuickKey() { Key = "KXT", Name = "KXT", Type = 2, Note = "K线图", Param = "kchart" });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "FST", Name = "FST", Note = "分时图", Type = 2, Param = "minutechart" });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "HQLB", Name = "HQLB", Note = "行情列表", Type = 2, Param = "productlist" });

            globalSingleton.AddQuickKey(new QuickKey() { Key = "QSX", Name = "QSX", Note = "趋势线", Param = "Trendline", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "QSX", Name = "QSX", Note = "趋势线", Param = "Trendline", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "TDX", Name = "TDX", Note = "通道线", Param = "ChannelLine", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "XGSX", Name = "XGSX", Note = "下甘氏线", Param = "DownGannLine", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "SGSX", Name = "SGSX", Note = "上甘氏线", Param = "UpGannLine", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "HJFGH", Name = "HJFGH", Note = "黄金分割弧", Param = "GoldDivisioArcs", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "SX", Name = "SX", Note = "竖线", Param = "Vertically", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "HX", Name = "HX", Note = "竖线", Param = "Vertically", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "HJFGX", Name = "HJFGX", Note = "黄金分割线", Param = "GoldDivisioLine", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "FBNQX", Name = "FBNQX", Note = "斐波那契线", Param = "FibonacciLine", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "XXHGFX", Name = "XXHGFX", Note = "线性回归分析", Param = "LinearRegression", Type = 3 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "WZ", Name = "WZ", Note = "文字", Param = "Label", Type = 3 });

            // Period keys "91" to "98": the n of each param P_n is the PeriodType index its note names
            // (1 min 0, 5 min 1, 30 min 3, 1 h 4, 4 h 5, day 6, week 7, month 8).
            globalSingleton.AddQuickKey(new QuickKey() { Key = "91", Name = "91", Note = "一分钟", Param = "P_0", Type = 4 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "92", Name = "92", Note = "五分钟", Param = "P_1", Type = 4 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "93", Name = "93", Note = "30分钟", Param = "P_3", Type = 4 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "94", Name = "94", Note = "1小时", Param = "P_4", Type = 4 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "95", Name = "95", Note = "4小时", Param = "P_5", Type = 4 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "96", Name = "96", Note = "日线", Param = "P_6", Type = 4 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "97", Name = "97", Note = "周线", Param = "P_7", Type = 4 });
            globalSingleton.AddQuickKey(new QuickKey() { Key = "98", Name = "98", Note = "月线", Param = "P_8", Type = 4 });
        }

        /// <summary>
        /// Builds one letter per character of the name; for example the name "AB1" returns "AB1". A
        /// null argument throws when Length is read.
        /// </summary>
        public string GetSpellCode(string CnStr)
        {
            string strTemp = "";
            int iLen = CnStr.Length;
            int i = 0;
            for (i = 0; i <= iLen - 1; i++)
            {
                strTemp += GetCharSpellCode(CnStr.Substring(i, 1));
            }
            return strTemp;
        }

        private string GetCharSpellCode(string CnChar)
        {
            long iCnChar;
            byte[] bytes = Encoding.GetEncoding(936).GetBytes(CnChar);
            if (bytes.Length == 1)
            {
                // A character that encodes to one byte in code page 936 is returned in upper case,
                // so digits and Latin letters pass through unchanged.
                return CnChar.ToUpper();
            }
            else
            {
                // The first two bytes of the character in GB2312 (code page 936) are combined as first *
                // 256 + second. For example, bytes 200 and 100 give 51300. That value is then
                // matched against the letter ranges below.
                int firstByte = bytes[0];
                int secondByte = bytes[1];
                iCnChar = firstByte * 256 + secondByte;
            }
            // The ranges are checked in ascending order, and a value that falls in none of them
            // returns "?".
            if ((iCnChar >= 45217) && (iCnChar <= 45252))
            {
                return "A";
            }
            else if ((iCnChar >= 45253) && (iCnChar <= 45760))
            {
                return "B";
            }
            else if ((iCnChar >= 45761) && (iCnChar <= 46317))
            {
                return "C";
            }
            else if ((iCnChar >= 46318) && (iCnChar <= 46825))
            {
                return "D";
            }
            else if ((iCnChar >= 46826) && (iCnChar <= 47009))
            {
                return "E";
            }
            else if ((iCnChar >= 47010) && (iCnChar <= 47296))
            {
                return "F";
            }
            else if ((iCnChar >= 47297) && (iCnChar <= 47613))
            {
                return "G";
            }
            else if ((iCnChar >= 47614) && (iCnChar <= 48118))
            {
                return "H";
            }
            else if ((iCnChar >= 48119) && (iCnChar <= 49061))
            {
                return "J";
            }
            else if ((iCnChar >= 49062) && (iCnChar <= 49323))
            {
                return "K";
            }
            else if ((iCnChar >= 49324) && (iCnChar <= 49895))
            {
                return "L";
            }
            else if ((iCnChar >= 49896) && (iCnChar <= 50370))
            {
                return "M";
            }
            else if ((iCnChar >= 50371) && (iCnChar <= 50613))
            {
                return "N";
            }
            else if ((iCnChar >= 50614) && (iCnChar <= 50621))
            {
                return "O";
            }
            else if ((iCnChar >= 50622) && (iCnChar <= 50905))
            {
                return "P";
            }
            else if ((iCnChar >= 50906) && (iCnChar <= 51386))
            {
                return "Q";
            }
            else if ((iCnChar >= 51387) && (iCnChar <= 51445))
            {
                return "R";
            }
            else if ((iCnChar >= 51446) && (iCnChar <= 52217))
            {
                return "S";
            }
            else if ((iCnChar >= 52218) && (iCnChar <= 52697))
            {
                return "T";
            }
            else if ((iCnChar >= 52698) && (iCnChar <= 52979))
            {
                return "W";
            }
            else if ((iCnChar >= 52980) && (iCnChar <= 53640))
            {
                return "X";
            }
            else if ((iCnChar >= 53689) && (iCnChar <= 54480))
            {
                return "Y";
            }
            else if ((iCnChar >= 54481) && (iCnChar <= 55289))
            {
                return "Z";
            }
            else return "?";
        }

        /// <summary>
        /// Gives keyboard focus back to the frame on each tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            this.Focus();
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer component container when present, then lets the base Form release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the designer layout: borderless, double-buffered, padded by 4, with KeyPreview on,
        /// and wires the Load and KeyDown handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MainFormFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "MainFormFrame";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.Text = "MainFormFrame";
            this.Load += new System.EventHandler(this.MainFormFrame_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainFormFrame_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
