/*
 * Checks start-up. App.LogIn first offers a wrong password, whose message and hidden login form
 * are recorded, and then logs in. The main window must then show, with GlobalSingleton filled from
 * the server: 4 products, 2 categories, customer info, online, customer 1001.
 */
using MatchTrader.Frame.Core;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// Classes in the xunit "App" collection run one after another rather than in parallel, since
    /// they all drive the same static App.
    /// </summary>
    [Collection("App")]
    public class StartTests
    {
        [Fact]
        public void Login_RefusesAWrongPasswordThenShowsTheMainWindowFilledFromTheStandIn()
        {
            App.LogIn();
            Assert.Equal("用户名或密码错误", App.WrongPasswordMessage);
            Assert.True(App.HiddenAfterWrongPassword);
            Assert.True(App.On(() => App.MainForm.Visible && !App.Login.Visible));
            GlobalSingleton global = GlobalSingleton.CreateInstance();
            Assert.Equal(4, global.ProductPoolCache.GetAllProduct().Count);
            Assert.Equal(2, global.ProductPoolCache.GetAllCategory().Count);
            Assert.NotNull(global.TradeTotalLoader.GetCustomerInfo());
            Assert.True(global.IsOnLine);
            Assert.Equal(1001, global.CustomerId);
        }
    }
}
