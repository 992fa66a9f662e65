/*
 * Entry point. It sets the working directory to the program folder, sends unhandled exceptions to
 * BugHelper and gives GlobalSingleton a default SysSettingColor when it has none. It then runs the
 * message loop with Login as the main form.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MatchTrader.Frame.Core;

namespace MatchTrader
{
    static class Program
    {
        /// <summary>
        /// 程序入口：未处理的异常交给 BugHelper 发送错误报告
        /// </summary>
        [STAThread]
        static void Main()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // ThreadException covers the UI message loop. UnhandledException covers other threads,
            // where ExceptionObject need not be an Exception, so its string form is passed as
            // well.
            Application.ThreadException += (sender, e) => BugHelper.Send(BugHelper.GetExceptionMsg(e.Exception, ""));
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => BugHelper.Send(BugHelper.GetExceptionMsg(e.ExceptionObject as Exception, Convert.ToString(e.ExceptionObject)));
            GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();
            if (globalSingleton.SysSettingColor == null)
            {
                globalSingleton.SysSettingColor = new SysSettingColor();
            }
            Application.Run(new Login());
        }
    }
}
