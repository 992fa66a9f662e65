/*
 * Holds process-wide client state in one instance created eagerly and returned by CreateInstance.
 * That state covers login and online flags, account and bank details, the password hash and
 * signing string, colour schemes, the current product and period, and caches for products, user
 * settings and trade totals. Static fields supply branding text, default server lists, page names
 * and namespace strings. Several path properties build locations under the user's application-data
 * folder and create that folder whenever they are read. A quick-command list is reset with
 * InitiQuickKey, filled with AddQuickKey and searched with GetQuickKey. IsOnLine is set by
 * GlobalEventSingleton.BroadCast_NetChange and LastHeartBeat by Heartbeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using MatchTrader.NetCore;
using System.IO;
using Galnelix.Framework;
using System.ComponentModel.Design;
using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;

namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// 全局单列
    /// </summary>
    public class GlobalSingleton
    {
        /// <summary>
        /// This public field has no initializer, so it holds the enum's default value until it is
        /// assigned.
        /// </summary>
        public KLineType KLineType;
        /// <summary>
        /// Both login flags start out false; IsOnLine stays false until the first network-status
        /// broadcast sets it.
        /// </summary>
        public bool IsLogined = false;
        public bool IsOnLine;
        public bool IsNewAccount { get; set; }
        public TradeTotalLoader TradeTotalLoader { get; set; }
        public int TradeTotalSelectedTabIndex { get; set; }

        /// <summary>
        /// 软件名称
        /// </summary>
        public static string SoftName = "晨光邮币卡演示系统";

        /// <summary>
        /// 软件ID
        /// </summary>
        public static string SoftId = "Galnelix";

        /// <summary>
        /// 配置文件路径
        /// </summary>
        public string CfgFilePath
        {
            // Built by Util.GetUserApplicationPath from SoftName plus a backslash and config.ini,
            // so changing SoftName moves the configuration file, while the SoftId-based paths
            // below stay where they are.
            get { return Util.GetUserApplicationPath(SoftName+"\\config.ini"); }
        }

        /// <summary>
        /// 默认服务器列表
        /// </summary>
        public static Server[] ServerHost = new Server[] {
            new Server { Name = "本地服务器", Host = "127.0.0.1", Port = 9290 }
        };

        /// <summary>
        /// 行情服务器列表
        /// </summary>
        public static Server[] MarketServerHost = new Server[] {
             new Server { Name = "本地服务器", Host = "127.0.0.1", Port = 9290 }
        };

        /// <summary>
        /// 版本号
        /// </summary>
        public static int Version = 12306;

        /// <summary>
        /// 主页地址
        /// </summary>
        public static string HomePage = "http://www.tradehome.example";

        /// <summary>
        /// 窗体命名空间
        /// </summary>
        public static string FormNameSpace = "MatchTrader.Frame";
        /// <summary>
        /// 窗体命名空间
        /// </summary>
        public static string FormNameSpaceEx = "MatchTrader.Frame.Ex";

        /// <summary>
        /// 转入URL
        /// </summary>
        public static string RefOpenUrl = "http://www.tradehome.example";

        /// <summary>
        /// 商品称呼
        /// </summary>
        public static string ProductTypeName = "藏品";

        /// <summary>
        /// 是否允许游客
        /// </summary>
        public static bool IsAllowedVisitor = false;

        /// <summary>
        /// 游客页面
        /// </summary>
        public static string VisitorHead = "\\content\\vhead.html";

        /// <summary>
        /// 进入程序的第一个页面
        /// </summary>
        public static string DefaultPage = "trade";

        /// <summary>
        /// K线数据请求服务器
        /// </summary>
        public string KlineDownLoadSite { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public static string CompanyName = "晨光软件科技有限公司";

        /// <summary>
        /// 公司网址
        /// </summary>
        public static string WebSite = "www.softhouse.example";

        /// <summary>
        /// 公司电话
        /// </summary>
        public static string Phone = "400-000-0000";

        /// <summary>
        /// 颜色项名数据库名称和显示名的MAPS
        /// </summary>
        public Dictionary<string, string> ColorItemCodeNameAndShowNameMaps { get; set; }
        /// <summary>
        /// A nested map whose inner dictionaries hold Color values keyed by string; the constructor
        /// does not create it, so it is null until assigned.
        /// </summary>
        public Dictionary<string, Dictionary<string, Color>> ColorSolutions { get; set; }

        /// <summary>
        /// 当前正在使用的配色方案索引
        /// </summary>
        public int CurrentColorSolutionIndex { get; set; }

        /// <summary>
        /// 最后一次心跳时间
        /// </summary>
        public DateTime LastHeartBeat { get; set; }

        /// <summary>
        /// Not stored on this object: every read calls TCPSingleton.CreateInstance(), so Heartbeat
        /// and other callers all reach the connection object that factory returns.
        /// </summary>
        public TCPSingleton TCPSingleton
        {
            get
            {
                return TCPSingleton.CreateInstance();
            }
        }

        /// <summary>
        /// 是否游客
        /// </summary>
        public bool IsVisitor { get; set; }

        public bool IsKlineGrid { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public int CustomerId { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 真实姓名
        /// </summary>
        public string TrueName { get; set; }

        /// <summary>
        /// 银行开户名
        /// </summary>
        public string BankUserName { get; set; }

        /// <summary>
        /// 开户银行
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// 银行账户
        /// </summary>
        public string BankCard { get; set; }

        /// <summary>
        /// 委托资金合计
        /// </summary>
        public decimal AllDeputeCharge { get; set; }

        /// <summary>
        /// 账户密码的MD5
        /// </summary>
        public string PasswordMD5 { get; set; }

        /// <summary>
        /// 签名用的随机字符串
        /// </summary>
        public string SignStr { get; set; }

        /// <summary>
        /// 当前系统色彩,该项为局部配置
        /// </summary>
        public SysSettingColor SysSettingColor { get; set; }

        /// <summary>
        /// 商品型国缓存池
        /// </summary>
        public ProductPool ProductPoolCache { get; set; }

        /// <summary>
        /// 当前周期索引
        /// </summary>
        public int CurrentPeroidIndex = (int)PeriodType.D;

        /// <summary>
        /// 当前商品，该项为局部配置
        /// </summary>
        public int CurrentProductId { get; set; }

        /// <summary>
        /// 用户配置缓存
        /// </summary>
        public UserClientSetting UserClientSetting { get; set; }

        /// <summary>
        /// 本地资料数据保存路经
        /// </summary>
        public string DataCachPath
        {
            get
            {
                // Produces the application-data folder, a backslash, SoftId and a trailing
                // backslash; the trailing separator lets the file name be appended directly below.
                string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + GlobalSingleton.SoftId + "\\";

                // Runs on every read, so simply reading the property can touch the file system;
                // CreateDirectory throws if the folder can't be created, and that exception
                // reaches the caller.
                if (!Directory.Exists(dataFolder)) Directory.CreateDirectory(dataFolder);

                // Only the parent folder is guaranteed to exist; nothing here creates the Data
                // entry itself.
                return dataFolder + "Data";
            }
        }

        public string SectionFilePath
        {
            get
            {
                // Repeats the DataCachPath folder logic, so all three paths share one folder, and
                // changing SoftId moves all of them together.
                string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + GlobalSingleton.SoftId + "\\";

                if (!Directory.Exists(dataFolder)) Directory.CreateDirectory(dataFolder);

                // Returns a file path without creating the file; readers must handle a file that
                // doesn't exist yet.
                return dataFolder + "Section.dat";
            }
        }
        public string ListHeaderFilePath
        {
            get
            {
                string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + GlobalSingleton.SoftId + "\\";

                if (!Directory.Exists(dataFolder)) Directory.CreateDirectory(dataFolder);

                // Like SectionFilePath, this only names the file inside the shared folder.
                return dataFolder + "ListHeader.dat";
            }
        }

        #region 快捷指令

        /// <summary>
        /// Keeps keys in insertion order, and AddQuickKey doesn't check for duplicates, so the list
        /// can hold repeats.
        /// </summary>
        private List<QuickKey> quickKeyList = new List<QuickKey>();

        /// <summary>
        /// 快捷指令集合
        /// </summary>
        public void InitiQuickKey()
        {
            // Emptying the list first means that running initialization again replaces the
            // commands instead of piling up duplicates.
            this.quickKeyList.Clear();
        }

        /// <summary>
        /// 初始化快捷指令集合
        /// </summary>
        public void AddQuickKey(QuickKey key)
        {
            this.quickKeyList.Add(key);
        }

        /// <summary>
        /// 从快捷指令集合中获取符合输入模式的记录
        /// </summary>
        /// <param name="keyword">输入内式</param>
        /// <returns></returns>
        public List<QuickKey> GetQuickKey(string keyword)
        {
            // Searches in two passes: keys that start with the keyword come first, and only when
            // fewer than two are found are keys that contain it anywhere added. For keys 600, 1600
            // and 2600 with keyword 60, the first pass finds 600 and the second adds 1600 and
            // 2600.
            List<QuickKey> returnKeyList = new List<QuickKey>();

            for (int i = 0; i < this.quickKeyList.Count; i++)
            {
                QuickKey key = this.quickKeyList[i];
                // StartsWith here uses culture-sensitive comparison; an empty keyword matches
                // every key, and a null keyword throws ArgumentNullException.
                if (key.Key.StartsWith(keyword))
                {
                    returnKeyList.Add(key);
                }
            }

            // The fallback runs only on zero or one prefix match; for keys 600, 601 and 160 with
            // keyword 6, two prefix matches are found, so 160 is left out.
            if (returnKeyList.Count < 2)
            {
                for (int i = 0; i < this.quickKeyList.Count; i++)
                {
                    QuickKey key = this.quickKeyList[i];
                    // returnKeyList.Contains uses QuickKey's equality, so a key already added by
                    // the prefix pass is not added a second time.
                    if (key.Key.Contains(keyword) && !returnKeyList.Contains(key))
                    {
                        returnKeyList.Add(key);
                    }
                }
            }
            // Ordering comes from QuickKey's default comparison, not from match quality, so prefix
            // matches are not necessarily listed ahead of substring matches after sorting.
            returnKeyList.Sort();

            return returnKeyList;
        }

        #endregion




        /// <summary>
        /// Built by the static initializer, so the caches created in the constructor already exist
        /// before any caller reaches the instance.
        /// </summary>
        private static GlobalSingleton instance = new GlobalSingleton();

        private GlobalSingleton()
        {
            // The product pool, user settings and trade-total loader are non-null from the start;
            // the colour maps and SysSettingColor are not created here and stay null until
            // assigned.
            ProductPoolCache = new ProductPool();
            UserClientSetting = new UserClientSetting();
            TradeTotalLoader = new TradeTotalLoader();
        }

        /// <summary>
        /// 全局单列本身
        /// </summary>
        /// <returns></returns>
        public static GlobalSingleton CreateInstance()
        {
            // Returns the same object on every call, so state written in one place is visible
            // everywhere.
            return instance;
        }


    }




}
