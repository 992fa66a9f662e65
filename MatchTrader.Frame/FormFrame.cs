/*
 * Base form for pages that can be embedded. ShowInParent turns the form into a borderless child
 * that fills the parent and hides its siblings. ParamList carries the page's parameter string, and
 * Fresh is an empty refresh hook for subclasses to override.
 */
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 可嵌入的窗体基类：ParamList 为页面参数，Fresh 刷新，ShowInParent 嵌入到父控件中显示
    /// </summary>
    public class FormFrame : Form
    {
        public string ParamList { get; set; }

        public FormFrame()
        {
            ParamList = "";
        }

        public virtual void Fresh()
        {
        }

        /// <summary>
        /// 作为子控件填满 parent，隐藏 parent 中的其它视图并显示在最前
        /// </summary>
        public void ShowInParent(Control parent)
        {
            // TopLevel must be false before a form can be added to another control's Controls
            // collection.
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            if (Parent != parent)
            {
                parent.Controls.Add(this);
            }
            foreach (Control control in parent.Controls)
            {
                if (control != this)
                {
                    control.Hide();
                }
            }
            Show();
            BringToFront();
        }
    }
}
