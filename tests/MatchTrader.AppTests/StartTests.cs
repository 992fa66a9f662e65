using System.Linq;
using System.Windows.Forms;
using MatchTrader.Frame;
using MatchTrader.Frame.Core;
using Xunit;

namespace MatchTrader.Tests
{
    [Collection("App")]
    public class StartTests
    {
        static void LogIn(LoginControl control, string user, string password)
        {
            App.On(() =>
            {
                App.Find<TextBox>(control, "textBox_user").Text = user;
                App.Find<TextBox>(control, "textBox_password").Text = password;
                App.Find<Button>(control, "button_login").PerformClick();
            });
        }

        [Fact]
        public void Login_RefusesAWrongPasswordThenShowsTheMainWindowFilledFromTheStandIn()
        {
            App.Start();
            LoginControl control = App.On(() => App.Find<LoginControl>(App.Login, "loginControl1"));
            Label message = App.On(() => App.Find<Label>(control, "label_msg"));
            Button button = App.On(() => App.Find<Button>(control, "button_login"));

            LogIn(control, "alice", "wrong");
            Assert.True(App.WaitFor(() => button.Enabled && message.Text == "用户名或密码错误"));
            Assert.True(App.On(() => App.Login.Visible && !control.MainForm.Visible));

            LogIn(control, "alice", "123456");
            Assert.True(App.WaitFor(() => control.MainForm.Visible && !App.Login.Visible));
            GlobalSingleton global = GlobalSingleton.CreateInstance();
            Assert.Equal(4, global.ProductPoolCache.GetAllProduct().Count);
            Assert.Equal(2, global.ProductPoolCache.GetAllCategory().Count);
            Assert.Equal(100000m, global.TradeTotalLoader.AllMoney());
            Assert.True(global.IsOnLine);
            Assert.Equal(1001, global.CustomerId);
        }
    }
}
