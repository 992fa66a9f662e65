using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace MatchTrader.Tests
{
    /// <summary>
    /// Keys and mouse clicks posted to a control's window (mono's XplatUI.PostMessage), so they go
    /// through the program's own message loop, key preview and handlers as typed input does.
    /// </summary>
    public static class Input
    {
        const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_CHAR = 0x102;
        const int WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, WM_LBUTTONDBLCLK = 0x203;
        const int WM_RBUTTONDOWN = 0x204, WM_RBUTTONUP = 0x205;

        static readonly Type msgType = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
        static readonly MethodInfo post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage",
            BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), msgType, typeof(IntPtr), typeof(IntPtr) }, null);

        static void Post(Control control, int message, int wParam, int lParam)
        {
            Post(App.On(() => control.Handle), message, wParam, lParam);
        }

        static void Post(IntPtr handle, int message, int wParam, int lParam)
        {
            post.Invoke(null, new object[] { handle, Enum.ToObject(msgType, message), (IntPtr)wParam, (IntPtr)lParam });
        }

        /// <summary>A key pressed and released on the control (the press may close and dispose it).</summary>
        public static void Key(Control control, Keys key)
        {
            IntPtr handle = App.On(() => control.Handle);
            Post(handle, WM_KEYDOWN, (int)key, 0);
            Post(handle, WM_KEYUP, (int)key, 0);
        }

        /// <summary>Characters typed into the control, as the keyboard sends them after their keys.</summary>
        public static void Type(Control control, string text)
        {
            foreach (char c in text)
            {
                Post(control, WM_CHAR, c, 0);
            }
        }

        /// <summary>A left (or right) click at a point in the control's client area.</summary>
        public static void Click(Control control, Point at, bool right = false)
        {
            int xy = (at.Y << 16) | (at.X & 0xFFFF);
            // Posted together on the UI thread, so nothing comes between the press and the
            // release: once the press takes the capture mono also reports moves at the pointer's
            // own position, and those then come after the release, as after a hand's click.
            App.On(() =>
            {
                Post(control.Handle, right ? WM_RBUTTONDOWN : WM_LBUTTONDOWN, right ? 2 : 1, xy);
                Post(control.Handle, right ? WM_RBUTTONUP : WM_LBUTTONUP, 0, xy);
            });
        }

        /// <summary>A left double click at a point in the control's client area.</summary>
        public static void DoubleClick(Control control, Point at)
        {
            int xy = (at.Y << 16) | (at.X & 0xFFFF);
            // Posted together, as the single click is.
            App.On(() =>
            {
                Post(control.Handle, WM_LBUTTONDOWN, 1, xy);
                Post(control.Handle, WM_LBUTTONUP, 0, xy);
                Post(control.Handle, WM_LBUTTONDBLCLK, 1, xy);
                Post(control.Handle, WM_LBUTTONUP, 0, xy);
            });
        }
    }
}
