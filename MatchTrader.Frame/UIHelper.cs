/*
 * Shows icons, alerts and error messages safely from any thread. Each alert method wraps its
 * dialog in a MethodInvoker and runs it through ctrl.Invoke when called off the control's UI
 * thread, otherwise directly. UIMethod offers this same dispatch for any caller-supplied delegate.
 */
using Galnelix.Framework.WinFormMVC;
using MatchServer.Model;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    public static class UIHelper
    {
        public static void SetIcon(Form form)
        {
            try
            {
                // The path is relative to the current working directory; any failure, such as a
                // missing file, is swallowed and the form keeps its default icon.
                form.Icon = System.Drawing.Icon.ExtractAssociatedIcon("company.ico");
            }
            catch { }
        }

        public static void UIMethod(Control ctrl, MethodInvoker m)
        {
            // Invoke is synchronous, so the calling thread waits until m has finished on the UI
            // thread.
            if (ctrl.InvokeRequired)
                ctrl.Invoke(m);
            else
                m();
        }

        public static void AlertFuncFail(Control ctrl, Dictionary<string, string> errDict, ModelInBase model)
        {
            MethodInvoker m = () =>
            {
                foreach (KeyValuePair<string, string> p in errDict)
                {
                    string dispName = model.GetDisplayName(p.Key);
                    if (!string.IsNullOrEmpty(dispName))
                    {
                        // A message that already names the field is shown as is; otherwise the
                        // name is prepended with no separator, e.g. "Price" and "is required" give
                        // "Priceis required".
                        if (p.Value.Contains(dispName))
                        {
                            Dlg.MsgBox.Show(p.Value, Dlg.MsgBoxType.Error, "确定", "取消");
                        }
                        else
                        {
                            Dlg.MsgBox.Show(dispName + p.Value, Dlg.MsgBoxType.Error, "确定", "取消");
                        }
                    }
                    else
                    {
                        Dlg.MsgBox.Show(p.Value, Dlg.MsgBoxType.Error, "确定", "取消");
                    }
                    // Returning inside the loop shows only the first entry; an empty dictionary
                    // shows nothing.
                    return;
                }
            };

            if (ctrl.InvokeRequired)
                ctrl.Invoke(m);
            else
                m();
        }
        public static void AlertFuncResult(Control ctrl, ResultModel_out result, bool closeSelf = false)
        {
            MethodInvoker m = () =>
            {
                if (result.IsSucc)
                {
                    MessageBox.Show(result.Msg, "结果", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // The form closes only after the user dismisses the modal message box.
                    if (closeSelf && (ctrl is Form))
                    {
                        ((Form)ctrl).Close();
                    }
                }
                else
                {
                    MessageBox.Show(result.Msg, "出错", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            };

            if (ctrl.InvokeRequired)
                ctrl.Invoke(m);
            else
                m();
        }

        public static void AlertFuncErr(Control ctrl, ErrorModel_out err)
        {
            MethodInvoker m = () =>
            {
                MessageBox.Show(err.ErrorMsg, "出错", MessageBoxButtons.OK, MessageBoxIcon.Error);
            };

            if (ctrl.InvokeRequired)
                ctrl.Invoke(m);
            else
                m();
        }
    }
}
