/*
 * Drives the running trade window as the logged-in user, with a SecondClient logged in as bob to
 * fill orders and move prices. Reads and writes of controls go through App.On, and checks on
 * updates that arrive later are polled with App.WaitFor. Any action that can open a modal box is
 * queued with Dialogs.Post, and its boxes are answered in the order they appear with
 * Dialogs.Answer, which returns each box's text. The helpers layer on one another: Press fills and
 * clicks, Trade adds the two answers, Cancel does the same for the bottom panel's buttons. Mine
 * keeps only the two codes these tests trade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MatchServer.Model;
using MatchTrader.Frame;
using MatchTrader.Frame.Core;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The trade window's order panel and bottom panel (jobs 5-7): placing orders, cancelling
    /// them, and the positions, fills, orders and money tabs, with bob trading on the stand-in.
    /// </summary>
    [Collection("App")]
    public class TradeTests
    {
        /// <summary>
        /// Fetched on each use. The tests set IsOnLine and CurrentProductId on it and expect the
        /// running window to react.
        /// </summary>
        static GlobalSingleton Global { get { return GlobalSingleton.CreateInstance(); } }

        static T Find<T>(string name) where T : Control
        {
            return App.On(() => App.Find<T>(App.MainForm, name));
        }

        /// <summary>Raises a grid's mouse event on a row as a click there would.</summary>
        static void Mouse(DataGridView grid, string method, int row, MouseButtons button, int clicks)
        {
            // Invokes the grid's protected handler (OnCellMouseClick, OnCellMouseDoubleClick or
            // OnCellMouseDown) by reflection, at column 0 of the row, so the grid's own events
            // fire without moving the real mouse.
            typeof(DataGridView).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[]
            {
                new DataGridViewCellMouseEventArgs(0, row, 1, 1, new MouseEventArgs(button, clicks, 1, 1, 0))
            });
        }

        static List<T> Rows<T>(DataGridView grid)
        {
            // A row with no bound item yields null, which is why the product-list lookup below
            // checks p != null.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (T)r.DataBoundItem).ToList();
        }

        /// <summary>Selects a product in an order panel and waits for its five-level panel.</summary>
        static void Select(BuySellControl panel, string code, string topPrice)
        {
            // The top price label reaching the expected text shows that the product's quote has
            // arrived for the new selection.
            Label top = App.On(() => App.Find<Label>(panel, "label_topPrice"));
            App.On(() => App.Find<ComboBox>(panel, "comboBox_code").SelectedItem = code);
            Assert.True(App.WaitFor(() => top.Text == topPrice));
            // The registration's reply also resets the price box: let it land first.
            System.Threading.Thread.Sleep(300);
        }

        /// <summary>Shows the panel's tab, sets price and count and presses the trade button.</summary>
        static void Press(BuySellControl panel, decimal price, decimal count)
        {
            // Posted because the click may open a modal box that would otherwise block.
            // panel.Parent is its TabPage and the page's parent is the TabControl, so the panel is
            // brought to the front before it is filled.
            Dialogs.Post(() =>
            {
                ((TabControl)panel.Parent.Parent).SelectedTab = (TabPage)panel.Parent;
                App.Find<NumericUpDown>(panel, "numericUpDown_price").Value = price;
                App.Find<NumericUpDown>(panel, "numericUpDown_count").Value = count;
                App.Find<Button>(panel, "button_trade").PerformClick();
            });
        }

        /// <summary>Places an order through the panel, confirmed, and returns the server's message.</summary>
        static string Trade(BuySellControl panel, decimal price, decimal count)
        {
            // Two boxes in a row: the confirmation, answered Yes, then the server's result, whose
            // text is returned.
            Press(panel, price, count);
            Dialogs.Answer(DialogResult.Yes);
            return Dialogs.Answer(DialogResult.OK);
        }

        /// <summary>The money tab: each item name with its value.</summary>
        static Dictionary<string, decimal> Money()
        {
            // Each list row holds name/value pairs in subitems 0/1 and 2/3. A row with fewer than
            // three subitems gives only its first pair. A repeated name would make ToDictionary
            // throw.
            ListView view = Find<ListView>("listView1");
            return App.On(() => view.Items.Cast<ListViewItem>().SelectMany(i => new[] { 0, 2 }.Where(k => k < i.SubItems.Count)
                .Select(k => new { Name = i.SubItems[k].Text, Value = decimal.Parse(i.SubItems[k + 1].Text) })).ToDictionary(e => e.Name, e => e.Value));
        }

        static int Held(DataGridView holds, string code)
        {
            // The AllCount of the first position row for the code, or 0 when the code is not held.
            return Rows<PositionModel_out>(holds).Where(p => p.ProductCode == code).Select(p => p.AllCount).FirstOrDefault();
        }

        [Fact]
        public void PlaceOrder_ShowsInOpenOrders_PriceFromTheBook_FilledByBob()
        {
            App.LogIn();
            BuySellControl buy = Find<BuySellControl>("buySellControl_buy");
            DataGridView orders = Find<DataGridView>("dataGridView_deputy");
            DataGridView holds = Find<DataGridView>("dataGridView_hold");
            DataGridView dones = Find<DataGridView>("dataGridView_done");
            // Baselines taken before trading: the held count, the bought count and the available
            // money, so the checks after the fill compare differences.
            int held = App.On(() => Held(holds, "100002"));
            int bought = App.On(() => Rows<DoneTotalModel_out>(dones).Where(d => d.ProductCode == "100002").Select(d => d.BuyCount).FirstOrDefault());
            decimal money = Money()["可用资金"];
            TradeContainerForm container = App.On(() => Application.OpenForms.OfType<TradeContainerForm>().Single());
            string view = App.On(() => container.ParamList);
            Select(buy, "100002", "28.16");
            Assert.Equal("西湖龙井", App.On(() => App.Find<ComboBox>(buy, "comboBox_name").SelectedItem));
            // An unchanged ParamList shows that selecting a product left the container's view as
            // it was.
            Assert.Equal(view, App.On(() => container.ParamList));

            Press(buy, 25.00m, 3);
            // This first box is the client-side confirmation that lists code, price, count and
            // direction. The second box is the server's answer.
            Assert.Equal("代码：100002\r\n藏品价格：25.00\r\n藏品数量：3\r\n交易方式：买入\r\n您确定要执行委托吗?", Dialogs.Answer(DialogResult.Yes));
            Assert.Equal("委托成功", Dialogs.Answer(DialogResult.OK));
            Assert.True(App.WaitFor(() => Rows<DeputyModel_out>(orders).Any(o => o.ProductCode == "100002" && o.TradeType == "买" && o.Price == 25.00m && o.DeputingCount == 3)));

            // The order is the best bid: its price in the five-level panel fills the price box.
            Label bid = App.On(() => App.Find<Label>(buy, "label_buy1Price"));
            NumericUpDown price = App.On(() => App.Find<NumericUpDown>(buy, "numericUpDown_price"));
            Label bidCount = App.On(() => App.Find<Label>(buy, "label_buy1Count"));
            Assert.True(App.WaitFor(() => bid.Text == "25.00" && bidCount.Text == "3"));
            // The counts are readable: not drawn in the panel's background colour.
            Assert.NotEqual(App.On(() => buy.BackColor), App.On(() => bidCount.ForeColor));
            Assert.NotEqual(App.On(() => buy.BackColor), App.On(() => App.Find<Label>(buy, "label_canCount").ForeColor));
            // The price is set to 1 first, so that 25.00 afterwards can only come from clicking
            // the bid label.
            App.On(() => price.Value = 1);
            // Control.OnClick is protected, so it is invoked by reflection to raise the label's
            // Click.
            App.On(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bid, new object[] { EventArgs.Empty }));
            Assert.Equal(25.00m, App.On(() => price.Value));

            using (var bob = new SecondClient("bob", "123456"))
            {
                // bob sells 3 at the same price on product 2, the id that fills 100002 here, and
                // his reply reports a fill of 3.
                Assert.Equal("委托成功，成交3", (string)bob.Call("Depute", "Count=3", "IsBuy=false", "IsDepute=true", "Price=25.00", "ProductId=2")["Msg"]);
            }
            Assert.True(App.WaitFor(() => !Rows<DeputyModel_out>(orders).Any(o => o.ProductCode == "100002")
                && Held(holds, "100002") == held + 3
                && Rows<DoneTotalModel_out>(dones).Any(d => d.ProductCode == "100002" && d.BuyCount == bought + 3)));
            // 3 × 25.00 = 75.00 leaves the available money.
            Assert.True(App.WaitFor(() => Money()["可用资金"] == money - 75.00m));
        }

        [Fact]
        public void PlaceOrder_Refusals_NoProductPriceZeroCountZeroNotEnoughMoneyDisconnected()
        {
            App.LogIn();
            BuySellControl buy = Find<BuySellControl>("buySellControl_buy");
            BuySellControl sell = Find<BuySellControl>("buySellControl_sell");
            ComboBox sellCode = App.On(() => App.Find<ComboBox>(sell, "comboBox_code"));
            // Baseline for the closing check that none of the refused attempts added an order.
            int orders = Global.TradeTotalLoader.GetAllDeputes().Count;

            // 200002 is not held: after the positions reload the sell panel has nothing selected.
            Global.CurrentProductId = 4;
            Global.TradeTotalLoader.LoadPosition();
            // Waiting for items as well as no selection separates a finished rebuild from an empty
            // combo box.
            Assert.True(App.WaitFor(() => sellCode.SelectedIndex == -1 && sellCode.Items.Count > 0));
            Press(sell, 60.00m, 1);
            // A sell with no product is refused with a single box and no confirmation.
            Assert.Equal("请选择有效的藏品", Dialogs.Answer(DialogResult.OK));

            Select(buy, "100001", "13.53");
            Press(buy, 0m, 1);
            // A price of 0 and a count of 0 are each refused on the client side before any
            // confirmation.
            Assert.Equal("价格输入不合法", Dialogs.Answer(DialogResult.OK));
            Press(buy, 12.00m, 0);
            Assert.Equal("数量输入不合法", Dialogs.Answer(DialogResult.OK));
            // 12.00 × 9999 is more than alice has: refused by the server after the confirmation.
            Assert.Equal("可用资金不足", Trade(buy, 12.00m, 9999));
            // Confirmation answered No: nothing is sent.
            Press(buy, 12.00m, 1);
            // Answering No must end the attempt: no result box follows.
            Dialogs.Answer(DialogResult.No);

            // Offline, the press is refused before any confirmation. finally restores the flag so
            // that later tests run online.
            Global.IsOnLine = false;
            try
            {
                Press(buy, 12.00m, 1);
                Assert.Equal("您的系统已经断开连接，请等待自动连接或者退出重新登录!", Dialogs.Answer(DialogResult.OK));
            }
            finally
            {
                Global.IsOnLine = true;
            }
            // The count must stay unchanged for the whole wait, so no refused or declined attempt
            // reached the server.
            Assert.False(App.WaitFor(() => Global.TradeTotalLoader.GetAllDeputes().Count != orders, 1000));
        }

        [Fact]
        public void FlashBuyFlashSellAndHoldingDoubleClick_OpenTheOrderPanelOnThatProduct()
        {
            App.LogIn();
            TradeContainerForm container = App.On(() => Application.OpenForms.OfType<TradeContainerForm>().Single());
            ProductListForm list = App.On(() => Application.OpenForms.OfType<ProductListForm>().Single());
            TabControl tabs = Find<TabControl>("tabControl_trade");
            ComboBox buyCode = App.On(() => (ComboBox)App.Find<BuySellControl>(App.MainForm, "buySellControl_buy").Controls["comboBox_code"]);
            ComboBox sellCode = App.On(() => (ComboBox)App.Find<BuySellControl>(App.MainForm, "buySellControl_sell").Controls["comboBox_code"]);
            string view = App.On(() => container.ParamList);

            // Right-click the product's row in the list (once the list shows it), then an item of its menu.
            Action<int, string> menu = (productId, item) => Assert.True(App.WaitFor(() =>
            {
                DataGridView grid = App.Find<DataGridView>(list, "dataGridView1");
                int row = Rows<MatchTrader.Model.ProductModel>(grid).FindIndex(p => p != null && p.Id == productId);
                if (row < 0)
                {
                    return false;
                }
                Mouse(grid, "OnCellMouseClick", row, MouseButtons.Right, 1);
                ContextMenuStrip strip = (ContextMenuStrip)typeof(ProductListForm).GetField("contextMenuStrip1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
                strip.Close();
                Dialogs.Post(() => strip.Items[item].PerformClick());
                return true;
            }));
            // Starting on tab 1 makes the switch to tab 0 proof that the flash buy acted.
            App.On(() => tabs.SelectedIndex = 1);
            menu(4, "闪电买入ToolStripMenuItem");
            Assert.True(App.WaitFor(() => tabs.SelectedIndex == 0 && (string)buyCode.SelectedItem == "200002"));

            // Nothing of 200002 is held: the sell panel refuses.
            menu(4, "闪电卖出ToolStripMenuItem");
            // The warning is a form named MsgBox. Setting DialogResult on the modal form closes
            // it.
            Form warning = Dialogs.WaitForm<Form>(f => f.Name == "MsgBox");
            Assert.Equal("您没有该藏品的持仓，或该藏品暂不可交易，无法卖出！", App.On(() =>
            {
                warning.DialogResult = DialogResult.OK;
                return warning.Controls["label_text"].Text;
            }));

            // With no current product the sell panel refuses the same way.
            Assert.True(App.WaitFor(() => !warning.Visible));
            Global.CurrentProductId = 0;
            // Raised directly through the event singleton, with CurrentProductId 0 meaning no
            // product is current.
            Dialogs.Post(() => GlobalEventSingleton.CreateInstance().BroadCast_FlashSell());
            warning = Dialogs.WaitForm<Form>(f => f.Name == "MsgBox");
            Assert.Equal("您没有该藏品的持仓，或该藏品暂不可交易，无法卖出！", App.On(() =>
            {
                warning.DialogResult = DialogResult.OK;
                return warning.Controls["label_text"].Text;
            }));

            // A double-click on the holding of 200001 opens the sell panel on it; the view stays.
            App.On(() => { tabs.SelectedIndex = 0; App.Find<TabControl>(App.MainForm, "tabControl1").SelectedIndex = 0; });
            DataGridView holds = Find<DataGridView>("dataGridView_hold");
            // Opens tab 0 of both tab controls first, so the double-click's switch to the sell tab
            // can be seen.
            App.On(() => Mouse(holds, "OnCellMouseDoubleClick", Rows<PositionModel_out>(holds).FindIndex(p => p.ProductCode == "200001"), MouseButtons.Left, 2));
            // 200001 is product 3, and the double-click makes it current and shows it in the sell
            // panel on tab 1.
            Assert.True(App.WaitFor(() => Global.CurrentProductId == 3 && tabs.SelectedIndex == 1 && (string)sellCode.SelectedItem == "200001"));
            Assert.Equal(view, App.On(() => container.ParamList));
        }

        [Fact]
        public void OrderPanels_ShowTheWholeBookRightOfTheInputs()
        {
            App.LogIn();
            foreach (string name in new[] { "buySellControl_buy", "buySellControl_sell" })
            {
                BuySellControl panel = Find<BuySellControl>(name);
                Control book = App.On(() => panel.Controls["threePriceControl1"]);
                // The rightmost edge among the four inputs, in the panel's coordinates.
                int inputs = App.On(() => new[] { "comboBox_code", "comboBox_name", "numericUpDown_price", "numericUpDown_count" }.Max(c => panel.Controls[c].Right));
                Assert.True(App.On(() => book.Left) >= inputs, name + ": the book lies over the inputs");
                // book.Right is in the panel's coordinates, so the panel's Left is added before
                // comparing with the parent's client width.
                Assert.True(App.On(() => panel.Left + book.Right <= panel.Parent.ClientSize.Width), name + ": the book is cut off");
            }
        }

        [Fact]
        public void FillsAndOrdersPages_ShowTheirHeadersTheFirstTimeTheyAreOpened()
        {
            App.LogIn();
            TabControl tabs = Find<TabControl>("tabControl1");
            int saved = App.On(() => tabs.SelectedIndex);
            foreach (var page in new[] { new { Index = 1, Grid = "dataGridView_done", Column = "BuyCount", Header = "买入量" },
                new { Index = 2, Grid = "dataGridView_deputy", Column = "Id", Header = "委托单号" } })
            {
                DataGridView grid = Find<DataGridView>(page.Grid);
                // The header text is read right after the page is selected.
                App.On(() => tabs.SelectedIndex = page.Index);
                Assert.Equal(page.Header, App.On(() => grid.Columns[page.Column].HeaderText));
            }
            // Restores the tab that was shown before, for the tests that follow.
            App.On(() => tabs.SelectedIndex = saved);
        }

        [Fact]
        public void SellPanel_SelectsTheProductAgainAfterARebuildLeftNothingSelected()
        {
            App.LogIn();
            BuySellControl sell = Find<BuySellControl>("buySellControl_sell");
            ComboBox sellCode = App.On(() => App.Find<ComboBox>(sell, "comboBox_code"));
            Select(sell, "200001", "63.80");
            // With nothing selected the sell count shows 0.
            App.On(() => sellCode.SelectedIndex = -1);
            Assert.Equal("0", App.On(() => App.Find<Label>(sell, "label_canCount").Text));
            // 100001 is not held: the rebuild after the positions reload selects nothing.
            Global.CurrentProductId = 1;
            Global.TradeTotalLoader.LoadPosition();
            // Product 1 is not held, so the rebuild after the reload leaves the sell combo box
            // with items but nothing selected.
            Assert.True(App.WaitFor(() => sellCode.SelectedIndex == -1 && sellCode.Items.Count > 0));

            Global.CurrentProductId = 3;
            // With product 3 current, the ProductFormChange broadcast must select 200001 again.
            App.On(() => GlobalEventSingleton.CreateInstance().BroadCast_ProductFormChange(ProductFormType.PriceControl));
            Assert.Equal("200001", App.On(() => (string)sellCode.SelectedItem));
            Assert.Equal("委托成功", Trade(sell, 63.50m, 1));
            // The order is cancelled at once, so this test leaves no open order behind.
            Assert.Equal("撤单成功", Cancel("button_cancelLast"));
        }

        static List<DeputyModel_out> Mine(DataGridView orders)
        {
            // Only the codes these tests trade, so orders on other products do not affect the
            // counts.
            return Rows<DeputyModel_out>(orders).Where(o => o.ProductCode == "100002" || o.ProductCode == "200001").ToList();
        }

        static int Row(DataGridView orders, string code, decimal price)
        {
            // The index of the first row with that code and price, or -1 when there is none.
            return Rows<DeputyModel_out>(orders).FindIndex(o => o.ProductCode == code && o.Price == price);
        }

        /// <summary>Presses a button of the bottom panel, answers its confirmation (if any) and
        /// returns the result message.</summary>
        static string Cancel(string button, bool confirm = true)
        {
            // Pass confirm=false where the button answers with a single box straight away, such as
            // when there are no orders or the client is offline.
            Dialogs.Post(() => App.Find<Button>(App.MainForm, button).PerformClick());
            if (confirm)
            {
                Dialogs.Answer(DialogResult.OK);
            }
            return Dialogs.Answer(DialogResult.OK);
        }

        [Fact]
        public void CancelOrders_ByDoubleClickMenuAndLast_GoneFromOpenOrdersMoneyUnfrozen()
        {
            App.LogIn();
            BuySellControl buy = Find<BuySellControl>("buySellControl_buy");
            DataGridView orders = Find<DataGridView>("dataGridView_deputy");
            Dictionary<string, decimal> money = Money();
            Select(buy, "100002", "28.16");
            Assert.Equal("委托成功", Trade(buy, 23.50m, 1));
            Assert.Equal("委托成功", Trade(buy, 23.60m, 1));
            Assert.Equal("委托成功", Trade(buy, 23.70m, 1));
            // Three buys of one each freeze 23.50 + 23.60 + 23.70 = 70.80 more money.
            Assert.True(App.WaitFor(() => Mine(orders).Count == 3 && Money()["冻结资金"] == money["冻结资金"] + 70.80m));

            // Double-click a row and confirm.
            Dialogs.Post(() => Mouse(orders, "OnCellMouseDoubleClick", Row(orders, "100002", 23.50m), MouseButtons.Left, 2));
            Assert.Equal("确认要撤单吗?", Dialogs.Answer(DialogResult.OK));
            Assert.Equal("撤单成功", Dialogs.Answer(DialogResult.OK));
            Assert.True(App.WaitFor(() => Mine(orders).Count == 2 && !Mine(orders).Any(o => o.Price == 23.50m)));

            // Right-click a row, then 撤单 on its menu.
            ContextMenuStrip strip = App.On(() => (ContextMenuStrip)typeof(BottomTradeTotalControl).GetField("contextMenuStrip2", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(App.Find<BottomTradeTotalControl>(App.MainForm, "bottomTradeTotalControl1")));
            // OnCellMouseDown with the right button is what opens contextMenuStrip2 here.
            App.On(() => Mouse(orders, "OnCellMouseDown", Row(orders, "100002", 23.60m), MouseButtons.Right, 1));
            Assert.True(App.On(() => strip.Visible));
            App.On(() => strip.Close());
            // The menu path shows no confirmation: only the result box is answered.
            Dialogs.Post(() => strip.Items["toolStripMenuItem1"].PerformClick());
            Assert.Equal("撤单成功", Dialogs.Answer(DialogResult.OK));
            Assert.True(App.WaitFor(() => Mine(orders).Count == 1 && !Mine(orders).Any(o => o.Price == 23.60m)));

            Assert.Equal("撤单成功", Cancel("button_cancelLast"));
            // Once all three are cancelled, frozen and available money match the first snapshot.
            Assert.True(App.WaitFor(() => Mine(orders).Count == 0 && Money()["冻结资金"] == money["冻结资金"] && Money()["可用资金"] == money["可用资金"]));
        }

        [Fact]
        public void CancelByDoubleClick_CancelsTheOrderClicked_WhenAFillReloadsTheOrdersMeanwhile()
        {
            App.LogIn();
            BuySellControl buy = Find<BuySellControl>("buySellControl_buy");
            DataGridView orders = Find<DataGridView>("dataGridView_deputy");
            Select(buy, "100002", "28.16");
            Assert.Equal("委托成功", Trade(buy, 23.50m, 1));
            Assert.Equal("委托成功", Trade(buy, 23.60m, 1));
            Assert.Equal("委托成功", Trade(buy, 23.70m, 1));
            Assert.True(App.WaitFor(() => Mine(orders).Count == 3));

            // While the confirmation is open bob fills 23.70, the newest order, listed above 23.60.
            Dialogs.Post(() => Mouse(orders, "OnCellMouseDoubleClick", Row(orders, "100002", 23.60m), MouseButtons.Left, 2));
            Assert.Equal("确认要撤单吗?", Dialogs.Answer(DialogResult.OK, text =>
            {
                using (var bob = new SecondClient("bob", "123456"))
                {
                    Assert.Equal("委托成功，成交1", (string)bob.Call("Depute", "Count=1", "IsBuy=false", "IsDepute=true", "Price=23.70", "ProductId=2")["Msg"]);
                }
                Assert.True(App.WaitFor(() => Mine(orders).Count == 2));
            }));
            Assert.Equal("撤单成功", Dialogs.Answer(DialogResult.OK));
            Assert.True(App.WaitFor(() => Mine(orders).Count == 1));
            // Only 23.50 may remain, showing that the cancel hit the order double-clicked rather
            // than whatever now sits at its row index.
            Assert.Equal(23.50m, App.On(() => Mine(orders).Single().Price));
            Assert.Equal("撤单成功", Cancel("button_cancelLast"));
        }

        [Fact]
        public void CancelOrders_AllBuysAllSellsAll_AndTheRefusals()
        {
            App.LogIn();
            BuySellControl buy = Find<BuySellControl>("buySellControl_buy");
            BuySellControl sell = Find<BuySellControl>("buySellControl_sell");
            DataGridView orders = Find<DataGridView>("dataGridView_deputy");
            DataGridView holds = Find<DataGridView>("dataGridView_hold");
            // 可交易量 of the holding: placing a sell reloads the positions.
            Func<int> sellable = () => Rows<PositionModel_out>(holds).Single(p => p.ProductCode == "200001").Count;
            Dictionary<string, decimal> money = Money();
            int count = App.On(sellable);
            Select(buy, "100002", "28.16");
            Assert.Equal("委托成功", Trade(buy, 23.50m, 2));
            Select(sell, "200001", "63.80");
            Assert.Equal("委托成功", Trade(sell, 63.00m, 1));
            Assert.Equal("委托成功", Trade(sell, 63.50m, 2));
            // Sells of 1 and 2 lower the sellable count by 3.
            Assert.True(App.WaitFor(() => Mine(orders).Count == 3 && sellable() == count - 3));
            // Buys are drawn red, sells blue.
            Assert.Equal(System.Drawing.Color.Red, App.On(() => orders.Rows[Row(orders, "100002", 23.50m)].DefaultCellStyle.ForeColor));
            Assert.Equal(System.Drawing.Color.Blue, App.On(() => orders.Rows[Row(orders, "200001", 63.00m)].DefaultCellStyle.ForeColor));

            Assert.Equal("撤单成功", Cancel("button_cancelBuy"));
            Assert.True(App.WaitFor(() => Mine(orders).Count == 2 && Mine(orders).All(o => o.TradeType == "卖")));
            // A second cancel of buys finds none and answers with a single box and no
            // confirmation.
            Assert.Equal("暂无买单", Cancel("button_cancelBuy", false));
            // The result names the two sell orders cancelled.
            Assert.Equal("撤单成功，共2笔", Cancel("button_cancelSell"));
            Assert.True(App.WaitFor(() => Mine(orders).Count == 0));
            Assert.Equal("暂无卖单", Cancel("button_cancelSell", false));

            Select(buy, "100002", "28.16");
            Assert.Equal("委托成功", Trade(buy, 23.50m, 1));
            Assert.True(App.WaitFor(() => Mine(orders).Count == 1));
            Global.IsOnLine = false;
            try
            {
                // Offline, cancel-all is refused before any confirmation.
                Assert.Equal("您的系统已经断开连接，请等待自动连接或者退出重新登录!", Cancel("button_cancelAll", false));
            }
            finally
            {
                Global.IsOnLine = true;
            }
            Assert.Equal("撤单成功", Cancel("button_cancelAll"));
            Assert.True(App.WaitFor(() => Mine(orders).Count == 0 && Money()["冻结资金"] == money["冻结资金"] && Money()["可用资金"] == money["可用资金"]));
            // With no open orders, both cancel-all and cancel-last answer with a single box.
            Assert.Equal("暂无挂单", Cancel("button_cancelAll", false));
            Assert.Equal("暂无挂单", Cancel("button_cancelLast", false));
        }

        [Fact]
        public void Holdings_FollowProductNotices_MarketValueProfitAndColour()
        {
            App.LogIn();
            DataGridView holds = Find<DataGridView>("dataGridView_hold");
            PositionModel_out held = App.On(() => Rows<PositionModel_out>(holds).Single(p => p.ProductCode == "200001"));
            int n = held.AllCount;
            decimal avg = decimal.Parse(held.AvgPrice);
            using (var bob = new SecondClient("bob", "123456"))
            {
                foreach (decimal price in new[] { 57.13m, 55.17m })
                {
                    // bob trades 200001 with himself: a Product notice with the new price reaches alice.
                    bob.Call("Depute", "Count=1", "IsBuy=false", "IsDepute=true", "Price=" + price.ToString("0.00"), "ProductId=3");
                    bob.Call("Depute", "Count=1", "IsBuy=true", "IsDepute=true", "Price=" + price.ToString("0.00"), "ProductId=3");
                    // For example, with n = 10 and avg = 60, a price of 57.13 gives profit −28.70,
                    // market value 571.30 and rate −28.70 / 600 formatted "−4.78%".
                    decimal profit = (price - avg) * n;
                    Assert.True(App.WaitFor(() => Rows<PositionModel_out>(holds).Any(p => p.ProductCode == "200001"
                        && decimal.Parse(p.MarketValue) == n * price && decimal.Parse(p.HoldProfit) == profit
                        && p.ProfitRate == (profit / (n * avg)).ToString("0.00%"))));
                    // Red when the profit is 0 or more, blue when it is negative.
                    Assert.Equal(profit >= 0 ? System.Drawing.Color.Red : System.Drawing.Color.Blue,
                        App.On(() => holds.Rows[Rows<PositionModel_out>(holds).FindIndex(p => p.ProductCode == "200001")].DefaultCellStyle.ForeColor));
                }
            }
        }

        [Fact]
        public void RefreshButton_ReloadsPositionsFillsOrdersAndMoney()
        {
            App.LogIn();
            string[] grids = { "dataGridView_hold", "dataGridView_done", "dataGridView_deputy" };
            ListView money = Find<ListView>("listView1");
            // The three grids' DataSource objects and the first money row, compared by reference.
            Func<object[]> shown = () => grids.Select(g => App.Find<DataGridView>(App.MainForm, g).DataSource).Concat(new object[] { money.Items[0] }).ToArray();
            object[] before = App.On(shown);
            Dialogs.Post(() => App.Find<Button>(App.MainForm, "button_refresh").PerformClick());
            // Zip pairs each object with its earlier one, and every one must be a new object,
            // showing that all four were reloaded.
            Assert.True(App.WaitFor(() => shown().Zip(before, (a, b) => a != b).All(changed => changed)));

            Global.IsOnLine = false;
            try
            {
                Dialogs.Post(() => App.Find<Button>(App.MainForm, "button_refresh").PerformClick());
                // Offline, the refresh is refused with the disconnect message.
                Assert.Equal("您的系统已经断开连接，请等待自动连接或者退出重新登录!", Dialogs.Answer(DialogResult.OK));
            }
            finally
            {
                Global.IsOnLine = true;
            }
        }
    }
}
