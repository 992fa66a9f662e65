/*
 * Validates form input: Required warns, focuses the text box and returns false when its text is
 * empty or whitespace only.
 */
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    public class ValidateHelper
    {
        public static bool Required(string displayName, TextBox textBox)
        {
            if (string.IsNullOrEmpty(textBox.Text.Trim()))
            {
                MessageBox.Show("【" + displayName + "】不能为空", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBox.Focus();
                return false;
            }
            return true;
        }
    }
}
