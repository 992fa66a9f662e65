/*
 * Holds the display name, host and port of one server as plain settable properties. No value is
 * checked, so any string or int is accepted.
 */
namespace MatchTrader.Frame.Core
{
    public class Server
    {
        /// <summary>
        /// 服务器显示名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 服务器主机地址
        /// </summary>
        public string Host
        {
            get;
        set;
        }


        /// <summary>
        /// 服务器端口
        /// </summary>
        public int Port
        {
            get;
            set;
        }
    }
}
