using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// How the program ends: the forced exits from the stand-in's console (job 12) and the bug
    /// report of an unhandled error (job 13).
    /// </summary>
    [Collection("App")]
    public class ExitTests
    {
        const string ScenarioVariable = "MATCHTRADER_EXIT_COMMAND";

        [Fact]
        public void UnhandledError_IsPostedToTheStandInsReceivePage()
        {
            App.LogIn();
            // App.config's BugUrl; the stand-in of this run listens on another port.
            string bugUrl = SysConfig.BugUrl;
            Assert.Equal("http://127.0.0.1:9300/Home/Receive", bugUrl);
            SysConfig.BugUrl = App.StandIn.Site + "/Home/Receive";
            string message = "测试错误 " + Guid.NewGuid().ToString("N");
            bool thrown = false;
            EventHandler fail = (sender, e) =>
            {
                if (thrown) return;
                thrown = true;
                throw new InvalidOperationException(message);
            };
            try
            {
                // An error in a handler of a window message (here the resize) reaches
                // Application.ThreadException, as a click's would.
                App.On(() =>
                {
                    App.MainForm.SizeChanged += fail;
                    App.MainForm.Width += 1;
                });
                Assert.True(App.WaitFor(() => App.StandIn.Printed().Contains("【异常信息】：" + message)));
                string report = App.StandIn.Printed().Last(l => l.StartsWith("bug report: "));
                Assert.StartsWith("bug report: SoftType=邮币卡Windows-PC端&OS=", report);
                Assert.Contains("&Soft=示例商城交易系统&Version=1.0.0&", report);
                Assert.EndsWith("&UserName=alice&Content=****************************异常文本****************************", report);
                Assert.Contains("【异常类型】：InvalidOperationException", App.StandIn.Printed());
            }
            finally
            {
                App.On(() =>
                {
                    App.MainForm.SizeChanged -= fail;
                    App.MainForm.Width -= 1;
                });
                SysConfig.BugUrl = bugUrl;
            }
        }

        /// <summary>
        /// Each forced exit ends the process it runs in, so each runs in a child test run of its
        /// own (ExitScenario), one after the other; the child prints the message it answered.
        /// </summary>
        [Fact]
        public void ForcedExits_EachShowsItsMessageAndEndsTheProgram()
        {
            App.LogIn();
            var expected = new[]
            {
                new[] { "clear", "交易清空上一日委托，请重新登录软件，更新交易参数！" },
                new[] { "productchange", "系统产品和产品分类发生了更改，请退出重新登录，以便获得最新产品信息" },
                new[] { "remote alice 10.1.2.3", "您的账户已经在异地登录，IP：10.1.2.3，如有疑问请联系客服人员！" },
                new[] { "stop alice", "您的系统账户有异常，被禁止登录，如有疑问请联系客服人员！" },
            };
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string[] e in expected)
            {
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "xunit.console.exe") + "\" \"" + Path.Combine(folder, "MatchTrader.AppTests.dll")
                    + "\" -noshadow -appdomains denied -method MatchTrader.Tests.ExitTests.ExitScenario")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                info.EnvironmentVariables[ScenarioVariable] = e[0];
                Process child = Process.Start(info);
                var output = child.StandardOutput.ReadToEndAsync();
                var errors = child.StandardError.ReadToEndAsync();
                Assert.True(child.WaitForExit(120000), "still running");
                // No exit code check: mono may crash in a finalizer while Environment.Exit shuts
                // down (GdipDeleteGraphics), after the program has ended as it should.
                string text = output.Result + errors.Result;
                Assert.Contains("box: " + e[1] + "\n", text);
                Assert.DoesNotContain("program still running", text);
            }
        }

        /// <summary>
        /// In the child only: logs in, sends the command on the stand-in's console, answers the
        /// message box and waits for the program to end. The relogin and stop frames end the
        /// process themselves (Environment.Exit); Clear and ProductChange end Program.Main.
        /// </summary>
        [Fact]
        public void ExitScenario()
        {
            string command = Environment.GetEnvironmentVariable(ScenarioVariable);
            if (command == null) return;
            App.LogIn();
            // Environment.Exit skips the fixture: stop the stand-in and drop the config folder here.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                App.StandIn.Dispose();
                Directory.Delete(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), true);
            };
            App.StandIn.Command(command);
            Dialogs.Answer(DialogResult.OK, text => Console.WriteLine("box: " + text));
            bool ended = App.MainThread.Join(20000);
            Console.WriteLine(ended ? "program ended" : "program still running");
            // The fixture cannot stop a program that has ended: the process ends here as well.
            Environment.Exit(ended ? 0 : 1);
        }
    }
}
