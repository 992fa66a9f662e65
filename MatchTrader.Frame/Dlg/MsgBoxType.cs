/*
 * Enumerates four message box kinds; UIHelper passes Error to Dlg.MsgBox.Show.
 */
using System.Windows.Forms;

namespace MatchTrader.Frame.Dlg
{
    public enum MsgBoxType
    {
        Error,
        Information,
        Warning,
        Question
    }
}
