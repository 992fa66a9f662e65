/*
 * Loads the login background image once, from a resource embedded in this assembly, and shares it
 * through a static property.
 */
using System.Drawing;

namespace MatchTrader.Properties
{
    /// <summary>
    /// 资源：登录窗体背景。图片是空白占位图（原图不在项目中），嵌入在本程序集里。
    /// </summary>
    internal class Resources
    {
        private static readonly Image sbkImage = Image.FromStream(typeof(Resources).Assembly.GetManifestResourceStream("MatchTrader.Properties.sbk.png"));

        internal static Image sbk { get { return sbkImage; } }
    }
}
