using MatchTrader.Frame.Core;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 按类名或实例打开窗体：弹出为对话框，或嵌入到父控件中显示
    /// </summary>
    public static class FormCallFactory
    {
        /// <summary>
        /// Looks the class up in FormNameSpaceEx first, then FormNameSpace, across the loaded
        /// assemblies. An unknown name (or a type that is not a Form with a public parameterless
        /// constructor) does nothing. A null parent or type "dialog" opens a modal dialog centred
        /// on the screen; otherwise the form is embedded through the second overload. b is unused.
        /// </summary>
        public static void Show(string className, string type, Control parent, string param, string formTitle, bool b)
        {
            if (string.IsNullOrEmpty(className))
            {
                return;
            }

            Type formType = FindType(GlobalSingleton.FormNameSpaceEx + "." + className);
            if (formType == null)
            {
                formType = FindType(GlobalSingleton.FormNameSpace + "." + className);
            }
            if (formType == null || formType.IsAbstract || !typeof(Form).IsAssignableFrom(formType)
                || formType.GetConstructor(Type.EmptyTypes) == null)
            {
                return;
            }

            Form form = (Form)Activator.CreateInstance(formType);
            if (!string.IsNullOrEmpty(formTitle))
            {
                form.Text = formTitle;
            }

            FormFrame frame = form as FormFrame;
            if (frame != null)
            {
                frame.ParamList = param ?? "";
            }

            if (parent == null || type == "dialog" || frame == null)
            {
                // A plain Form cannot be embedded by ShowInParent, so it is shown as a dialog too.
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ShowDialog();
                form.Dispose();
                return;
            }

            Show(frame, parent, param);
        }

        /// <summary>
        /// An empty param keeps the form's current ParamList. A null parent shows the form as a
        /// top-level window. Fresh runs after the form is shown.
        /// </summary>
        public static void Show(FormFrame form, Control parent, string param)
        {
            if (!string.IsNullOrEmpty(param))
            {
                form.ParamList = param;
            }

            if (parent != null)
            {
                form.ShowInParent(parent);
            }
            else
            {
                form.Show();
            }

            form.Fresh();
        }

        /// <summary>
        /// Returns the first type with this full name in any loaded assembly, or null.
        /// </summary>
        private static Type FindType(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    Type t = assembly.GetType(fullName, false);
                    if (t != null)
                    {
                        return t;
                    }
                }
                catch
                {
                    // Assemblies that cannot be inspected are skipped.
                }
            }
            return null;
        }
    }
}
