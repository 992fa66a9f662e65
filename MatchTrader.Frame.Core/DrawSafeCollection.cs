/*
 * Declares an empty public class that holds no state and has no behavior.
 */
using Galnelix.Framework.WinFormMVC;
using Galnelix.Framework.Communication;
using MatchServer.Model;
using Newtonsoft.Json;
using MatchTrader.NetCore;
using MatchTrader.Model;
using System.Windows.Forms;

namespace MatchTrader.Frame.Core
{
    public class  DrawSafeCollection
    {
    }
}
