using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MatchTrader.Frame;
using MatchTrader.Frame.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MatchTrader.Tests
{
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<App>
    {
    }

    /// <summary>
    /// The program started through its own Program.Main on an STA thread, against the stand-in;
    /// one per test run, stopped after the last test as a forced exit would stop it.
    /// </summary>
    public class App : IDisposable
    {
        static Thread thread;
        static string configHome;

        public static StandIn StandIn { get; private set; }
        public static Login Login { get; private set; }
        public static LoginControl LoginControl { get; private set; }

        /// <summary>What the login control showed after a wrong password, and whether the main
        /// window stayed hidden then (the start is done once, by the first test that needs it).</summary>
        public static string WrongPasswordMessage { get; private set; }
        public static bool HiddenAfterWrongPassword { get; private set; }

        public static MainFormFrame MainForm { get { return LoginControl.MainForm; } }

        /// <summary>The thread Program.Main runs on: it ends when the program ends.</summary>
        public static Thread MainThread { get { return thread; } }

        /// <summary>The titles the news window showed at the start (null when none opened); the
        /// fresh config folder has no MaxNewsId, so the start shows the stand-in's news.</summary>
        public static string[] StartNews { get; private set; }

        public void Dispose()
        {
            if (Login == null) return;
            On(() =>
            {
                MainFormFrame mainForm = MainForm;
                var heartbeat = (Heartbeat)typeof(MainFormFrame).GetField("heartbeat", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mainForm);
                if (heartbeat != null) heartbeat.Abort();
                GlobalSingleton.CreateInstance().TCPSingleton.Close();
                typeof(MainFormFrame).GetField("isForceExit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mainForm, true);
                mainForm.Close();
                Application.Exit();
            });
            thread.Join(10000);
            StandIn.Dispose();
            try
            {
                Directory.Delete(configHome, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>Starts the stand-in and the program once per test run.</summary>
        public static void Start()
        {
            if (Login != null) return;
            StandIn = new StandIn();
            // A config folder of its own (%APPDATA% under mono: config.ini, cached data), so no run
            // depends on what an earlier one left there.
            configHome = Path.Combine(Path.GetTempPath(), "MatchTraderAppTests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            var main = typeof(Login).Assembly.GetType("MatchTrader.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            thread = new Thread(() => main.Invoke(null, null)) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            for (int i = 0; i < 300 && Login == null; i++)
            {
                Thread.Sleep(100);
                Login = Application.OpenForms.OfType<Login>().FirstOrDefault(f => f.IsHandleCreated && f.Visible);
            }
            Assert.NotNull(Login);
            // SysConfig.Init has pointed the servers at 127.0.0.1; the stand-in runs on free ports.
            On(() => GlobalSingleton.ServerHost = new[] { new Server { Host = "127.0.0.1", Port = StandIn.TcpPort } });
        }

        /// <summary>
        /// Starts the program and logs in as alice through the login control, once: first with a
        /// wrong password, then with the right one.
        /// </summary>
        public static void LogIn()
        {
            Start();
            if (WrongPasswordMessage != null) return;
            LoginControl = On(() => Find<LoginControl>(Login, "loginControl1"));
            Label message = On(() => Find<Label>(LoginControl, "label_msg"));
            Button button = On(() => Find<Button>(LoginControl, "button_login"));
            Type("alice", "wrong");
            Assert.True(WaitFor(() => button.Enabled && message.Text != "" && !message.Text.EndsWith("……")));
            WrongPasswordMessage = On(() => message.Text);
            HiddenAfterWrongPassword = On(() => Login.Visible && !MainForm.Visible);
            Type("alice", "123456");
            Assert.True(WaitFor(() => MainForm.Visible && !Login.Visible));
            NewsPopForm news = null;
            if (WaitFor(() => (news = Application.OpenForms.OfType<NewsPopForm>().FirstOrDefault(f => f.Visible)) != null, 10000))
            {
                StartNews = On(() =>
                {
                    string[] titles = Find<ListView>(news, "listView_news").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    news.Close();
                    return titles;
                });
                // The window's own message loop may still take a message after Close, and a
                // forced exit handled in it would end only that loop. The loader keeps the id once
                // ShowDialog has returned.
                Assert.True(WaitFor(() => MaxNewsId() > 0));
            }
        }

        /// <summary>
        /// The largest news id kept in config.ini (0 when none is kept). The file is read shared for
        /// writing: mono refuses a write to a file that another stream holds shared for reading
        /// only, and the program's own write of the id would then be lost.
        /// </summary>
        public static int MaxNewsId()
        {
            string path = GlobalSingleton.CreateInstance().CfgFilePath;
            if (!File.Exists(path)) return 0;
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                Match kept = Regex.Match(reader.ReadToEnd(), @"^MaxNewsId=(\d+)", RegexOptions.Multiline);
                return kept.Success ? int.Parse(kept.Groups[1].Value) : 0;
            }
        }

        static void Type(string user, string password)
        {
            On(() =>
            {
                Find<TextBox>(LoginControl, "textBox_user").Text = user;
                Find<TextBox>(LoginControl, "textBox_password").Text = password;
                Find<Button>(LoginControl, "button_login").PerformClick();
            });
        }

        public static T On<T>(Func<T> func)
        {
            return (T)Login.Invoke(func);
        }

        public static void On(Action action)
        {
            Login.Invoke(action);
        }

        /// <summary>Waits until the condition, checked on the UI thread, holds.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
        {
            for (int waited = 0; waited < milliseconds; waited += 100)
            {
                if (On(condition)) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
