/*
 * Reports errors to a remote endpoint. Send gathers the operating system, runtime version,
 * configured software version, user name, primary-screen resolution and a network adapter's
 * physical address into a BugInfo. ToParamStr flattens that BugInfo into a form-encoded string,
 * which Http posts to SysConfig.BugUrl. The gathering and posting run on a background thread so
 * the caller is not blocked, and any failure there is swallowed. GetExceptionMsg separately
 * formats an exception, or a fallback text when none is given, into a bordered multi-line report.
 */
using Galnelix.Framework.NetWork;
using MatchTrader.Frame.Core;
using System;
using System.Configuration;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;


namespace MatchTrader
{
    public class BugHelper
    {
        public static void Send(string errMsg)
        {
            // As a background thread it does not keep the process alive, so a report still in
            // progress at exit may be lost. The empty catch drops any failure without telling the
            // caller.
            new System.Threading.Thread(() => {
                try
                {
                    string softType = "邮币卡Windows-PC端";
                    string os = GetOSName();
                    string soft = GlobalSingleton.SoftName;
                    string version = GetVersion();                    
                    string dotNet = GetDotNetVersion();
                    string userName = GlobalSingleton.CreateInstance().UserName;
                    string content = errMsg;
                    // Hardware information is not collected; it is sent as an empty field.
                    string hardwareInfo = "";
                    string resolution = GetResolution();
                    string mac = GetMac();
                    BugInfo bug = new BugInfo() { Soft = soft, SoftType = softType, OS = os, DotNet = dotNet, UserName = userName, Content = content, HardwareInfo = hardwareInfo, Resolution = resolution, Mac = mac,Version= version };
                    Http http = new Http();
                    // The result of Post is not used, so Send cannot tell whether the report
                    // arrived.
                    http.Post(SysConfig.BugUrl, bug.ToParamStr(), null, null);
                }
                catch  {
                    }
            }) { IsBackground=true}.Start();
        }


        /// <summary>
        /// Takes the first adapter, in enumeration order, whose address text is non-empty, skipping
        /// adapters that report none. With no such adapter the result is the empty string.
        /// </summary>
        static string GetMac()
        {
            string macAddress = string.Empty;
            NetworkInterface[] nics=NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in nics)
            {                
                macAddress = adapter.GetPhysicalAddress().ToString();
                if (!string.IsNullOrEmpty(macAddress))
                {
                    break;
                }
            }
            return macAddress;
        }

        static string GetResolution()
        {
            int height = Screen.PrimaryScreen.Bounds.Height;
            int width = Screen.PrimaryScreen.Bounds.Width;
            // Height comes first, so a screen 1920 wide and 1080 high gives "1080X1920".
            return height + "X" + width;
        }

        static string GetDotNetVersion()
        {
            return Environment.Version.ToString();
        }

        static string GetVersion()
        {
            // Null when the SoftVersion key is absent from appSettings.
            return ConfigurationManager.AppSettings["SoftVersion"];
        }

        static string GetOSName()
        {
            return Environment.OSVersion.ToString();
        }

        /// <summary>
        /// The timestamp line is written only when writeTime is true. When ex is given, backStr is
        /// ignored and the exception's type name, message and stack trace are written. When ex is
        /// null, only backStr appears, under the unhandled-exception label.
        /// </summary>
        public static string GetExceptionMsg(Exception ex, string backStr,bool writeTime=true)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("****************************异常文本****************************");
            if (writeTime)
            {
                sb.AppendLine("【出现时间】：" + DateTime.Now.ToString());
            }
            if (ex != null)
            {
                sb.AppendLine("【异常类型】：" + ex.GetType().Name);
                sb.AppendLine("【异常信息】：" + ex.Message);
                sb.AppendLine("【堆栈调用】：" + ex.StackTrace);
            }
            else
            {
                sb.AppendLine("【未处理异常】：" + backStr);
            }
            sb.AppendLine("***************************************************************");

            return sb.ToString();
        }
    }

    /// <summary>
    /// Data for one bug report. Each public property becomes one form field in ToParamStr, so
    /// adding a property adds a field to every report.
    /// </summary>
    public class BugInfo
    {
        /// <summary>
        /// 软件类型
        /// </summary>
        string _softType;
        string _os;
        /// <summary>
        /// 软件
        /// </summary>
        string _soft;
        string _version;
        string _dotNet;
        /// <summary>
        /// 用户名
        /// </summary>
        string _userName;
        /// <summary>
        /// bug详细
        /// </summary>
        string _content;
        /// <summary>
        /// 硬件信息
        /// </summary>
        string _hardwareInfo;

        string resolution;

        string _mac;


        public string SoftType
        {
            get { return _softType; }
            set { _softType = value; }
        }
        public string OS
        {
            get { return _os; }
            set { _os = value; }
        }
        public string Soft
        {
            get { return _soft; }
            set { _soft = value; }
        }
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
        public string DotNet
        {
            get { return _dotNet; }
            set { _dotNet = value; }
        }
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }
        public string HardwareInfo
        {
            get { return _hardwareInfo; }
            set { _hardwareInfo = value; }
        }

        public string Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }

        public string Mac
        {
            get { return _mac; }
            set { _mac = value; }
        }

        /// <summary>
        /// Each public property becomes name=value followed by "&amp;", so the result always ends
        /// with "&amp;". The value is percent-encoded as a form post needs; a null value gives "Name=".
        /// </summary>
        public string ToParamStr()
        {
            string param = "";
            // Field names in the post are exactly the property names.
            var properties = this.GetType().GetProperties();
            foreach (var property in properties)
            {
                param = param + property.Name + "=" + Uri.EscapeDataString(Convert.ToString(property.GetValue(this, null)));
                param = param + "&";
            }
            return param;
        }

    }
}
