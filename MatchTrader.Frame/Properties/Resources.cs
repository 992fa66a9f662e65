/*
 * Exposes two network-status images. Each image is decoded once from a PNG embedded in this
 * assembly, and every later access returns that same shared Image.
 */
using System.Drawing;

namespace MatchTrader.Frame.Properties
{
    /// <summary>
    /// 资源：网络状态图标。图片是空白占位图（原图不在项目中），嵌入在本程序集里。
    /// </summary>
    internal class Resources
    {
        private static Image Load(string name)
        {
            // The resource name is built as namespace, name and ".png", for example
            // "MatchTrader.Frame.Properties.NetStop.png".
            return Image.FromStream(typeof(Resources).Assembly.GetManifestResourceStream("MatchTrader.Frame.Properties." + name + ".png"));
        }

        private static readonly Image netConnect = Load("NetConnect");
        private static readonly Image netStop = Load("NetStop");

        internal static Image NetConnect { get { return netConnect; } }

        internal static Image NetStop { get { return netStop; } }
    }
}
