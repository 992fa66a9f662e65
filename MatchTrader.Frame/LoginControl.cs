/*
 * Runs the login sequence for the login form. The button, or Enter in the password box, disables
 * the inputs and starts a background thread. That thread connects, sends the login request, loads
 * categories and products, then loads account information, waiting on each step's events for at
 * most WaitMilliseconds per wait. Results go into the shared GlobalSingleton, and every UI update
 * is sent back through UIHelper.UIMethod. A failed step closes the TCP connection and re-enables
 * the inputs with the reason; success hands this control to MainForm and shows it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using MatchServer.Model;
using MatchTrader.Frame.Core;
using MatchTrader.NetCore;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 登录控件：连接服务器、登录、加载产品和账户信息，然后显示主窗体并隐藏登录窗体。
    /// 登录成功后断线重连和重新登录只由 MainFormFrame 负责。
    /// </summary>
    public class LoginControl : UserControl
    {
        /// <summary>
        /// 每一步等待服务器应答的最长时间
        /// </summary>
        private const int WaitMilliseconds = 15000;

        private GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();
        private Color fontColor = Color.Black;
        private Label label_user;
        private Label label_password;
        private TextBox textBox_user;
        private TextBox textBox_password;
        private Button button_login;
        private Label label_msg;

        public LoginControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 文字颜色（标签和提示信息）
        /// </summary>
        public Color FontColor
        {
            get { return fontColor; }
            set
            {
                fontColor = value;
                // Only the three labels take the colour; the text boxes and the button keep their
                // own.
                label_user.ForeColor = label_password.ForeColor = label_msg.ForeColor = value;
            }
        }

        /// <summary>
        /// 登录成功后显示的主窗体
        /// </summary>
        public MainFormFrame MainForm { get; set; }

        /// <summary>
        /// 隐藏登录窗体（它是程序的主窗体，不能关闭）
        /// </summary>
        public void HideForm()
        {
            FindForm().Hide();
        }

        private void button_login_Click(object sender, EventArgs e)
        {
            if (!ValidateHelper.Required("用户名", textBox_user) || !ValidateHelper.Required("密码", textBox_password))
            {
                return;
            }
            SetBusy(true, "正在连接服务器……");
            string userName = textBox_user.Text.Trim();
            string password = textBox_password.Text;
            // The trimmed user name and the password are read here, on the UI thread, so the
            // background thread never touches the text boxes.
            new Thread(() => DoLogin(userName, password)) { IsBackground = true }.Start();
        }

        private void textBox_password_KeyDown(object sender, KeyEventArgs e)
        {
            // Checking Enabled stops Enter from starting a second login while one is running,
            // because SetBusy disables the button.
            if (e.KeyCode == Keys.Enter && button_login.Enabled)
            {
                button_login_Click(sender, e);
            }
        }

        /// <summary>
        /// 登录流程，在后台线程上执行；任何一步失败都显示原因并恢复输入
        /// </summary>
        private void DoLogin(string userName, string password)
        {
            // Values from any earlier attempt are reset first, and the password is stored only as
            // its MD5 hash.
            globalSingleton.UserName = userName;
            globalSingleton.PasswordMD5 = Util.MD5(password);
            globalSingleton.CustomerId = 0;
            globalSingleton.IsVisitor = false;

            bool connected = false;
            // The handler is attached only while Connect runs, so connected becomes true only if
            // ConnectSucc is raised before Connect returns.
            ConnectSuccHandler connectSucc = () => connected = true;
            globalSingleton.TCPSingleton.ConnectSucc += connectSucc;
            globalSingleton.TCPSingleton.Connect();
            globalSingleton.TCPSingleton.ConnectSucc -= connectSucc;
            if (!connected)
            {
                Fail("连接服务器失败，请检查网络");
                return;
            }

            SetMessage("正在登录……");
            // Either callback sets the event, so a reply of either kind ends the wait, and no
            // reply ends it as a timeout after WaitMilliseconds.
            ManualResetEvent loginDone = new ManualResetEvent(false);
            LoginResultModel_out result = null;
            string error = null;
            FuncCall<LoginModel_in, LoginResultModel_out> loginCall = new FuncCall<LoginModel_in, LoginResultModel_out>();
            loginCall.FuncResult += r => { result = r; loginDone.Set(); };
            loginCall.FuncError += err => { error = err.ErrorMsg; loginDone.Set(); };
            Dictionary<string, string> errDict;
            loginCall.Call("Login", new LoginModel_in(), out errDict);
            if (!loginDone.WaitOne(WaitMilliseconds))
            {
                Fail("登录超时");
                return;
            }
            // error is checked first because result stays null when only FuncError fired; a
            // refused login shows the server's Msg.
            if (error != null || !result.IsSucc)
            {
                Fail(error ?? result.Msg);
                return;
            }

            globalSingleton.CustomerId = result.CustomerId;
            globalSingleton.SignStr = result.SignStr;
            globalSingleton.TrueName = result.TrueName;
            globalSingleton.KlineDownLoadSite = result.KLineDownLoadWebSite;
            globalSingleton.IsLogined = true;
            // The logged-in state is published to listeners before products start loading.
            GlobalEventSingleton.CreateInstance().BroadCast_NetChange(NetStatus.Normal, 100);

            SetMessage("正在加载产品……");
            string loadError = null;
            ManualResetEvent categoryDone = new ManualResetEvent(false);
            ManualResetEvent productDone = new ManualResetEvent(false);
            ProductLoader productLoader = new ProductLoader();
            productLoader.LoadCategorySucc += msg => categoryDone.Set();
            productLoader.LoadProductSucc += msg => productDone.Set();
            // An error sets both events, so neither wait below has to run to its timeout, and
            // loadError then supplies the message.
            productLoader.LoadErr += msg => { loadError = msg; categoryDone.Set(); productDone.Set(); };
            productLoader.Load();
            // The waits run one after the other, so the worst case is about 30 seconds. If the
            // category wait times out, the product wait is not entered.
            if (!categoryDone.WaitOne(WaitMilliseconds) || !productDone.WaitOne(WaitMilliseconds) || loadError != null)
            {
                Fail(loadError ?? "加载产品超时");
                return;
            }

            SetMessage("正在加载账户信息……");
            ManualResetEvent customerDone = new ManualResetEvent(false);
            // The handler is removed after the wait, whatever its outcome, so a late reply no
            // longer reaches this attempt's event.
            CustomerInfoLoadSuccHandler customerInfoLoaded = () => customerDone.Set();
            globalSingleton.TradeTotalLoader.CustomerInfoLoadSucc += customerInfoLoaded;
            globalSingleton.TradeTotalLoader.LoadAll();
            bool customerLoaded = customerDone.WaitOne(WaitMilliseconds);
            globalSingleton.TradeTotalLoader.CustomerInfoLoadSucc -= customerInfoLoaded;
            if (!customerLoaded)
            {
                Fail("加载账户信息超时");
                return;
            }

            // MainForm is used without a null check, so it has to be assigned before the login
            // button can be used.
            UIHelper.UIMethod(this, () =>
            {
                label_msg.Text = "";
                MainForm.loginControl = this;
                MainForm.Show();
            });
        }

        private void Fail(string message)
        {
            // The connection is closed on each failure, so the next attempt starts again from
            // Connect.
            globalSingleton.TCPSingleton.Close();
            UIHelper.UIMethod(this, () => SetBusy(false, message));
        }

        private void SetMessage(string message)
        {
            UIHelper.UIMethod(this, () => label_msg.Text = message);
        }

        private void SetBusy(bool busy, string message)
        {
            // Touches controls directly, so it must run on the UI thread: it is called straight
            // from the click handler, and otherwise through UIHelper.UIMethod.
            textBox_user.Enabled = textBox_password.Enabled = button_login.Enabled = !busy;
            label_msg.Text = message;
        }

        private void InitializeComponent()
        {
            this.label_user = new Label { Text = "用户名", Location = new Point(40, 22), AutoSize = true, BackColor = Color.Transparent };
            this.textBox_user = new TextBox { Name = "textBox_user", Location = new Point(100, 18), Width = 200 };
            this.label_password = new Label { Text = "密　码", Location = new Point(40, 60), AutoSize = true, BackColor = Color.Transparent };
            this.textBox_password = new TextBox { Name = "textBox_password", Location = new Point(100, 56), Width = 200, UseSystemPasswordChar = true };
            this.button_login = new Button { Name = "button_login", Text = "登 录", Location = new Point(100, 94), Size = new Size(200, 30) };
            this.label_msg = new Label { Name = "label_msg", Location = new Point(10, 136), Size = new Size(322, 34), BackColor = Color.Transparent, TextAlign = ContentAlignment.MiddleCenter };
            this.button_login.Click += new EventHandler(this.button_login_Click);
            this.textBox_password.KeyDown += new KeyEventHandler(this.textBox_password_KeyDown);
            this.Controls.AddRange(new Control[] { label_user, textBox_user, label_password, textBox_password, button_login, label_msg });
            this.Size = new Size(342, 176);
        }
    }
}
