/*
 * Shows products in a read-only grid whose data source is a SortableBindingList of ProductModel
 * view models, built from globalSingleton.ProductPoolCache for one category. On Load the form
 * wires global notice events, the category bar and the two custom scroll bars, then a delayed
 * broadcast leads to InitProduct on a worker thread, which fills the category bar and binds
 * category 0 through SetProducts and Bind. Product notices carry changed ids: ModifyProducts
 * rewrites the matching view models and colours and highlights their cells, and HighlightRestore
 * later puts the normal background back. Every Bind rebuilds the columns, so column layout from
 * the saved header file, scroll ranges and cell fore colours are applied again each time.
 * Right-click menus broadcast chart or trade requests, or edit and save which columns are shown.
 */
using MatchServer.Model;
using MatchServer.Model.Notices;
using MatchTrader.Frame.Core;
using MatchTrader.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 产品列表
    /// </summary>
    public partial class ProductListForm : FormFrame
    {
        /// <summary>
        /// The grid's data source. SetProducts swaps in a new instance, so code reads this field
        /// each time instead of holding on to a list. Loops in this class treat list position i as
        /// grid row i.
        /// </summary>
        SortableBindingList<ProductModel> productList = new SortableBindingList<ProductModel>();
        GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();
        GlobalEventSingleton globalEvt = GlobalEventSingleton.CreateInstance();
        AutoResetEvent productChangeARE = new AutoResetEvent(true);

        /// <summary>
        /// Taken only by SetProducts, around the rebuild of productList.
        /// </summary>
        object lockObj = new object();

        /// <summary>
        /// Fore colours used by AdjustCellForeColor: red when a value is above its reference, white
        /// when equal, green when below. HighlightCell uses red and green as flash backgrounds.
        /// Yellow is the NowCount column colour.
        /// </summary>
        Color yellow = Color.FromArgb(255, 255, 64);
        Color green = Color.FromArgb(0, 230, 0);
        Color white = Color.FromArgb(255, 255, 255);
        Color red = Color.FromArgb(255, 50, 50);
        Color blue = Color.FromArgb(2, 226, 244);
        Color gray = Color.FromArgb(192, 192, 192);
        Color selectBackColor = Color.Gray;

        /// <summary>
        /// Column keys in their default order. loadAllHeader falls back to this array when no saved
        /// header list exists, and InitiDataGridViewField hides every key in it that the saved list
        /// lacks. Each key is used as a column name, so it must match a ProductModel property that
        /// the grid turns into a column.
        /// </summary>
        string[] allHeaders = new string[] {
            "Index",
            "Code",
            "Name",
            "Open",
            "Price",
            "UpDown",
            "UpDownRate",
            "High",
            "Low",
            "TW_Close",
            "AvgPrice",
            "NowCount",
            "AskPrice",
            "AskTradeCount",
             "BidPrice",
            "BidTradeCount",
            "DayAllTrade",
            "HasPostCount",
            "StoreCount",
            "DayAllTradeMoney",
            "DeputeRate",
            "ChangeCountRate"
        };

        /// <summary>
        /// Shown column keys in display order, as loaded from the header file. The keys of
        /// allHeaders that are absent here go into hasUnCheckHeader. InitiDataGridViewField
        /// rebuilds both on every bind.
        /// </summary>
        List<string> hasCheckHeader = new List<string>();
        List<string> hasUnCheckHeader = new List<string>();


        #region 初始化
        /// <summary>
        /// Per-column header text, colour, width and frozen flag, filled once by InitiDict on Load.
        /// A shown key without an entry here keeps the grid's generated header.
        /// </summary>
        Dictionary<string, ProductListHeadModel> productHeadDict = new Dictionary<string, ProductListHeadModel>();

        /// <summary>
        /// The form styles are set and applied before InitializeComponent creates the child
        /// controls.
        /// </summary>
        public ProductListForm()
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.UpdateStyles();

            InitializeComponent();

            // DoubleBuffered is a protected property of DataGridView, so it is set through
            // reflection to keep the frequent cell recolouring from flickering.
            Type dgvType = dataGridView1.GetType();
            System.Reflection.PropertyInfo pi = dgvType.GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            pi.SetValue(dataGridView1, true, null);
        }

        /// <summary>
        /// Turns the id list into a dictionary keyed by id, so ModifyProducts and HighlightRestore
        /// can test each row with ContainsKey. A repeated id simply overwrites its own entry.
        /// </summary>
        void globalEvt_ProductDeputeNoticeEvent(List<int> pIdList)
        {
            Dictionary<int, int> idDict = new Dictionary<int, int>();
            foreach (int id in pIdList)
            {
                idDict[id] = id;
            }
            ProductChange(idDict);
        }

        /// <summary>
        /// Only the keys of the notices are used. The values are read again from the product pool
        /// cache instead.
        /// </summary>
        void globalEvt_ProductNoticeEvent(Dictionary<int, ProductNotice> notices)
        {
            Dictionary<int, int> idDict = new Dictionary<int, int>();
            foreach (int id in notices.Keys)
            {
                idDict[id] = id;
            }
            ProductChange(idDict);
        }

        /// <summary>
        /// ModifyProducts first writes the new values, fore colours and flash backgrounds.
        /// HighlightRestore then schedules the return to the normal background, so the flash shows
        /// between these two steps.
        /// </summary>
        void ProductChange(Dictionary<int, int> dict)
        {
            ModifyProducts(dict);
            HighlightRestore(dict);
        }

        /// <summary>
        /// Equal values count as a rise here: val1 &gt;= val2 gives a red background. For example
        /// Price 10.00 against a reference of 10.00 flashes red, while AdjustCellForeColor would
        /// make the same text white. The text is set to black so it stays readable on either flash
        /// colour.
        /// </summary>
        void HighlightCell(int rowIndex, string cellName, decimal val1, decimal val2)
        {
            if (val1 >= val2)
            {
                dataGridView1.Rows[rowIndex].Cells[cellName].Style.BackColor = red;
                dataGridView1.Rows[rowIndex].Cells[cellName].Style.ForeColor = Color.Black;
            }
            else
            {
                dataGridView1.Rows[rowIndex].Cells[cellName].Style.BackColor = green;
                dataGridView1.Rows[rowIndex].Cells[cellName].Style.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Rows are checked by index because productList may have been rebuilt or shortened during
        /// the 300 ms delay. The background goes back to the configured colour, and
        /// AdjustCellForeColor works out the text colour again, because HighlightCell had turned it
        /// black.
        /// </summary>
        void HighlightCellRestore(int rowIndex, string cellName, decimal val1, decimal val2)
        {
            if (rowIndex >= 0 && rowIndex < dataGridView1.Rows.Count)
            {
                DataGridViewCell cell = dataGridView1.Rows[rowIndex].Cells[cellName];
                cell.Style.BackColor = globalSingleton.SysSettingColor.BackgroudColor;
                AdjustCellForeColor(cellName, rowIndex, val1, val2);
            }
            return;
        }

        /// <summary>
        /// The flash lasts about 300 ms. A new thread sleeps, then restores, on the UI thread, only
        /// the rows whose product id is in dict.
        /// </summary>
        void HighlightRestore(Dictionary<int, int> dict)
        {
            Thread t = new Thread(() =>
            {
                Thread.Sleep(300);
                // The form may have been closed during the sleep, so nothing is invoked on a
                // disposed form or on one that has no handle.
                if (this.IsDisposed || !this.IsHandleCreated)
                {
                    return;
                }
                // The grid and the bound list belong to the UI thread, so the restore runs there.
                UIHelper.UIMethod(this, new MethodInvoker(() =>
                {
                    // Rows are matched by product id against the current list, so the restore uses
                    // the row positions at restore time and not those at flash time.
                    for (int i = 0; i < productList.Count; i++)
                    {
                        int productId = productList[i].Id;
                        if (dict.ContainsKey(productId))
                        {
                            bool found = false;

                            // The cache is read again, so the restored text colour reflects the
                            // newest values and not the values that caused the flash.
                            ProductModel_out p = globalSingleton.ProductPoolCache.GetProduct(productList[i].Id, out found);
                            decimal TW_Close = p.TW_Close;
                            decimal TopRate = p.TopRate;
                            decimal BottomRate = p.BottomRate;

                            // A TW_Close of 0 makes IPOPrice the reference price. The same
                            // fallback appears in ModifyProducts, ToViewModel and
                            // SetProductRowCellFontColor, so all colours compare against one
                            // reference.
                            if (p.TW_Close == 0)
                            {
                                TW_Close = p.IPOPrice;
                                TopRate = p.IPOTopRate;
                                BottomRate = p.IPOBottomRate;
                            }

                            HighlightCellRestore(i, "Price", p.Price, TW_Close);
                            // UpDown and UpDownRate compare the price difference with 0, which
                            // gives them the same colour as Price against the reference.
                            HighlightCellRestore(i, "UpDown", p.Price - TW_Close, 0);
                            HighlightCellRestore(i, "UpDownRate", p.Price - TW_Close, 0);
                            HighlightCellRestore(i, "High", p.MaxPrice, TW_Close);
                            HighlightCellRestore(i, "Low", p.MinPrice, TW_Close);
                            // Average price is AllMoney / DayAllTrade, and 0 when nothing has
                            // traded, which avoids dividing by zero. For example 1500 / 100 = 15,
                            // compared with the reference.
                            HighlightCellRestore(i, "AvgPrice", p.DayAllTrade == 0 ? 0 : p.AllMoney / p.DayAllTrade, TW_Close);
                            HighlightCellRestore(i, "AskPrice", p.BuyFirstPrice, TW_Close);
                            HighlightCellRestore(i, "BidPrice", p.SellFirstPrice, TW_Close);
                        }
                    }
                }));
            });
            t.Start();
        }

        /// <summary>
        /// Picking a category on the bar rebuilds the whole list for that category id.
        /// </summary>
        private void productCategoryBarControl1_ProductCategorySelect(int id)
        {
            SetProducts(id);
        }

        /// <summary>
        /// Scans every row and handles only those whose id is in dict. For each match, the existing
        /// view model is updated in place, then the text colours are set, then the flash
        /// backgrounds. No rows are added or removed here, so new products only appear after
        /// SetProducts.
        /// </summary>
        void ModifyProducts(Dictionary<int, int> dict)
        {
            for (int i = 0; i < productList.Count; i++)
            {
                ProductModel pmodel = productList[i];

                int productId = pmodel.Id;
                if (dict.ContainsKey(productId))
                {
                    bool found = false;

                    ProductModel_out p = globalSingleton.ProductPoolCache.GetProduct(productId, out found);

                    decimal TW_Close = p.TW_Close;
                    decimal TopRate = p.TopRate;
                    decimal BottomRate = p.BottomRate;

                    if (p.TW_Close == 0)
                    {
                        TW_Close = p.IPOPrice;
                        TopRate = p.IPOTopRate;
                        BottomRate = p.IPOBottomRate;
                    }

                    // The existing ProductModel instance is overwritten and not replaced, so the
                    // row keeps its place in the bound list.
                    ToViewModel(p, pmodel);

                    AdjustCellForeColor("Open", i, p.Open, TW_Close);
                    AdjustCellForeColor("Price", i, p.Price, TW_Close);
                    AdjustCellForeColor("UpDown", i, p.Price - TW_Close, 0);
                    AdjustCellForeColor("UpDownRate", i, p.Price - TW_Close, 0);
                    AdjustCellForeColor("High", i, p.MaxPrice, TW_Close);
                    AdjustCellForeColor("Low", i, p.MinPrice, TW_Close);
                    AdjustCellForeColor("AvgPrice", i, p.DayAllTrade == 0 ? 0 : p.AllMoney / p.DayAllTrade, TW_Close);
                    AdjustCellForeColor("AskPrice", i, p.BuyFirstPrice, TW_Close);
                    AdjustCellForeColor("BidPrice", i, p.SellFirstPrice, TW_Close);

                    HighlightCell(i, "Price", p.Price, TW_Close);
                    HighlightCell(i, "UpDown", p.Price - TW_Close, 0);
                    HighlightCell(i, "UpDownRate", p.Price - TW_Close, 0);
                    HighlightCell(i, "High", p.MaxPrice, TW_Close);
                    HighlightCell(i, "Low", p.MinPrice, TW_Close);
                    HighlightCell(i, "AvgPrice", p.DayAllTrade == 0 ? 0 : p.AllMoney / p.DayAllTrade, TW_Close);
                    HighlightCell(i, "AskPrice", p.BuyFirstPrice, TW_Close);
                    HighlightCell(i, "BidPrice", p.SellFirstPrice, TW_Close);
                }
            }
        }

        /// <summary>
        /// Copies one cache record into display strings. Zero values show as "-" through AdjustStr,
        /// and prices are rounded to 2 decimals. Price change uses the reference price, with
        /// IPOPrice when TW_Close is 0, while the TopRate, BottomRate and TW_Close columns show the
        /// record's own fields.
        /// </summary>
        void ToViewModel(ProductModel_out dataModel, ProductModel viewModel)
        {
            decimal TW_Close = dataModel.TW_Close;
            decimal TopRate = dataModel.TopRate;
            decimal BottomRate = dataModel.BottomRate;

            if (dataModel.TW_Close == 0)
            {
                TW_Close = dataModel.IPOPrice;
                TopRate = dataModel.IPOTopRate;
                BottomRate = dataModel.IPOBottomRate;
            }

            // DeputeRate is (buy count − sell count) / (buy + sell). For example 30 buy and 10
            // sell give 20 / 40 = "50.00%". A total of 0 or less shows "-".
            float deputeDif = dataModel.DeputeBCount - dataModel.DeputeSCount;
            int deputeTotal = dataModel.DeputeSCount + dataModel.DeputeBCount;

            viewModel.AskPrice = AdjustStr(dataModel.BuyFirstPrice);
            viewModel.AskTradeCount = AdjustStr(dataModel.BuyFirstCount);
            viewModel.BidTradeCount = AdjustStr(dataModel.SellFirstCount);
            // Rounded to 2 places with AwayFromZero, so 12.345 becomes 12.35, and "-" is shown
            // when DayAllTrade is 0.
            viewModel.AvgPrice = dataModel.DayAllTrade == 0 ? "-" : (Math.Round(dataModel.AllMoney / dataModel.DayAllTrade, 2, MidpointRounding.AwayFromZero).ToString());
            viewModel.BidPrice = AdjustStr(dataModel.SellFirstPrice);
            viewModel.BottomRate = dataModel.BottomRate.ToString("0.00%");
            viewModel.BuyVolume = AdjustStr(dataModel.BuyVolume);
            viewModel.CategoryId = dataModel.CategoryId;
            // Turnover is DayAllTrade / HasPostCount as a percent. For example 500 / 10000 gives
            // "5.00%". A HasPostCount of 0 shows "-".
            viewModel.ChangeCountRate = dataModel.HasPostCount == 0 ? "-" : ((decimal)dataModel.DayAllTrade / (decimal)dataModel.HasPostCount).ToString("0.00%");
            viewModel.Code = dataModel.Code;
            viewModel.DayAllTrade = AdjustStr(dataModel.DayAllTrade);
            viewModel.DayAllTradeMoney = Math.Round(dataModel.AllMoney, 2, MidpointRounding.AwayFromZero).ToString();
            viewModel.DeputeDif = dataModel.DeputeBCount - dataModel.DeputeSCount;
            viewModel.DeputeRate = deputeTotal <= 0 ? "-" : (deputeDif / deputeTotal).ToString("0.00%");
            viewModel.High = AdjustStr(dataModel.MaxPrice);
            viewModel.Id = dataModel.Id;
            viewModel.Low = AdjustStr(dataModel.MinPrice);
            // Products with TW_Close 0, the ones that use the IPO reference, get " N" appended to
            // their name.
            viewModel.Name = dataModel.TW_Close == 0 ? dataModel.Name + " N" : dataModel.Name;
            viewModel.NowCount = AdjustStr(dataModel.NowCount);
            viewModel.Open = AdjustStr(dataModel.Open);
            viewModel.Price = AdjustStr(dataModel.Price);
            viewModel.SellVolume = AdjustStr(dataModel.SellVolume);
            viewModel.StoreCount = AdjustStr(dataModel.AllCount);
            viewModel.TopRate = dataModel.TopRate.ToString("0.00%");
            viewModel.TW_Close = AdjustStr(dataModel.TW_Close);
            // Shows "-" until there is an opening price. Otherwise it shows Price minus the
            // reference with two decimals, e.g. 11 − 10 = "1.00".
            viewModel.UpDown = dataModel.Open == 0 ? "-" : (dataModel.Price - TW_Close).ToString("0.00");
            // Relative change against the reference. For example (11 − 10) / 10 = 0.1 is shown as
            // "10.00%". A zero price or a reference of 0 or less shows "-", which also avoids
            // dividing by zero.
            viewModel.UpDownRate = dataModel.Price == 0 || TW_Close <= 0 ? "-" : ((dataModel.Price - TW_Close) / TW_Close).ToString("0.00%");
            viewModel.HasPostCount = dataModel.HasPostCount;
        }

        /// <summary>
        /// Builds a new list of view models from GetAllProduct(cateId), numbers the rows and
        /// rebinds the grid. The rebuild runs inside lockObj and through UIHelper.UIMethod,
        /// together with the grid updates in Bind.
        /// </summary>
        void SetProducts(int cateId)
        {
            lock (lockObj)
            {
                UIHelper.UIMethod(this, new MethodInvoker(() =>
                {
                    this.productList.Clear();
                    // Bind rebinds the grid to this new instance, so later index lookups by row
                    // refer to this list.
                    productList = new SortableBindingList<ProductModel>();

                    foreach (ProductModel_out product in globalSingleton.ProductPoolCache.GetAllProduct(cateId))
                    {
                        ProductModel model = new ProductModel();
                        ToViewModel(product, model);
                        this.productList.Add(model);
                    }

                    // Sets "Code" as the list's DefaultSortItem.
                    productList.DefaultSortItem = "Code";

                    for (int i = 0; i < productList.Count; i++)
                    {
                        // Index is 1-based and follows the order returned by GetAllProduct. For
                        // example the third product gets 3.
                        productList[i].Index = i + 1;
                    }
                    Bind();
                }));
            }
        }

        /// <summary>
        /// Sets the text colours of every row from the cache. Cell styles belong to grid rows, so
        /// after a rebind or a sort they are worked out again for the product now in each row.
        /// </summary>
        void SetProductRowCellFontColor()
        {
                    for (int i = 0; i < productList.Count; i++)
                    {
                        ProductModel pmodel = productList[i];
                        bool found = false;

                        // Each row's values come from the cache by id, not from the view model
                        // strings, because the comparisons need the decimal values.
                        ProductModel_out p = globalSingleton.ProductPoolCache.GetProduct(pmodel.Id, out found);

                        decimal TW_Close = p.TW_Close;
                        decimal TopRate = p.TopRate;
                        decimal BottomRate = p.BottomRate;

                        if (p.TW_Close == 0)
                        {
                            TW_Close = p.IPOPrice;
                            TopRate = p.IPOTopRate;
                            BottomRate = p.IPOBottomRate;
                        }

                        AdjustCellForeColor("Open", i, p.Open, TW_Close);
                        AdjustCellForeColor("Price", i, p.Price, TW_Close);
                        AdjustCellForeColor("UpDown", i, p.Price - TW_Close, 0);
                        AdjustCellForeColor("UpDownRate", i, p.Price - TW_Close, 0);
                        AdjustCellForeColor("High", i, p.MaxPrice, TW_Close);
                        AdjustCellForeColor("Low", i, p.MinPrice, TW_Close);
                        AdjustCellForeColor("AvgPrice", i, p.DayAllTrade == 0 ? 0 : p.AllMoney / p.DayAllTrade, TW_Close);
                        AdjustCellForeColor("AskPrice", i, p.BuyFirstPrice, TW_Close);
                        AdjustCellForeColor("BidPrice", i, p.SellFirstPrice, TW_Close);
                    }
        }

        /// <summary>
        /// Does nothing when the row index is past the grid's rows. Otherwise it sets one cell's
        /// text colour from the comparison. For example Price 9.5 against a reference of 10 becomes
        /// green, and UpDown −0.5 against 0 also becomes green.
        /// </summary>
        void AdjustCellForeColor(string cellName, int index, decimal val1, decimal val2)
        {
            if (dataGridView1.Rows.Count > index)
            {
                if (val1 > val2)
                {
                    dataGridView1.Rows[index].Cells[cellName].Style.ForeColor = red;
                }
                else if (val1 == val2)
                {
                    dataGridView1.Rows[index].Cells[cellName].Style.ForeColor = white;
                }
                else
                {
                    dataGridView1.Rows[index].Cells[cellName].Style.ForeColor = green;
                }
            }
        }

        /// <summary>
        /// 真正的更新DataGridView的内容
        /// </summary>
        void Bind()
        {
            // Clearing the data source first makes the grid drop and regenerate its columns from
            // ProductModel. For that reason InitiDataGridViewField must run afterwards to hide,
            // label, order and size them again. Scroll ranges and text colours follow, because
            // they depend on the new rows and the columns now shown.
            dataGridView1.DataSource = null;
            dataGridView1.DataSource = productList;

            InitiDataGridViewField();
            SetScroll();
            SetProductRowCellFontColor();
            dataGridView1.Refresh();
        }

        /// <summary>
        /// Width 0, the default, leaves the grid's own width. Index, Code, Name, Open and Price are
        /// frozen: five columns, which matches the offset of 5 used by the horizontal scroll bar.
        /// </summary>
        void InitiDict()
        {
            productHeadDict["Index"] = new ProductListHeadModel() { Frozen = true, Key = "Index", Text = "", Width = 30, ForeColor = globalSingleton.SysSettingColor.TableHead };
            productHeadDict["Code"] = new ProductListHeadModel() { Frozen = true, Key = "Code", Width = 65, Text = "代码", ForeColor = Color.FromArgb(0xF0, 0xF8, 0x88) };
            productHeadDict["Name"] = new ProductListHeadModel() { Frozen = true, Text = "名称", Width = 160, Key = "Name", ForeColor = Color.FromArgb(0xF0, 0xF8, 0x88) };
            productHeadDict["Open"] = new ProductListHeadModel() { Key = "Open", Text = "开盘价", Frozen = true, ForeColor = white };
            productHeadDict["Price"] = new ProductListHeadModel() { Frozen = true, Text = "最新", Key = "Price", ForeColor = white };
            productHeadDict["UpDown"] = new ProductListHeadModel() { Key = "UpDown", Text = "涨跌", ForeColor = white };
            productHeadDict["UpDownRate"] = new ProductListHeadModel() { Key = "UpDownRate", Text = "幅度", ForeColor = white };
            productHeadDict["High"] = new ProductListHeadModel() { Key = "High", ForeColor = white, Text = "最高价" };
            productHeadDict["Low"] = new ProductListHeadModel() { Key = "Low", Text = "最低价", ForeColor = white };
            productHeadDict["TW_Close"] = new ProductListHeadModel() { Key = "TW_Close", Text = "昨收", ForeColor = white };
            productHeadDict["AvgPrice"] = new ProductListHeadModel() { Key = "AvgPrice", Text = "均价", ForeColor = white };
            productHeadDict["NowCount"] = new ProductListHeadModel() { Key = "NowCount", ForeColor = yellow, Text = "现量" };
            productHeadDict["AskPrice"] = new ProductListHeadModel() { Key = "AskPrice", Text = "买价", ForeColor = white };
            productHeadDict["AskTradeCount"] = new ProductListHeadModel() { Key = "AskTradeCount", Text = "买量", ForeColor = Color.FromArgb(0xF0, 0xF8, 0x88) };
            productHeadDict["BidPrice"] = new ProductListHeadModel() { Key = "BidPrice", Text = "卖价", ForeColor = white };
            productHeadDict["BidTradeCount"] = new ProductListHeadModel() { Key = "BidTradeCount", Text = "卖量", ForeColor = Color.FromArgb(0xF0, 0xF8, 0x88) };
            productHeadDict["DayAllTrade"] = new ProductListHeadModel() { Key = "DayAllTrade", Text = "成交量", ForeColor = Color.FromArgb(0xF0, 0xF8, 0x88) };
            productHeadDict["HasPostCount"] = new ProductListHeadModel() { Key = "HasPostCount", Text = "流通量", ForeColor = Color.FromArgb(0xF0, 0xF8, 0x88) };
            productHeadDict["StoreCount"] = new ProductListHeadModel() { Key = "StoreCount", Text = "库存量", ForeColor = Color.FromArgb(0xF0, 0xF8, 0x88) };
            productHeadDict["DayAllTradeMoney"] = new ProductListHeadModel() { Key = "DayAllTradeMoney", Text = "成交金额", ForeColor = white };
            productHeadDict["DeputeRate"] = new ProductListHeadModel() { Key = "DeputeRate", Text = "委比", ForeColor = white };
            productHeadDict["ChangeCountRate"] = new ProductListHeadModel() { Key = "ChangeCountRate", ForeColor = white, Text = "换手率" };
        }

        /// <summary>
        /// Hides model properties that are not user columns. Each name must exist as a generated
        /// column, or the indexer returns null and the following property set fails.
        /// </summary>
        void InitiDataGridViewField()
        {
            dataGridView1.Columns["CategoryId"].HeaderText = "-";
            dataGridView1.Columns["CategoryId"].Visible = false;
            dataGridView1.Columns["Id"].HeaderText = "-";
            dataGridView1.Columns["Id"].Visible = false;
            dataGridView1.Columns["TopRate"].HeaderText = "-";
            dataGridView1.Columns["TopRate"].Visible = false;
            dataGridView1.Columns["BottomRate"].HeaderText = "-";
            dataGridView1.Columns["BottomRate"].Visible = false;
            dataGridView1.Columns["DeputeDif"].HeaderText = "-";
            dataGridView1.Columns["DeputeDif"].Visible = false;
            dataGridView1.Columns["RefreshTime"].HeaderText = "-";
            dataGridView1.Columns["RefreshTime"].Visible = false;
            dataGridView1.Columns["DeputeDif"].HeaderText = "-";
            dataGridView1.Columns["DeputeDif"].Visible = false;
            dataGridView1.Columns["SellVolume"].HeaderText = "-";
            dataGridView1.Columns["SellVolume"].Visible = false;
            dataGridView1.Columns["BuyVolume"].HeaderText = "-";
            dataGridView1.Columns["BuyVolume"].Visible = false;

            // The saved list sets both which columns are shown and their order, because each key's
            // DisplayIndex is its position in the list.
            hasCheckHeader = loadAllHeader();
            hasUnCheckHeader.Clear();
            foreach (string s in allHeaders)
            {
                if (!hasCheckHeader.Contains(s))
                {
                    hasUnCheckHeader.Add(s);
                }
            }

            #region 设置表头文本
            for (int i = 0; i < hasCheckHeader.Count; i++)
            {
                string key = hasCheckHeader[i];
                // Only shown keys get their text, colour, frozen flag and position. Hidden columns
                // keep the generated settings.
                if (productHeadDict.ContainsKey(key))
                {
                    var head = productHeadDict[key];
                    dataGridView1.Columns[head.Key].HeaderText = head.Text;
                    dataGridView1.Columns[head.Key].DefaultCellStyle.ForeColor = head.ForeColor;
                    dataGridView1.Columns[head.Key].Frozen = head.Frozen;
                    dataGridView1.Columns[head.Key].DisplayIndex = i;
                    if (head.Width > 0)
                    {
                        dataGridView1.Columns[head.Key].Width = head.Width;
                    }
                }
            }
            // The Name, Code and Index columns are aligned left and padded on their own,
            // overriding the right-aligned default style from SetDgvStyle.
            dataGridView1.Columns["Name"].DefaultCellStyle.Font = new Font("宋体", 12, FontStyle.Regular);
            dataGridView1.Columns["Name"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridView1.Columns["Name"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridView1.Columns["Name"].DefaultCellStyle.Padding = new Padding( 0, 0, 0, 0);

            dataGridView1.Columns["Code"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridView1.Columns["Code"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridView1.Columns["Code"].DefaultCellStyle.Padding = new Padding(0, 5, 0, 5);

            dataGridView1.Columns["Index"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridView1.Columns["Index"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridView1.Columns["Index"].DefaultCellStyle.Padding = new Padding(0,5,0,5);

            // Hides every key from allHeaders that the saved list lacks. Model properties outside
            // allHeaders were hidden above.
            foreach (string key in hasUnCheckHeader)
            {
                dataGridView1.Columns[key].Visible = false;
            }
            #endregion
        }

        /// <summary>
        /// Works out the ranges of both custom scroll bars from what the grid shows now, and resets
        /// both to 0. For example 8 columns displayed give a horizontal maximum of 20 − 8 + 10 =
        /// 22.
        /// </summary>
        void SetScroll()
        {
            int columnCount = dataGridView1.DisplayedColumnCount(false);
            dS_HScoreBar1.Maximum = 20 - columnCount + 10;
            dS_HScoreBar1.Step = 1;
            dS_HScoreBar1.Value = 0;
            dS_HScoreBar1.Minimum = 0;

            int displayedCount = dataGridView1.DisplayedRowCount(false);
            int rowCount = dataGridView1.Rows.Count;
            // The vertical maximum is the number of rows that do not fit. For example 50 rows with
            // 20 fully shown give 30, and scrolling to 30 puts row 30 at the top with the last row
            // visible.
            int hiddenCount = rowCount - displayedCount;

            dS_VScoreBar1.Maximum = hiddenCount;
            dS_VScoreBar1.Step = 1;
            dS_VScoreBar1.Value = 0;
            dS_VScoreBar1.Minimum = 0;
        }
        #endregion 

        /// <summary>
        /// InitiDict must run before InitiDataGridViewField, which reads productHeadDict. An empty
        /// list is bound first so the columns exist and can be laid out before any products arrive.
        /// </summary>
        void ProductListForm_Load(object sender, EventArgs e)
        {
            InitiDict();

            dataGridView1.DataSource = new SortableBindingList<ProductModel>();

            InitiDataGridViewField();
            SetDgvStyle();

            globalEvt.ProductNoticeEvent += new ProductNoticeEventHandler(globalEvt_ProductNoticeEvent);
            globalEvt.ProductDeputeNoticeEvent += new ProductDeputeNoticeEventHandler(globalEvt_ProductDeputeNoticeEvent);
            globalEvt.ReloginEvent += new ReloginFinishHandler(globalEvt_ReloginEvent);

            GlobalEventSingleton.CreateInstance().SysColorChangeEvent += new SysColorChangeHandler(ProductListForm_SysColorChangeEvent);

            dS_HScoreBar1.Scroll += new ScrollHandler(dS_HScoreBar1_Scroll);
            dS_VScoreBar1.Scroll += new ScrollHandler(dS_VScoreBar1_Scroll);
            productCategoryBarControl1.ProductCategorySelect += new Ctrl.ProductCategorySelectHandler(productCategoryBarControl1_ProductCategorySelect);

            // The handler is attached before the delayed broadcast starts, so the ProductLoaded
            // call 300 ms later reaches this form.
            OptimizeSingleton.CreateInstance().ProductLoaded += new FormLoadedHandler(ProductListForm_ProductLoaded);
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(300);
                OptimizeSingleton.CreateInstance().BroadCast_ProductListLoaded();
            });
            thread.Start();
        }

        /// <summary>
        /// Runs InitProduct on a new thread, outside the thread that raised the event.
        /// </summary>
        void ProductListForm_ProductLoaded()
        {
            Thread thread = new Thread(() =>
            {
                InitProduct();
            });
            thread.Start();
        }

        /// <summary>
        /// Fills the category bar with the "全部品种" entry (Id 0) followed by the categories from the
        /// cache, then loads the products of category 0. The bar is updated through
        /// UIHelper.UIMethod.
        /// </summary>
        void InitProduct()
        {
            #region 绑定数据
            List<MatchTrader.Frame.Ctrl.Category> cateList = new List<Ctrl.Category>();
            cateList.Add(new Ctrl.Category() { Id = 0, Name = "全部品种" });

            int firstCateId = 0;

            foreach (ProductCategoryModel_out m in globalSingleton.ProductPoolCache.GetAllCategory())
            {
                if (firstCateId <= 0)
                {
                    firstCateId = m.Id;
                }
                cateList.Add(new Ctrl.Category()
                {
                    Id = m.Id,
                    Name = m.Name,
                });
            }

            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                productCategoryBarControl1.SetCategory(cateList);
            }));

            // SetProducts does its own grid work through UIHelper.UIMethod, so it is called here
            // directly.
            SetProducts(0);
            #endregion
        }

        /// <summary>
        /// After a relogin the categories and product list are rebuilt from the cache.
        /// </summary>
        void globalEvt_ReloginEvent()
        {
            InitProduct();
        }

        /// <summary>
        /// A colour change restyles the grid, the scroll bars and the category bar from
        /// SysSettingColor.
        /// </summary>
        void ProductListForm_SysColorChangeEvent()
        {
            SetDgvStyle();
        }

        /// <summary>
        /// The value is the index of the top row. Values at or past the row count are ignored.
        /// </summary>
        void dS_VScoreBar1_Scroll(int value)
        {
            if (value < dataGridView1.Rows.Count)
            {
                dataGridView1.FirstDisplayedScrollingRowIndex = value;
            }
        }

        /// <summary>
        /// Horizontal scrolling starts at column index 5, the first after the five frozen columns.
        /// Value 0 shows column 5 first, value 5 shows column 10.
        /// </summary>
        void dS_HScoreBar1_Scroll(int value)
        {
            if (5 + value < dataGridView1.Columns.Count)
            {
                dataGridView1.FirstDisplayedScrollingColumnIndex = 5 + value;
            }
        }

        /// <summary>
        /// Takes every colour from globalSingleton.SysSettingColor, so the method can run again
        /// whenever the colour setting changes. EnableHeadersVisualStyles is set to false so the
        /// header style set here is used instead of the system theme.
        /// </summary>
        void SetDgvStyle()
        {
            dataGridView1.BackgroundColor = globalSingleton.SysSettingColor.BackgroudColor;

            dS_VScoreBar1.SetBackground(globalSingleton.SysSettingColor.BackgroudColor);
            dS_HScoreBar1.SetBackground(globalSingleton.SysSettingColor.BackgroudColor);
            productCategoryBarControl1.BackColor = globalSingleton.SysSettingColor.BackgroudColor;

            this.dataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;

            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
            columnHeaderStyle.BackColor = globalSingleton.SysSettingColor.BackgroudColor;
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            columnHeaderStyle.ForeColor = globalSingleton.SysSettingColor.TableHead;
            columnHeaderStyle.Padding = new Padding(0, 2, 0 , 4);
            columnHeaderStyle.Font = new Font("宋体", 12F);

            dataGridView1.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            dataGridView1.EnableHeadersVisualStyles = false;

            DataGridViewCellStyle style = new DataGridViewCellStyle();
            style.BackColor = globalSingleton.SysSettingColor.BackgroudColor;
            style.ForeColor = globalSingleton.SysSettingColor.TableCellDefault;
            style.SelectionBackColor = globalSingleton.SysSettingColor.TableSelectBackground;
            style.Font = new Font("Arial", 9.75f, FontStyle.Bold);
            style.Alignment = DataGridViewContentAlignment.MiddleRight;
            // Right padding of 25 keeps right-aligned numbers clear of the vertical scroll bar
            // that overlays the grid's right edge.
            style.Padding = new Padding(0, 0, 25, 0);
            dataGridView1.DefaultCellStyle = style;
            dataGridView1.RowsDefaultCellStyle = new DataGridViewCellStyle() { BackColor = globalSingleton.SysSettingColor.BackgroudColor };
            dataGridView1.MultiSelect = false;
            dataGridView1.BorderStyle = BorderStyle.None;
            dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToOrderColumns = true;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 4;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// The paint parts leave out Focus, so no focus rectangle is drawn around the current cell.
        /// </summary>
        private void dataGridView1_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            e.PaintParts = DataGridViewPaintParts.Background
                           | DataGridViewPaintParts.Border
                | DataGridViewPaintParts.ContentBackground
                | DataGridViewPaintParts.ContentForeground
                | DataGridViewPaintParts.ErrorIcon
                | DataGridViewPaintParts.SelectionBackground;
        }

        /// <summary>
        /// Keeps a selected row's text in its red, green or white colour instead of the selection
        /// fore colour.
        /// </summary>
        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
        }

        /// <summary>
        /// Handling the event, even with an empty body, keeps the grid from showing its default
        /// error dialog for bad cell values.
        /// </summary>
        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        /// <summary>
        /// Displayed row and column counts change with the size, so the scroll ranges are worked
        /// out again.
        /// </summary>
        private void dataGridView1_Resize(object sender, EventArgs e)
        {
            SetScroll();
        }

        #region 工具
        /// <summary>
        /// Zero is shown as "-". Other integers are shown unchanged.
        /// </summary>
        string AdjustStr(int value)
        {
            return value == 0 ? "-" : (value.ToString());
        }

        /// <summary>
        /// Zero is shown as "-". Other values are rounded to 2 places with AwayFromZero, so 2.345
        /// becomes "2.35".
        /// </summary>
        string AdjustStr(decimal value)
        {
            return value == 0 ? "-" : Math.Round(value, 2, MidpointRounding.AwayFromZero).ToString();
        }

        /// <summary>
        /// milliseconds are counted since 1970-01-01, taken as local time.
        /// </summary>
        public static DateTime ConvertIntDateTime(double milliseconds)
        {
            return System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddMilliseconds(milliseconds);
        }
        #endregion

        #region 右键事件

        /// <summary>
        /// The menu item handlers broadcast without a product id, so the clicked row's id is first
        /// stored in globalSingleton.CurrentProductId. The check skips header clicks (row −1) and
        /// indexes past the list.
        /// </summary>
        private void dataGridView1_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < productList.Count)
            {
                globalSingleton.CurrentProductId = productList[e.RowIndex].Id;
            }
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStrip1.Show(Control.MousePosition.X, Control.MousePosition.Y);
            }
        }

        /// <summary>
        /// A left double-click on a row selects its product and broadcasts a request for the K
        /// chart view.
        /// </summary>
        private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.RowIndex >= 0 && e.RowIndex < productList.Count)
            {
                globalSingleton.CurrentProductId = productList[e.RowIndex].Id;
                globalEvt.BroadCast_ProductFormChange(ProductFormType.ProductKChart);
            }
        }

        private void 分时图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            globalEvt.BroadCast_ProductFormChange(ProductFormType.ProductMinuteChart);
        }

        private void k线图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            globalEvt.BroadCast_ProductFormChange(ProductFormType.ProductKChart);
        }

        /// <summary>
        /// ShowDialog blocks until the colour dialog is closed.
        /// </summary>
        private void 颜色设置ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SysColorSettingForm f = new SysColorSettingForm();
            f.ShowDialog();
        }

        private void 闪电买入ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            globalEvt.BroadCast_FlashBuy();
        }

        private void 闪电卖出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            globalEvt.BroadCast_FlashSell();
        }

        #endregion

        /// <summary>
        /// A right-click on a column header opens the column settings menu instead of the row menu.
        /// </summary>
        private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStrip2.Show(Control.MousePosition.X, Control.MousePosition.Y);
            }
        }

        /// <summary>
        /// The dialog starts from the saved column list. Only when it reports IsModify is the new
        /// list written to the file and the grid rebound, and Bind reads the file again.
        /// </summary>
        private void 设置栏目ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProductListHeaderForm form = new ProductListHeaderForm();
            form.HasCheckCode = loadAllHeader();

            form.ShowDialog();
            if (form.IsModify)
            {
                saveAllHeader(form.HasCheckCode);
                Bind();
            }
        }

        /// <summary>
        /// Reads the '#'-separated key list from ListHeaderFilePath. For example "Index#Code#Price"
        /// gives three keys. A missing file or empty text gives all of allHeaders in default order.
        /// </summary>
        List<string> loadAllHeader()
        {
            List<string> list = new List<string>();
            string[] keys = allHeaders;
            string path = globalSingleton.ListHeaderFilePath;
            if (File.Exists(path))
            {
                string text = File.ReadAllText(path);
                if (!string.IsNullOrEmpty(text))
                {
                    keys = text.Split(new char[] { '#' });
                }
            }

            list.AddRange(keys);

            return list;
        }

        /// <summary>
        /// Joins the keys with '#' and trims the trailing separator. An empty list writes an empty
        /// file, which loadAllHeader later reads as the full default list.
        /// </summary>
        void saveAllHeader(List<string> list)
        {
            string path = globalSingleton.ListHeaderFilePath;
            string save = "";

            StringBuilder sb = new StringBuilder();
            foreach(string s in list)
            {
                sb.Append(s); 
                sb.Append("#");
            }

            if (sb.Length > 0)
            {
                save = sb.ToString().TrimEnd(new char[] { '#' });
            }

            System.IO.File.WriteAllText(path, save);
        }

        /// <summary>
        /// Same steps as the header menu's item, reached from the row menu.
        /// </summary>
        private void 设置栏目ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            ProductListHeaderForm form = new ProductListHeaderForm();
            form.HasCheckCode = loadAllHeader();

            form.ShowDialog();
            if (form.IsModify)
            {
                saveAllHeader(form.HasCheckCode);
                Bind();
            }
        }

        /// <summary>
        /// A sort changes which product is in each row, so the text colours are worked out again.
        /// </summary>
        private void dataGridView1_Sorted(object sender, EventArgs e)
        {
            SetProductRowCellFontColor();
        }

        public bool IsActive
        {
            get;
            set;
        }
    }
}
