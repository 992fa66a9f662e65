using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MatchServer.Model;
using MatchServer.Model.Notices;
using MatchTrader.Frame;
using MatchTrader.Frame.Core;
using MatchTrader.Frame.Ctrl;
using MatchTrader.Model;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The quote list of the trade window (job 1): categories, sorting, the custom scroll bars,
    /// the column and colour dialogs, and a trade's Product notice reaching its row.
    /// </summary>
    [Collection("App")]
    public class QuoteListTests
    {
        static GlobalSingleton Global { get { return GlobalSingleton.CreateInstance(); } }

        /// <summary>A private field of a form (the forms keep their parts in private fields).</summary>
        internal static T Field<T>(object owner, string name)
        {
            // Starts from the runtime type and walks up the base types, because GetField with
            // NonPublic does not return private fields that a base class declares.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            // Reached only when no type in the chain declares the field.
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// Each step reads one private field on the UI thread: the main form's TradeForm, then its
        /// listForm, then the list's dataGridView1.
        /// </summary>
        internal static TradeContainerForm Trade { get { return App.On(() => Field<TradeContainerForm>(App.MainForm, "TradeForm")); } }
        internal static ProductListForm List { get { return App.On(() => Field<ProductListForm>(Trade, "listForm")); } }
        internal static DataGridView Grid { get { return App.On(() => Field<DataGridView>(List, "dataGridView1")); } }

        /// <summary>Logs in, shows the list with all products (category 全部品种) and returns its grid.</summary>
        internal static DataGridView ShowList()
        {
            App.LogIn();
            DataGridView grid = Grid;
            // Loading (and a relogin after a drop) rebinds the list from a background thread: wait
            // until the bound list has stayed the same for a second.
            object bound = null;
            int same = 0;
            Assert.True(App.WaitFor(() =>
            {
                // Counts the polls in a row in which the same non-empty source was seen, and
                // starts over at 0 whenever it changes; for example, sources A, A, B give counts
                // 0, 1, 0.
                same = grid.DataSource == bound && grid.Rows.Count > 0 ? same + 1 : 0;
                bound = grid.DataSource;
                return same == 10;
            }));
            Input.Key(App.MainForm, Keys.Escape);
            Category("全部品种");
            // Selecting 全部品种 and waiting for the productlist view with four rows gives every test
            // the same starting state.
            Assert.True(App.WaitFor(() => Trade.ParamList == "productlist" && grid.Visible && grid.Rows.Count == 4));
            return grid;
        }

        static void Category(string name)
        {
            // Single throws if no button, or more than one, has that text.
            App.On(() => App.Find<ProductCategoryBarControl>(List, "productCategoryBarControl1").Controls.OfType<Button>().Single(b => b.Text == name).PerformClick());
        }

        internal static string[] Codes(DataGridView grid)
        {
            return App.On(() => grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Code"].Value).ToArray());
        }

        internal static Rectangle Cell(DataGridView grid, string column, int row)
        {
            // Row -1 gives the column header; false asks for the whole cell rectangle even when
            // part of it is cut off.
            return App.On(() => grid.GetCellDisplayRectangle(grid.Columns[column].Index, row, false));
        }

        /// <summary>
        /// One fill on the stand-in: bob sells one at the price, then alice (through the client's
        /// FuncCall("Depute")) or bob himself buys one at it; bob's order is cancelled if it did not fill.
        /// </summary>
        internal static void Fill(int productId, decimal price, bool aliceBuys = true)
        {
            using (var bob = new SecondClient("bob", "123456"))
            {
                // Index 1 is the IsBuy entry; it is overwritten below when bob buys from himself.
                string[] order = { "Count=1", "IsBuy=false", "IsDepute=true", "Price=" + price.ToString("0.00"), "ProductId=" + productId };
                Assert.Equal("true", ((string)bob.Call("Depute", order)["IsSucc"]).ToLower());
                if (aliceBuys)
                {
                    // Alice's buy goes through the client's own FuncCall, so its reply arrives
                    // through FuncResult; the errors it returns are not checked.
                    var call = new FuncCall<DeputeModel_in, ResultModel_out>();
                    ResultModel_out result = null;
                    call.FuncResult += r => result = r;
                    Dictionary<string, string> errors;
                    call.Call("Depute", new DeputeModel_in { ProductId = productId, IsDepute = true, IsBuy = true, Price = price, Count = 1 }, out errors);
                    Assert.True(App.WaitFor(() => result != null), "no reply to Depute");
                    Assert.True(result.IsSucc, result.Msg);
                }
                else
                {
                    order[1] = "IsBuy=true";
                    Assert.Equal("true", ((string)bob.Call("Depute", order)["IsSucc"]).ToLower());
                }
                // Type=-1 is passed to cancel any of bob's orders that are left; disposing bob
                // ends his connection.
                bob.Call("CancelAllDepute", "Type=-1");
            }
        }

        /// <summary>How many pixels inside a cell (its borders left out) are brighter than the black background.</summary>
        static int Lit(Control control, Rectangle rect)
        {
            // Shrinks the rectangle by 3 pixels on each side; for example, a 100×20 cell becomes
            // 94×14 starting at (3,3), which leaves out the grid lines.
            rect.Inflate(-3, -3);
            Rectangle screen = App.On(() => control.RectangleToScreen(rect));
            using (var bitmap = new Bitmap(screen.Width, screen.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // Copies from the screen, so the grid must be shown and not covered by another
                    // window.
                    g.CopyFromScreen(screen.Location, Point.Empty, screen.Size);
                }
                int lit = 0;
                for (int x = 0; x < bitmap.Width; x++)
                {
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        // A pixel counts as lit when its channels sum to more than 200; for
                        // example, (80,80,80) sums to 240 and counts, while black sums to 0.
                        lit += c.R + c.G + c.B > 200 ? 1 : 0;
                    }
                }
                return lit;
            }
        }

        [Fact]
        public void CategoryBar_FiltersTheList_CodeNameAndHeaderAreDrawn()
        {
            DataGridView grid = ShowList();
            Category("茶叶");
            Assert.Equal(new[] { "100001", "100002" }, Codes(grid));
            Category("玉石");
            Assert.Equal(new[] { "200001", "200002" }, Codes(grid));
            Assert.Equal("翡翠手镯 N", App.On(() => grid.Rows[1].Cells["Name"].Value));
            Category("全部品种");
            Assert.Equal(new[] { "100001", "100002", "200001", "200002" }, Codes(grid));

            // Under mono a cell whose text is taller than the row draws nothing: the frozen code and
            // name cells and the header text must show on the screen.
            Assert.True(App.WaitFor(() => Lit(grid, Cell(grid, "Code", 1)) > 20, 5000), "code not drawn");
            Assert.True(App.WaitFor(() => Lit(grid, Cell(grid, "Name", 1)) > 20, 5000), "name not drawn");
            // Row -1 is the header cell of the Code column.
            Assert.True(App.WaitFor(() => Lit(grid, Cell(grid, "Code", -1)) > 20, 5000), "header not readable");
        }

        [Fact]
        public void HeaderClick_SortsByThatColumn_ColoursFollowTheRows()
        {
            DataGridView grid = ShowList();
            Rectangle header = Cell(grid, "DayAllTradeMoney", -1);
            // The cells hold text, so the amounts are parsed before their order is compared.
            Func<decimal[]> money = () => App.On(() => grid.Rows.Cast<DataGridViewRow>().Select(r => decimal.Parse((string)r.Cells["DayAllTradeMoney"].Value)).ToArray());

            // A click at (10,5) within the header sorts ascending, and a second click on the same
            // place sorts descending.
            Input.Click(grid, new Point(header.X + 10, header.Y + 5));
            Assert.True(App.WaitFor(() => grid.SortOrder == SortOrder.Ascending));
            Assert.Equal(money().OrderBy(m => m), money());
            Input.Click(grid, new Point(header.X + 10, header.Y + 5));
            Assert.True(App.WaitFor(() => grid.SortOrder == SortOrder.Descending));
            Assert.Equal(money().OrderByDescending(m => m), money());

            // The up/down colours are set per row index and are applied again after the sort.
            App.On(() =>
            {
                foreach (DataGridViewRow row in grid.Rows)
                {
                    bool exists;
                    ProductModel_out p = Global.ProductPoolCache.GetProduct(((ProductModel)row.DataBoundItem).Id, out exists);
                    // When there is no previous close, the IPO price is used as the reference
                    // instead.
                    decimal reference = p.TW_Close == 0 ? p.IPOPrice : p.TW_Close;
                    // The red channel is expected to be 255 when the price is above or equal to
                    // the reference and 0 when below; for example, 25.07 against 25.60 expects 0.
                    int expected = p.Price > reference ? 255 : p.Price < reference ? 0 : 255;
                    Assert.Equal(expected, row.Cells["Price"].Style.ForeColor.R);
                }
            });
            // Reselects 全部品种 after sorting, the same step the other tests use to reset the list.
            Category("全部品种");
        }

        [Fact]
        public void ScrollBars_MoveTheFirstScrollingColumnAndRow()
        {
            DataGridView grid = ShowList();
            DS_HScoreBar h = App.On(() => Field<DS_HScoreBar>(List, "dS_HScoreBar1"));
            DS_VScoreBar v = App.On(() => Field<DS_VScoreBar>(List, "dS_VScoreBar1"));

            // A click 2 pixels from the right end of the bar should move it to its maximum.
            Input.Click(h, new Point(App.On(() => h.Width) - 2, 5));
            Assert.True(App.WaitFor(() => h.Value == h.Maximum && h.Maximum > 0));
            // The first scrolling column is the 5 frozen columns plus the bar's value; for
            // example, a maximum of 3 gives column 8.
            Assert.Equal(App.On(() => 5 + h.Maximum), App.On(() => grid.FirstDisplayedScrollingColumnIndex));
            // Back at 0 the first column after the five frozen ones shows again.
            Input.Click(h, new Point(1, 5));
            Assert.True(App.WaitFor(() => h.Value == 0));
            Assert.Equal("UpDown", App.On(() => grid.Columns[grid.FirstDisplayedScrollingColumnIndex].Name));

            // The vertical bar only has a range when the rows do not fit.
            int height = App.On(() => App.MainForm.Height);
            try
            {
                // Taking 290 pixels off the height leaves the four rows too little room, so the
                // vertical bar gets a range; the height is restored in finally.
                App.On(() => App.MainForm.Height = height - 290);
                Assert.True(App.WaitFor(() => v.Maximum > 0));
                Input.Click(v, new Point(5, App.On(() => v.Height) - 2));
                Assert.True(App.WaitFor(() => v.Value == v.Maximum));
                // At the maximum, the first scrolling row equals the bar's value.
                Assert.Equal(App.On(() => v.Maximum), App.On(() => grid.FirstDisplayedScrollingRowIndex));
            }
            finally
            {
                App.On(() => App.MainForm.Height = height);
            }
        }

        [Fact]
        public void ColumnDialog_CancelKeepsTheColumns_OkSavesThemToListHeaderDat()
        {
            DataGridView grid = ShowList();
            string path = Global.ListHeaderFilePath;
            // The file is deleted first so that Cancel can be checked by the file staying absent.
            File.Delete(path);
            try
            {
                ProductListHeaderForm form = OpenColumnDialog(grid);
                // Item 21 is 换手率, the ChangeCountRate column (checked below); unchecking it and
                // then cancelling must leave the column shown.
                App.On(() => Field<CheckedListBox>(form, "checkedListBox1").SetItemChecked(21, false));
                App.On(() => Field<Button>(form, "btnCancel").PerformClick());
                Assert.True(App.WaitFor(() => !form.Visible));
                Assert.False(File.Exists(path));
                Assert.True(App.On(() => grid.Columns["ChangeCountRate"].Visible));

                form = OpenColumnDialog(grid);
                App.On(() =>
                {
                    CheckedListBox box = Field<CheckedListBox>(form, "checkedListBox1");
                    Assert.Equal("换手率", box.Items[21].ToString());
                    box.SetItemChecked(21, false);
                    // Moves item 4 up one place before OK, so the saved order reflects the move.
                    box.SelectedIndex = 4;
                    Field<Button>(form, "btnUp").PerformClick();
                    Field<Button>(form, "btnOk").PerformClick();
                });
                Assert.True(App.WaitFor(() => !form.Visible && !grid.Columns["ChangeCountRate"].Visible));
                Assert.StartsWith("Index#Code#Name#Price#Open#UpDown#", File.ReadAllText(path));
                Assert.DoesNotContain("ChangeCountRate", File.ReadAllText(path));

                // An empty file loads back as all the columns.
                File.WriteAllText(path, "");
                // Reselecting the category reloads the column file.
                Category("全部品种");
                Assert.True(App.WaitFor(() => grid.Columns["ChangeCountRate"].Visible));
            }
            finally
            {
                File.Delete(path);
                // Removing the file and reselecting the category brings back all the columns for
                // later tests.
                Category("全部品种");
            }
        }

        /// <summary>Right-clicks the header and picks 设置栏目; returns the dialog once shown.</summary>
        static ProductListHeaderForm OpenColumnDialog(DataGridView grid)
        {
            Rectangle header = Cell(grid, "Open", -1);
            // A right click on the header opens contextMenuStrip2, the header menu; a right click
            // on a row opens contextMenuStrip1 instead.
            Input.Click(grid, new Point(header.X + 5, header.Y + 5), true);
            ContextMenuStrip menu = App.On(() => Field<ContextMenuStrip>(List, "contextMenuStrip2"));
            Assert.True(App.WaitFor(() => menu.Visible));
            // Clicking the item opens a dialog, so the click goes through Dialogs.Post, as other
            // clicks that open a dialog do.
            Dialogs.Post(() => menu.Items[0].PerformClick());
            ProductListHeaderForm form = Dialogs.WaitForm<ProductListHeaderForm>();
            // The menu is closed here once the dialog is shown.
            App.On(() => menu.Close());
            return form;
        }

        [Fact]
        public void ColourDialog_RecoloursTheList_DefaultRestoresIt()
        {
            DataGridView grid = ShowList();
            // Any colour that is not the default black lets the change be seen.
            Color chosen = Color.FromArgb(20, 40, 60);

            SysColorSettingForm form = OpenColourDialog(grid);
            Dialogs.Post(() => Field<Button>(form, "btnModify").PerformClick());
            Form picker = null;
            // The picker is found by its type name among the visible open forms; its private owner
            // field holds the ColorDialog that is set below.
            Assert.True(App.WaitFor(() => (picker = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm")) != null));
            App.On(() =>
            {
                ColorDialog dialog = (ColorDialog)Field<CommonDialog>(picker, "owner");
                dialog.Color = chosen;
                Field<Button>(dialog, "okButton").PerformClick();
            });
            Assert.True(App.WaitFor(() => !picker.Visible));
            App.On(() => Field<Button>(form, "btnOk").PerformClick());
            // Both the grid and the saved setting must take the chosen colour.
            Assert.True(App.WaitFor(() => !form.Visible && grid.BackgroundColor.ToArgb() == chosen.ToArgb()));
            Assert.Equal(chosen.ToArgb(), Global.SysSettingColor.BackgroudColor.ToArgb());

            form = OpenColourDialog(grid);
            App.On(() =>
            {
                // Default followed by OK must bring the background back to black.
                Field<Button>(form, "btnDefault").PerformClick();
                Field<Button>(form, "btnOk").PerformClick();
            });
            Assert.True(App.WaitFor(() => !form.Visible && grid.BackgroundColor.ToArgb() == Color.Black.ToArgb()));
        }

        /// <summary>Right-clicks a row and picks 颜色设置; returns the dialog with BackgroudColor selected.</summary>
        static SysColorSettingForm OpenColourDialog(DataGridView grid)
        {
            Rectangle cell = Cell(grid, "Open", 0);
            Input.Click(grid, new Point(cell.X + 5, cell.Y + 5), true);
            ContextMenuStrip menu = App.On(() => Field<ContextMenuStrip>(List, "contextMenuStrip1"));
            Assert.True(App.WaitFor(() => menu.Visible));
            Dialogs.Post(() => menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "颜色设置").PerformClick());
            SysColorSettingForm form = Dialogs.WaitForm<SysColorSettingForm>();
            App.On(() =>
            {
                menu.Close();
                // The background entry must be selected so that Modify changes the background
                // colour.
                Assert.Equal("BackgroudColor", Field<ListBox>(form, "listBox1").SelectedItem);
            });
            return form;
        }

        [Fact]
        public void ProductNotice_FromAFill_UpdatesAndFlashesTheRow()
        {
            DataGridView grid = ShowList();
            // The row is found by the bound product's Id rather than by its position, because the
            // order of the rows may vary.
            int row = App.On(() => grid.Rows.Cast<DataGridViewRow>().Single(r => ((ProductModel)r.DataBoundItem).Id == 2).Index);
            ProductNotice notice = null;
            string traded = null;
            Color flash = Color.Empty;
            // Handlers run in the order they were added: this one runs right after the list's.
            ProductNoticeEventHandler seen = notices =>
            {
                // Keeps only the first notice for product 2, and takes the cell values at that
                // moment, before any later change to them.
                if (notices.ContainsKey(2) && notice == null)
                {
                    traded = (string)grid.Rows[row].Cells["DayAllTrade"].Value;
                    flash = grid.Rows[row].Cells["Price"].Style.BackColor;
                    notice = notices[2];
                }
            };
            GlobalEventSingleton.CreateInstance().ProductNoticeEvent += seen;
            try
            {
                Fill(2, 25.07m);
                Assert.True(App.WaitFor(() => notice != null));
            }
            finally
            {
                // The handler is removed in finally so that it does not outlive the test.
                GlobalEventSingleton.CreateInstance().ProductNoticeEvent -= seen;
            }
            // The DayAllTrade cell must show the notice's AC value as text.
            Assert.Equal(notice.AC.ToString(), traded);
            // Below the previous close (25.60) the cell flashes green, then gets the background back.
            Assert.Equal(Color.FromArgb(0, 230, 0), flash);
            // Within 3 seconds, the cell's background must be back to the background colour set
            // for the list.
            Assert.True(App.WaitFor(() => grid.Rows[row].Cells["Price"].Style.BackColor.ToArgb() == Global.SysSettingColor.BackgroudColor.ToArgb(), 3000));
            // The price cell shows P rounded to two decimals, 25.07 for this fill.
            Assert.Equal(Math.Round(notice.P, 2).ToString(), App.On(() => (string)grid.Rows[row].Cells["Price"].Value));
        }
    }
}
