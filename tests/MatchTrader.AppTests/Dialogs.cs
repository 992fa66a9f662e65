using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// Clicks that may open a modal dialog, and the message boxes they show.
    /// </summary>
    public static class Dialogs
    {
        /// <summary>Runs the action on the program's UI thread without waiting for it.</summary>
        public static void Post(Action action)
        {
            App.Login.BeginInvoke(action);
        }

        /// <summary>Waits for an open form of type T and returns it.</summary>
        public static T WaitForm<T>(Func<T, bool> ready = null) where T : Form
        {
            T form = null;
            Assert.True(App.WaitFor(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (ready == null || ready(f)))) != null), typeof(T).Name + " not shown");
            return form;
        }

        /// <summary>
        /// Waits for a message box (on whichever thread showed it), answers it and returns its
        /// text; seen, when given, gets the text before the box is answered.
        /// </summary>
        public static string Answer(DialogResult result = DialogResult.OK, Action<string> seen = null)
        {
            Form box = null;
            Assert.True(App.WaitFor(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible)) != null), "no message box");
            string text = (string)box.Invoke(new Func<string>(() => (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box)));
            if (seen != null) seen(text);
            box.Invoke(new Action(() => box.DialogResult = result));
            // Gone before the next box is looked for.
            for (int i = 0; i < 100 && box.Visible; i++)
            {
                Thread.Sleep(100);
            }
            return text;
        }
    }
}
