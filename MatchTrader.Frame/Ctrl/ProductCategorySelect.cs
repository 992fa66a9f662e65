/*
 * Declares a delegate type for handlers that take a single integer id.
 */
using MatchServer.Model;
using System.Windows.Forms;

namespace MatchTrader.Frame.Ctrl
{
    public delegate void ProductCategorySelectHandler(int id);
}
