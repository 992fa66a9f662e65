/*
 * Drives the bank-signing dialog through its own controls. Open clicks the header button and
 * returns the form once its type list is filled. Text and Set read and write named controls on the
 * UI thread. Do posts the action-button click without waiting, so the test thread can answer the
 * message boxes it raises through Dialogs.Answer. The single test runs one ordered sequence on a
 * single signing: unsign it, be refused for an empty card number, a wrong password and an
 * over-long branch name, then sign with new details and reopen the form to check they were kept.
 * Each step relies on the server state the step before left behind.
 */
using System.Linq;
using System.Windows.Forms;
using MatchTrader.Frame;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// Bank signing (job 8): the header's 银行签约 button opens BankSignDetailForm2 on alice's
    /// signing at the stand-in.
    /// </summary>
    [Collection("App")]
    public class AccountTests
    {
        /// <summary>
        /// The ready check requires items in comboBox_type, so the form is not returned before that
        /// list is loaded.
        /// </summary>
        static BankSignDetailForm2 Open()
        {
            // Post does not wait for the click to finish, so the test thread stays free to look
            // for the form the click opens, even when that form is shown modally.
            Dialogs.Post(() => App.Find<Button>(App.MainForm, "button_bankSign").PerformClick());
            return Dialogs.WaitForm<BankSignDetailForm2>(f => App.Find<ComboBox>(f, "comboBox_type").Items.Count > 0);
        }

        static string Text(Form form, string name)
        {
            return App.On(() => App.Find<Control>(form, name).Text);
        }

        /// <summary>
        /// Combo boxes are set through SelectedItem, so their selection changes and not only their
        /// text, and the value given has to be one of their items.
        /// </summary>
        static void Set(Form form, string name, string value)
        {
            App.On(() =>
            {
                Control control = App.Find<Control>(form, name);
                if (control is ComboBox) ((ComboBox)control).SelectedItem = value; else control.Text = value;
            });
        }

        /// <summary>
        /// Posted rather than invoked, so the call returns at once and the test thread can answer
        /// the message boxes that follow the click.
        /// </summary>
        static void Do(Form form)
        {
            Dialogs.Post(() => App.Find<Button>(form, "button_do").PerformClick());
        }

        [Fact]
        public void BankSign_UnsignsThenSignsWithNewDetails_RefusingAnEmptyCardNumberAndAWrongPassword()
        {
            App.LogIn();
            BankSignDetailForm2 form = Open();
            Assert.Equal("解约", Text(form, "button_do"));
            Assert.Equal("6222020200001234567", Text(form, "textBox_bankNo"));
            Assert.Equal("广东省", Text(form, "comboBox_province"));

            Do(form);
            Assert.Equal("确认要解约吗？", Dialogs.Answer());
            Assert.Equal("解约成功", Dialogs.Answer());
            // Both the new button text and Enabled are waited for, because PerformClick on a
            // disabled button does nothing.
            Assert.True(App.WaitFor(() => App.Find<Button>(form, "button_do").Text == "签约" && App.Find<Button>(form, "button_do").Enabled));

            // The right password is set, so the refusal that follows can only come from the empty
            // card number.
            Set(form, "textBox_bankNo", "");
            Set(form, "textBox_pwd", "123456");
            Do(form);
            Assert.Equal("银行卡号不能为空", Dialogs.Answer());

            // The later attempts change only the branch and the password, so the six values
            // entered here are the ones the reopened form must show at the end.
            Set(form, "comboBox_type", "民生");
            Set(form, "comboBox_bank", "招商银行");
            Set(form, "textBox_bankNo", "6228480000000000001");
            Set(form, "comboBox_province", "北京市");
            Set(form, "comboBox_city", "朝阳区");
            Set(form, "textBox_BankDetail", "招商银行北京朝阳支行");
            Set(form, "textBox_pwd", "654321");
            Do(form);
            Assert.Equal("系统密码不正确", Dialogs.Answer());

            // A branch name over 30 characters is refused; the button stays usable for the retry.
            Set(form, "textBox_BankDetail", new string('支', 31));
            Set(form, "textBox_pwd", "123456");
            Do(form);
            // This refusal is a form named MsgBox, not the MessageBoxForm that Dialogs.Answer
            // looks for. So it is found by name and closed by setting DialogResult, which closes a
            // modal form.
            Form refusal = Dialogs.WaitForm<Form>(f => f.Name == "MsgBox");
            Assert.Equal("支行信息字符过长", App.On(() =>
            {
                refusal.DialogResult = DialogResult.OK;
                return refusal.Controls["label_text"].Text;
            }));
            Assert.True(App.WaitFor(() => !refusal.Visible && App.Find<Button>(form, "button_do").Enabled));
            Set(form, "textBox_BankDetail", "招商银行北京朝阳支行");

            Set(form, "textBox_pwd", "123456");
            Do(form);
            Assert.Equal("签约成功", Dialogs.Answer());
            // A successful signing closes the form, so disposal is awaited before the form is
            // opened again.
            Assert.True(App.WaitFor(() => form.IsDisposed));

            // Reopened to check that the form is back in unsign mode and that each entered field
            // was kept.
            form = Open();
            Assert.Equal("解约", Text(form, "button_do"));
            string[] fields = { "comboBox_type", "comboBox_bank", "textBox_bankNo", "comboBox_province", "comboBox_city", "textBox_BankDetail" };
            Assert.Equal(new[] { "民生", "招商银行", "6228480000000000001", "北京市", "朝阳区", "招商银行北京朝阳支行" }, fields.Select(f => Text(form, f)));
            Dialogs.Post(() => App.Find<Button>(form, "button_cancel").PerformClick());
            Assert.True(App.WaitFor(() => form.IsDisposed));
        }
    }
}
