/*
 * Drives the running trade window through its views and checks which view shows after each input.
 * Each test starts from QuoteListTests.ShowList, sends keys, clicks or menu picks through Input,
 * and then waits in Expect until Shown reports the expected pair of ParamList name and visible
 * form. Every read of a form, grid or field goes through App.On, and the private view forms are
 * reached by field name through QuoteListTests.Field. The tests share the trade window and the
 * GlobalSingleton instance, so CurrentProductId carries from one step to the next within a test.
 * Tests that open a chart or the F10 view press Escape before they return.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MatchServer.Model;
using MatchTrader.Frame;
using MatchTrader.Frame.Core;
using MatchTrader.Model;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The trade window's views (jobs 2-4): switching by keys, list double-click and menu, quick
    /// commands typed in a view, and the F10 and tick views of the current product.
    /// </summary>
    [Collection("App")]
    public class ViewTests
    {
        /// <summary>
        /// This is evaluated through CreateInstance on every access. The assertions read
        /// CurrentProductId and ProductPoolCache from it after the app has acted.
        /// </summary>
        static GlobalSingleton Global { get { return GlobalSingleton.CreateInstance(); } }

        /// <summary>
        /// Fetches a private view form of the trade container by its field name, such as
        /// "kChartForm" or "tForm", on the UI thread.
        /// </summary>
        static T View<T>(string name) where T : Form
        {
            return App.On(() => QuoteListTests.Field<T>(QuoteListTests.Trade, name));
        }

        /// <summary>The view shown in the trade window: its ParamList name, checked against the visible form.</summary>
        static string Shown()
        {
            TradeContainerForm trade = QuoteListTests.Trade;
            return App.On(() =>
            {
                // These are the field names of the five views. The result joins with commas those
                // whose Visible is true, so two visible views at once would fail any Expect that
                // names only one.
                string[] names = { "listForm", "kChartForm", "minuteForm", "f10form", "tForm" };
                string visible = string.Join(",", names.Where(n => QuoteListTests.Field<Form>(trade, n).Visible));
                // ParamList is lower-cased while the field names keep their case. For example, F5
                // from the list gives "kchart/kChartForm".
                return trade.ParamList.ToLower() + "/" + visible;
            });
        }

        /// <summary>A key pressed where the focus is in the main window.</summary>
        static void Press(Keys key)
        {
            Control target = App.On(() =>
            {
                Control c = App.MainForm;
                // Descends through ActiveControl of the nested containers and stops at the first
                // control that is not a container or has no active control.
                while (c is ContainerControl && ((ContainerControl)c).ActiveControl != null)
                {
                    c = ((ContainerControl)c).ActiveControl;
                }
                return c;
            });
            // The target is found on the UI thread first; the key itself is sent outside App.On.
            Input.Key(target, key);
        }

        static void Expect(string shown)
        {
            // Polls Shown for up to 5000 ms so that a switch landing after the key returns still
            // passes. The failure message holds the last state seen.
            Assert.True(App.WaitFor(() => Shown() == shown, 5000), "shown " + Shown() + ", expected " + shown);
        }

        static int RowOf(DataGridView grid, int productId)
        {
            // The row index is looked up by the bound ProductModel.Id rather than assumed. Single
            // throws if the product is missing or bound twice.
            return App.On(() => grid.Rows.Cast<DataGridViewRow>().Single(r => ((ProductModel)r.DataBoundItem).Id == productId).Index);
        }

        [Fact]
        public void Keys_SwitchTheViews()
        {
            QuoteListTests.ShowList();
            // The sequence maps the keys. F1 gives ticks and F10 gives info, and Escape returns to
            // the list. F5 and Enter each toggle between the k-line and minute charts, F7 gives
            // the k-line, F2 the list, and Enter from the list opens the k-line.
            Press(Keys.F1);
            Expect("productticksform/tForm");
            Press(Keys.F10);
            Expect("f10form/f10form");
            Press(Keys.Escape);
            Expect("productlist/listForm");
            Press(Keys.F5);
            Expect("kchart/kChartForm");
            Press(Keys.F5);
            Expect("minutechart/minuteForm");
            Press(Keys.Enter);
            Expect("kchart/kChartForm");
            Press(Keys.Enter);
            Expect("minutechart/minuteForm");
            Press(Keys.F7);
            Expect("kchart/kChartForm");
            Press(Keys.F2);
            Expect("productlist/listForm");
            Press(Keys.Enter);
            Expect("kchart/kChartForm");
            Press(Keys.Escape);
            Expect("productlist/listForm");
        }

        [Fact]
        public void ListDoubleClickAndMenus_OpenTheCharts_OrderPanelBroadcastsKeepTheView()
        {
            DataGridView grid = QuoteListTests.ShowList();
            // The click lands 5 px inside the Name cell of the row found for product 2.
            Rectangle cell = QuoteListTests.Cell(grid, "Name", RowOf(grid, 2));
            Input.DoubleClick(grid, new Point(cell.X + 5, cell.Y + 5));
            Expect("kchart/kChartForm");
            // The double-click also makes product 2 the current product.
            Assert.Equal(2, Global.CurrentProductId);
            // The order panel follows the product and broadcasts BuySellForm, which only refreshes.
            Assert.True(App.WaitFor(() => App.MainForm.Controls.Find("comboBox_code", true).Single(c => c.Visible).Text == "100002"));
            Expect("kchart/kChartForm");
            // A PriceControl form-change broadcast likewise leaves the k-line view showing.
            App.On(() => GlobalEventSingleton.CreateInstance().BroadCast_ProductFormChange(ProductFormType.PriceControl));
            Expect("kchart/kChartForm");

            // Each context-menu item is tried from the list. The check below expects the first
            // text to open the minute chart and the other to open the k-line.
            foreach (string item in new[] { "分时图", "K线图" })
            {
                Press(Keys.Escape);
                Expect("productlist/listForm");
                cell = QuoteListTests.Cell(grid, "Name", RowOf(grid, 3));
                // Row 3 is clicked before the menu opens, so product 3 is the one the menu item
                // opens.
                Input.Click(grid, new Point(cell.X + 5, cell.Y + 5), true);
                ContextMenuStrip menu = App.On(() => QuoteListTests.Field<ContextMenuStrip>(QuoteListTests.List, "contextMenuStrip1"));
                Assert.True(App.WaitFor(() => menu.Visible));
                App.On(() => menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick());
                Expect(item == "分时图" ? "minutechart/minuteForm" : "kchart/kChartForm");
                Assert.Equal(3, Global.CurrentProductId);
            }
            Press(Keys.Escape);
        }

        /// <summary>Types a key in a view, then the rest into the quick input box; returns its list.</summary>
        static string[] QuickInput(Control view, Keys first, string rest)
        {
            // The first key both opens the quick input box and becomes its first character. That
            // is why the box must already show it before the rest is typed.
            Input.Key(view, first);
            QuickInputForm form = Dialogs.WaitForm<QuickInputForm>();
            TextBox box = App.On(() => App.Find<TextBox>(form, "textBox_input"));
            // The cast relies on letter and D-digit Keys values equalling their upper-case ASCII
            // codes: Keys.Y gives "Y" and Keys.D2 gives "2".
            Assert.Equal(((char)first).ToString(), App.On(() => box.Text));
            Input.Type(box, rest);
            // Typed text is expected upper-cased, so Keys.Y followed by "npe" shows "YNPE".
            Assert.True(App.WaitFor(() => App.On(() => box.Text) == (char)first + rest.ToUpperInvariant()));
            // Each match is read as its text and first subitem joined by a space, before Enter
            // closes the form.
            string[] keys = App.On(() => App.Find<ListView>(form, "listView_keys").Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray());
            Input.Key(box, Keys.Enter);
            Assert.True(App.WaitFor(() => !form.Visible));
            return keys;
        }

        [Fact]
        public void QuickInput_PinyinOrCodeOpensTheKLine_HQLBGoesToTheList_NoMatchChangesNothing()
        {
            DataGridView grid = QuoteListTests.ShowList();
            // The pinyin initials of one product match a single entry, open its k-line and make
            // product 1 current.
            Assert.Equal(new[] { "YNPE 云南普洱100001" }, QuickInput(grid, Keys.Y, "npe"));
            Expect("kchart/kChartForm");
            Assert.Equal(1, Global.CurrentProductId);

            Form chart = View<Form>("kChartForm");
            // Typing a code from a chart matches product 4 by code; the view stays on the k-line
            // while the current product changes.
            Assert.Equal(new[] { "200002 翡翠手镯" }, QuickInput(chart, Keys.D2, "00002"));
            Expect("kchart/kChartForm");
            Assert.Equal(4, Global.CurrentProductId);

            // A command entry rather than a product switches back to the list view.
            Assert.Equal(new[] { "HQLB 行情列表" }, QuickInput(chart, Keys.H, "qlb"));
            Expect("productlist/listForm");

            // With no match, Enter still closes the box, but neither the view nor the current
            // product changes.
            Assert.Empty(QuickInput(grid, Keys.Q, "zzz"));
            Expect("productlist/listForm");
            Assert.Equal(4, Global.CurrentProductId);

            // One letter per character: GB2312 initials, ASCII upper-cased.
            Assert.Equal("HTYZL", App.MainForm.GetSpellCode("和田玉籽料"));
            Assert.Equal("XHLJ", App.MainForm.GetSpellCode("西湖龙井"));
            // Digits keep their place among the letters.
            Assert.Equal("AB1X", App.MainForm.GetSpellCode("ab1西"));
        }

        [Fact]
        public void F10AndTicks_ShowTheCurrentProduct_TicksGrowWithFills()
        {
            DataGridView grid = QuoteListTests.ShowList();
            Rectangle cell = QuoteListTests.Cell(grid, "Name", RowOf(grid, 1));
            // Product 1 is made current by double-click so that both views have a product to show.
            Input.DoubleClick(grid, new Point(cell.X + 5, cell.Y + 5));
            Expect("kchart/kChartForm");
            Press(Keys.F10);
            Expect("f10form/f10form");
            Form f10 = View<Form>("f10form");
            DataGridView info = App.On(() => App.Find<DataGridView>(f10, "dataGridView_info"));
            // Returns the second cell of the info row whose first cell equals the caption. Single
            // fails on a missing or repeated caption.
            Func<string, string> fact = name => App.On(() => (string)info.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == name).Cells[1].Value);
            Assert.Equal("100001", fact("代码"));
            Assert.Equal("云南普洱", fact("名称"));
            Assert.Equal("茶叶", fact("分类"));
            bool exists;
            // The latest price is compared with the pool's price formatted to two decimals.
            Assert.Equal(Global.ProductPoolCache.GetProduct(1, out exists).Price.ToString("0.00"), fact("最新价"));

            Press(Keys.F1);
            Expect("productticksform/tForm");
            DataGridView ticks = App.On(() => App.Find<DataGridView>(View<Form>("tForm"), "dataGridView_ticks"));
            // The row count is taken before the fill so that growth can be detected.
            int before = App.On(() => ticks.Rows.Count);
            // bob trades with himself: alice's window gets only the market's pushes.
            QuoteListTests.Fill(1, 12.13m, false);
            Assert.True(App.WaitFor(() => ticks.Rows.Count > before));
            // The newest tick is the last row. Convert.ToString lets the TickCount cell hold
            // either a number or a string.
            Assert.Equal("1", App.On(() => Convert.ToString(ticks.Rows[ticks.Rows.Count - 1].Cells["TickCount"].Value)));

            // No current product: both views say so and show nothing.
            try
            {
                // Zero serves as no current product here. The finally block restores product 1
                // whatever fails inside.
                Global.CurrentProductId = 0;
                Press(Keys.F10);
                Expect("f10form/f10form");
                // The title switches to its no-selection text and the info grid is emptied rather
                // than left showing product 1.
                Assert.Equal("F10 资料（未选择品种）", App.On(() => App.Find<Label>(f10, "label_title").Text));
                Assert.Equal(0, App.On(() => info.Rows.Count));
                Press(Keys.F1);
                Expect("productticksform/tForm");
                Assert.Equal(0, App.On(() => ticks.Rows.Count));
            }
            finally
            {
                Global.CurrentProductId = 1;
                Press(Keys.Escape);
            }
        }
    }
}
