using System.Linq;
using System.Windows.Forms;
using MatchTrader.Frame;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// News (job 9): news added on the stand-in's console pops NewsPopForm up, and the largest id
    /// shown is kept in config.ini so no item is shown twice.
    /// </summary>
    [Collection("App")]
    public class NewsTests
    {
        static string[] Titles(NewsPopForm form)
        {
            return App.On(() => App.Find<ListView>(form, "listView_news").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
        }

        static void Close(NewsPopForm form)
        {
            App.On(() => App.Find<Button>(form, "button_close").PerformClick());
            Assert.True(App.WaitFor(() => !form.Visible));
        }

        [Fact]
        public void News_FromTheConsolePopsUpOnce_AndTheWindowDoesNotHoldUpReplies()
        {
            App.LogIn();
            Assert.Equal(new[] { "系统上线公告", "交易时间说明" }, App.StartNews);
            int kept = App.MaxNewsId();

            App.StandIn.Command("news 停市通知|明日停市一天。");
            NewsPopForm form = Dialogs.WaitForm<NewsPopForm>();
            Assert.Equal(new[] { "停市通知" }, Titles(form));
            Assert.Equal("明日停市一天。", App.On(() => App.Find<TextBox>(form, "textBox_content").Text));
            // While the window is open the client still gets its replies: the clock still refreshes.
            Assert.True(NetworkTests.ClockComesBackToTheStandInsTime());
            Button close = App.On(() => App.Find<Button>(form, "button_close"));
            Assert.True(App.On(() => close.Parent.ClientRectangle.Contains(close.Bounds)), "the close button lies outside its panel");
            Close(form);
            // The id is kept once the window that shows the news is closed; added ids only rise.
            Assert.True(App.WaitFor(() => App.MaxNewsId() > kept));
            kept = App.MaxNewsId();

            App.StandIn.Command("news 复市通知|后日照常交易。");
            form = Dialogs.WaitForm<NewsPopForm>();
            Assert.Equal(new[] { "复市通知" }, Titles(form));
            Close(form);
            Assert.True(App.WaitFor(() => App.MaxNewsId() > kept));
        }
    }
}
