/*
 * Shows one client's holdings, trade totals, pending orders and funds in four tabs, and sends
 * cancel and refresh requests for them. TradeTotalLoader on the global singleton owns the data.
 * Prepare reads it once, and after that each LoadSucc handler fetches the loader's latest lists
 * and passes them to an Init method, which stores them in a field and binds a grid through
 * UIHelper.UIMethod. Price notices from GlobalEventSingleton recompute the holdings figures in
 * positionList under listLock, which the position and order handlers also take. Cancel requests go
 * out through FuncCall, and a successful answer asks the loader to reload orders, so the orders
 * grid is refreshed by the DeputeLoadSucc path. After binding, the DataBindingComplete handlers
 * colour each row from the list entry at the same index.
 */
using Galnelix.Framework.WinFormMVC;
using MatchServer.Model;
using MatchTrader.Frame.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// Bottom panel with four tabs (holdings, trade totals, pending orders, funds) and the refresh
    /// and cancel buttons. Prepare must run once before the panel is used, because it does the
    /// first load and wires every handler.
    /// </summary>
    public class BottomTradeTotalControl : UserControl
    {
        /// <summary>
        /// Null until Prepare runs. Every load handler, button and menu handler here reads it, so
        /// none of them can work before Prepare.
        /// </summary>
        private GlobalSingleton globalSingleton;
        /// <summary>
        /// Also set in Prepare. It supplies the price-notice and money-change events, and it
        /// receives the product and form broadcasts sent from the holdings grid and its menu items.
        /// </summary>
        private GlobalEventSingleton gEventSingleton;

        /// <summary>
        /// Owns contextMenuStrip2, which is created with this container and is disposed through it
        /// in Dispose.
        /// </summary>
        private IContainer components;
        private TabControl tabControl1;
        private TabPage tabPage_holdTotal;
        private TabPage tabPage_deputy;
        private Button button_refresh;
        private Button button_cancelAll;
        private Button button_cancelBuy;
        private Button button_cancelSell;
        private Button button_cancelLast;
        private TabPage tabPage_doneTotal;
        private DataGridView dataGridView_done;
        private DataGridView dataGridView_deputy;
        private TabPage tabPage_money;
        /// <summary>
        /// The funds tab, in Details view. InitMoneyInfoLv rebuilds its columns and rows from
        /// infoDict.
        /// </summary>
        private ListView listView1;
        /// <summary>
        /// Not attached to the orders grid's ContextMenuStrip property.
        /// dataGridView_deputy_CellMouseDown opens it by hand on a right-click.
        /// </summary>
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem toolStripMenuItem1;
        /// <summary>
        /// Bound to positionList. The double-click and colouring handlers read row i of this grid
        /// as positionList[i].
        /// </summary>
        private DataGridView dataGridView_hold;


        /// <summary>
        /// Each InitPositionDgv call replaces this list with a fresh copy, so never keep a
        /// reference to it across a reload.
        /// </summary>
        private SortableBindingList<PositionModel_out> positionList = new SortableBindingList<PositionModel_out>();
        /// <summary>
        /// Replaced by each InitDeputeDgv call. It is the orders grid's DataSource, and the
        /// colouring handler walks it by index.
        /// </summary>
        private SortableBindingList<DeputyModel_out> deputyList = new SortableBindingList<DeputyModel_out>();
        /// <summary>
        /// Unlike the other two lists, this one is bound as the loader hands it over, with no copy
        /// made.
        /// </summary>
        private List<DoneTotalModel_out> doneList = new List<DoneTotalModel_out>();
        /// <summary>
        /// Shared by the price-notice, position-load and order-load handlers, so only one of them
        /// rebuilds the lists at a time.
        /// </summary>
        private object listLock = new object();
        /// <summary>
        /// Keys are the labels shown in the funds tab, and the values are shown as given.
        /// </summary>
        private Dictionary<string, string> infoDict = new Dictionary<string, string>();

        /// <summary>
        /// -1 means no row is chosen yet, and the menu handlers do nothing in that case.
        /// </summary>
        private int positionRowIndex = -1;
        /// <summary>
        /// Set by each right mouse-down on the orders grid and read by the cancel menu item. It
        /// keeps its value across reloads of the grid.
        /// </summary>
        private int deputeRowIndex = -1;

        /// <summary>
        /// Builds the controls only. No data is loaded and no event is subscribed until Prepare is
        /// called.
        /// </summary>
        public BottomTradeTotalControl()
        {
            // Creates the controls and wires their UI events, including the grid click, mouse-down
            // and binding-complete handlers and the five buttons.
            InitializeComponent();
        }

        #region 基础方法
        /// <summary>
        /// The grids are filled from the loader's current data first, and the load events are
        /// subscribed after that. Each call adds another set of handlers, so calling this twice
        /// makes every event run twice.
        /// </summary>
        public void Prepare()
        {
            // Hiding row headers leaves only data columns in the grids. The designer code does not
            // turn them off.
            dataGridView_done.RowHeadersVisible = false;
            dataGridView_deputy.RowHeadersVisible = false;
            dataGridView_hold.RowHeadersVisible = false;

            dataGridView_hold.ReadOnly = true;
            dataGridView_deputy.ReadOnly = true;
            dataGridView_done.ReadOnly = true;
            listView1.GridLines = true;

            // Taken here rather than in the constructor, which is why globalSingleton stays null
            // until Prepare runs.
            globalSingleton = GlobalSingleton.CreateInstance();


            // ModelToDict must run before InitMoneyInfoLv, because the ListView is built from
            // infoDict, not from the model.
            CustomerInfoModel_out model = globalSingleton.TradeTotalLoader.GetCustomerInfo();
            ModelToDict(model);
            InitMoneyInfoLv();


            // These first loads read the loader's current cache and do not take listLock. Of the
            // later handlers, only the position and order reloads take it.
            InitDoneTotalDgv(
                     globalSingleton.TradeTotalLoader.GetAllDoneTotals()
                );
            InitDeputeDgv(
                       globalSingleton.TradeTotalLoader.GetAllDeputes()
                );
            InitPositionDgv(
                     globalSingleton.TradeTotalLoader.GetAllPositions()
                );


            // The loader's events carry no arguments, so each handler pulls the new data back from
            // the loader itself.
            globalSingleton.TradeTotalLoader.DoneTotalLoadSucc += new DoneTotalLoadSuccHandler(TradeTotalLoader_DoneTotalLoadSucc);
            globalSingleton.TradeTotalLoader.DeputeLoadSucc += new DeputeLoadSuccHandler(TradeTotalLoader_DeputeLoadSucc);
            globalSingleton.TradeTotalLoader.PositionLoadSucc += new PositionLoadSuccHandler(TradeTotalLoader_PositionLoadSucc);
            globalSingleton.TradeTotalLoader.CustomerInfoLoadSucc += new CustomerInfoLoadSuccHandler(TradeTotalLoader_CustomerInfoLoadSucc);

            // Price notices drive the holdings recompute. A money change only asks the loader for
            // fresh customer info.
            gEventSingleton = GlobalEventSingleton.CreateInstance();
            gEventSingleton.ProductNoticeEvent += new ProductNoticeEventHandler(BottomTradeTotalControl_ProductNoticeEvent);
            gEventSingleton.CustomerMoneyChangeEvent += new CustomerMoneyChangeEventHandler(gEventSingleton_CustomerMoneyChangeEvent);
        }


        /// <summary>
        /// Only asks for a reload. The funds tab is redrawn later, in
        /// TradeTotalLoader_CustomerInfoLoadSucc.
        /// </summary>
        void gEventSingleton_CustomerMoneyChangeEvent()
        {
            globalSingleton.TradeTotalLoader.LoadCustomerInfo();
        }

        /// <summary>
        /// Unlike the position and order handlers, this one rebuilds its grid without taking
        /// listLock.
        /// </summary>
        void TradeTotalLoader_DoneTotalLoadSucc()
        {
            doneList = globalSingleton.TradeTotalLoader.GetAllDoneTotals();
            InitDoneTotalDgv(doneList);
        }

        void TradeTotalLoader_CustomerInfoLoadSucc()
        {
            // Reads the model the loader has just finished loading, since the event itself carries
            // no data.
            CustomerInfoModel_out model = globalSingleton.TradeTotalLoader.GetCustomerInfo();
            ModelToDict(model);
            // ModelToDict runs on the thread that raised the event. Only the ListView rebuild goes
            // through UIHelper.UIMethod.
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                InitMoneyInfoLv();
            }));
        }

        /// <summary>
        /// Uses the indexer, so repeated calls overwrite the same three keys and never add
        /// duplicates.
        /// </summary>
        private void ModelToDict(CustomerInfoModel_out model)
        {
            // ModelToDict is the only writer of infoDict, so after the first call it always holds
            // these three keys, which InitMoneyInfoLv lays out as two rows.
            infoDict["可用资金"] = model.Money;
            infoDict["冻结资金"] = model.FrozenMoney;
            infoDict["积分"] = model.Jifen;

        }

        /// <summary>
        /// Clears and rebuilds both the columns and the rows on every call. The four columns hold
        /// two name/value pairs side by side.
        /// </summary>
        private void InitMoneyInfoLv()
        {
            // The columns are cleared as well. Four are added on every call, so keeping the old
            // ones would grow the header to 8, then 12 columns.
            listView1.Items.Clear();
            listView1.Columns.Clear();
            // Four 150-pixel columns, in the order name, value, name, value.
            ColumnHeader itemHeader = new ColumnHeader();
            itemHeader.Text = "项目";
            itemHeader.Width = 150;
            listView1.Columns.Add(itemHeader);
            ColumnHeader valueHeader = new ColumnHeader();

            valueHeader.Width = 150;
            valueHeader.Text = "项目值";
            listView1.Columns.Add(valueHeader);

            ColumnHeader itemHeader2 = new ColumnHeader();
            itemHeader2.Text = "项目";
            itemHeader2.Width = 150;
            listView1.Columns.Add(itemHeader2);
            ColumnHeader valueHeader2 = new ColumnHeader();

            valueHeader2.Width = 150;
            valueHeader2.Text = "项目值";
            listView1.Columns.Add(valueHeader2);

            // The keys are copied into a list so the loop can reach them by position and step
            // ahead past the second entry of each row.
            List<string> keyList = new List<string>(infoDict.Keys);
            for (int i = 0; i < keyList.Count; i++)
            {
                string name = keyList[i];
                string value = infoDict[keyList[i]];
                // A new ListViewItem already has one subitem for its own text, so SubItems[0] is
                // the first column and each Add fills the next one.
                ListViewItem item = new ListViewItem();
                item.SubItems[0].Text = name;
                item.SubItems.Add(value);
                // Puts two entries on each row, and ++i skips the entry already used. With 3 keys,
                // row 1 holds keys 0 and 1 and row 2 holds key 2 alone. Rows follow the
                // dictionary's key order.
                if (i < keyList.Count - 1)
                {
                    string name2 = keyList[++i];
                    string value2 = infoDict[name2];
                    // The second name and value go into the third and fourth columns of the same
                    // row.
                    item.SubItems.Add(name2);
                    item.SubItems.Add(value2);
                }
                listView1.Items.Add(item);

            }
        }
        #endregion

        #region 商品行情的变动
        /// <summary>
        /// Recomputes market value, floating profit and profit rate for the held products named in
        /// the notice, then rebinds the holdings grid.
        /// </summary>
        void BottomTradeTotalControl_ProductNoticeEvent(Dictionary<int, MatchServer.Model.Notices.ProductNotice> model)
        {
            // Holding listLock keeps a position reload from replacing positionList while this loop
            // walks it and edits its rows.
            lock (listLock)
            {
                // Only the notice's keys are used, as product ids for ProductPoolCache. The notice
                // values are never read, so the prices come from the cached product.
                foreach (int i in model.Keys)
                {
                    bool found = false;
                    ProductModel_out pModel = globalSingleton.ProductPoolCache.GetProduct(i, out found);
                    // The break after InitPositionDgv matters because that call swaps positionList
                    // for a new list. Without the break, j would go on indexing the new list in
                    // the same loop.
                    for (int j = 0; j < positionList.Count; j++)
                    {
                        // item is a row of the current positionList, so the edits below land on
                        // the list passed to InitPositionDgv, which then copies them into fresh
                        // row objects.
                        PositionModel_out item = positionList[j];
                        // Rows are matched by product code, not by the notice key.
                        if (item.ProductCode == pModel.Code)
                        {//为我关注的品种，则重新填写下信息
                            // Falls back from the latest price to TW_Close, and then to IPOPrice,
                            // when the earlier value is 0.
                            decimal price = pModel.Price == 0 ? (pModel.TW_Close == 0 ? pModel.IPOPrice : pModel.TW_Close) : pModel.Price;

                            // Rounds half away from zero. For example, 3 × 1.675 = 5.025 becomes
                            // "5.03", where the default banker's rounding would give 5.02.
                            item.MarketValue = Math.Round(item.AllCount * price, 2, MidpointRounding.AwayFromZero).ToString();
                            // With price 12, average 10 and 100 held, the profit is (12 − 10) ×
                            // 100 = 200. A fallback price of 0 or less gives a profit of 0.
                            decimal holdProfit = price <= 0 ? 0 : (price - decimal.Parse(item.AvgPrice)) * item.AllCount;
                            // HoldProfit is stored as text rounded to two places, but the rate
                            // below uses the unrounded holdProfit. A profit of 200.004 shows as
                            // "200.00" while the rate is computed from 200.004.
                            item.HoldProfit = Math.Round(holdProfit, 2, MidpointRounding.AwayFromZero).ToString();


                            // The rate is profit divided by cost. For example, 200 / (100 × 10) =
                            // 0.02 gives "2.00%". An average price of 0 gives "0.00%" and avoids
                            // dividing by zero.
                            item.ProfitRate = decimal.Parse(item.AvgPrice) == 0 ? "0.00%" : (holdProfit / (item.AllCount * decimal.Parse(item.AvgPrice))).ToString("0.00%");

                            // This rebuilds positionList from the updated rows. The break then
                            // moves on to the next noticed product, so only the first row with a
                            // given code is updated.
                            InitPositionDgv(positionList);
                            break;

                        }

                    }
                }
            }
        }
        #endregion





        /// <summary>
        /// Restores the tab index saved by tabControl1_Selected.
        /// </summary>
        public void ReSelectTab()
        {
            // SelectTab throws if the saved index falls outside the four tabs. globalSingleton
            // must already be set by Prepare.
            tabControl1.SelectTab(globalSingleton.TradeTotalSelectedTabIndex);
        }
        #region 持仓汇总

        void TradeTotalLoader_PositionLoadSucc()
        {
            // Takes the same lock as the price-notice handler, so a reload cannot swap
            // positionList in the middle of a recompute.
            lock (listLock)
            {
                InitPositionDgv(globalSingleton.TradeTotalLoader.GetAllPositions());
            }
        }

        #endregion


        #region 委托单

        void TradeTotalLoader_DeputeLoadSucc()
        {
            // The lock orders this rebuild with the position reload and the price-notice
            // recompute, even though the notice handler does not touch deputyList.
            lock (listLock)
            {
                InitDeputeDgv(globalSingleton.TradeTotalLoader.GetAllDeputes());
            }
        }
        #endregion
        #region UI事件
        /// <summary>
        /// Keeps the tab control the same size as this panel and forces a repaint.
        /// </summary>
        private void tabControl1_SizeChanged(object sender, EventArgs e)
        {
            // Setting a size equal to the current one raises no further SizeChanged, so once the
            // tab control matches this panel the handler stops repeating.
            tabControl1.Width = Width;
            tabControl1.Height = Height;
            tabControl1.Invalidate();
        }
        #endregion

        #region 初始化

        /// <summary>
        /// The grid is bound to a plain List, so it only shows new data when DataSource is set
        /// again.
        /// </summary>
        private void InitDoneTotalDgv(List<DoneTotalModel_out> list)
        {
            // The field is set before the UI call because the lambda reads doneList when it runs,
            // not the parameter.
            doneList = list;
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                // Setting DataSource generates one column per public property of the row type, so
                // the columns below can be looked up by property name straight away. Assigning
                // DisplayIndex from 0 upward fixes the visible order whatever the property order
                // is.
                dataGridView_done.DataSource = doneList;

                dataGridView_done.Columns["ProductCode"].HeaderText = GlobalSingleton.ProductTypeName + "代码";
                dataGridView_done.Columns["ProductCode"].DisplayIndex = 0;
                // Freezing a column also freezes every column to its left in display order, so
                // code and name stay visible while scrolling sideways.
                dataGridView_done.Columns["ProductCode"].Frozen = true;
                dataGridView_done.Columns["ProductCode"].Width = 80;

                dataGridView_done.Columns["ProductName"].HeaderText = GlobalSingleton.ProductTypeName + "名称";
                dataGridView_done.Columns["ProductName"].DisplayIndex = 1;
                dataGridView_done.Columns["ProductName"].Frozen = true;


                dataGridView_done.Columns["BuyCount"].HeaderText = "买入量";
                dataGridView_done.Columns["BuyCount"].DisplayIndex = 2;
                dataGridView_done.Columns["BuyCount"].Width = 75;

                dataGridView_done.Columns["BuyAvgPrice"].HeaderText = "买入均价";
                dataGridView_done.Columns["BuyAvgPrice"].DisplayIndex = 3;
                dataGridView_done.Columns["BuyAvgPrice"].Width = 80;

                dataGridView_done.Columns["SellCount"].HeaderText = "卖出量";
                dataGridView_done.Columns["SellCount"].DisplayIndex = 4;
                dataGridView_done.Columns["SellCount"].Width = 80;

                dataGridView_done.Columns["SellAvgPrice"].HeaderText = "卖出均价";
                dataGridView_done.Columns["SellAvgPrice"].DisplayIndex = 5;


                dataGridView_done.Columns["BuyCharge"].HeaderText = "买入手续费";
                dataGridView_done.Columns["BuyCharge"].DisplayIndex = 6;


                dataGridView_done.Columns["SellCharge"].HeaderText = "卖出手续费";
                dataGridView_done.Columns["SellCharge"].DisplayIndex = 7;

                dataGridView_done.Columns["TotalCount"].HeaderText = "总量";
                dataGridView_done.Columns["TotalCount"].DisplayIndex = 8;
                dataGridView_done.Columns["TotalCount"].Width = 65;

                dataGridView_done.Columns["TotalCharge"].HeaderText = "总手续费";
                // Each DisplayIndex must be lower than the number of generated columns, or the
                // assignment throws.
                dataGridView_done.Columns["TotalCharge"].DisplayIndex =9;

                dataGridView_done.Columns["CollectDate"].HeaderText = "日期";
                dataGridView_done.Columns["CollectDate"].DisplayIndex = 10;

                // Columns are looked up by property name. Renaming a property of the model breaks
                // these lookups.
                dataGridView_done.Columns["Timestamp"].Visible = false;
                // TotalCount gets its header and position set above and is then hidden. The header
                // setup still applies if the column is made visible again.
                dataGridView_done.Columns["TotalCount"].Visible = false;// 看起来无用，隐藏掉

            }));
        }

        /// <summary>
        /// Copies the rows into a new sortable list before binding. The right-click and
        /// double-click handlers index into this list.
        /// </summary>
        private void InitDeputeDgv(List<DeputyModel_out> list)
        {
            // Only the container is new. Unlike in InitPositionDgv, the rows are the loader's own
            // objects, not copies.
            deputyList = new SortableBindingList<DeputyModel_out>();
            foreach (DeputyModel_out item in list)
            {
                deputyList.Add(item);
            }

            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                // Any exception while setting up the columns is swallowed. The grid stays bound,
                // with whatever column settings were applied before the exception.
                try
                {
                    // Binding raises DataBindingComplete, whose handler colours rows from
                    // deputyList. That is why the list is filled before the UI call.
                    dataGridView_deputy.DataSource = deputyList;

                    dataGridView_deputy.Columns["Id"].HeaderText = "委托单号";
                    dataGridView_deputy.Columns["Id"].DisplayIndex = 0;
                    // With Id frozen at position 0, the first three display columns (Id, code and
                    // name) stay in view while scrolling sideways.
                    dataGridView_deputy.Columns["Id"].Frozen = true;
                    dataGridView_deputy.Columns["Id"].Width = 80;

                    dataGridView_deputy.Columns["ProductCode"].HeaderText = GlobalSingleton.ProductTypeName + "代码";
                    dataGridView_deputy.Columns["ProductCode"].DisplayIndex = 1;
                    dataGridView_deputy.Columns["ProductCode"].Frozen = true;
                    dataGridView_deputy.Columns["ProductCode"].Width = 80;

                    dataGridView_deputy.Columns["ProductName"].HeaderText = GlobalSingleton.ProductTypeName + "名称";
                    dataGridView_deputy.Columns["ProductName"].DisplayIndex = 2;
                    dataGridView_deputy.Columns["ProductName"].Frozen = true;

                    dataGridView_deputy.Columns["TradeType"].HeaderText = "买/卖";
                    dataGridView_deputy.Columns["TradeType"].DisplayIndex = 3;
                    dataGridView_deputy.Columns["TradeType"].Width = 60;

                    dataGridView_deputy.Columns["Price"].HeaderText = "委托价格";
                    dataGridView_deputy.Columns["Price"].DisplayIndex = 4;
                    dataGridView_deputy.Columns["Price"].Width = 80;

                    dataGridView_deputy.Columns["Count"].HeaderText = "数量";
                    dataGridView_deputy.Columns["Count"].DisplayIndex = 5;
                    dataGridView_deputy.Columns["Count"].Width = 55;

                    dataGridView_deputy.Columns["DeputingCount"].HeaderText = "未成交";
                    dataGridView_deputy.Columns["DeputingCount"].DisplayIndex = 6;
                    dataGridView_deputy.Columns["DeputingCount"].Width = 80;

                    dataGridView_deputy.Columns["SysCreateTime"].HeaderText = "时间";
                    dataGridView_deputy.Columns["SysCreateTime"].DisplayIndex = 7;
                    dataGridView_deputy.Columns["SysCreateTime"].Width = 150;
                    // This format only applies when SysCreateTime holds a date value, not a
                    // string.
                    dataGridView_deputy.Columns["SysCreateTime"].DefaultCellStyle.Format = "yyyy-MM-dd HH:mm:ss";


                    // Hidden columns stay bound, and the row objects still carry Timestamp and
                    // Status.
                    dataGridView_deputy.Columns["Timestamp"].Visible = false;
                    dataGridView_deputy.Columns["Status"].Visible = false;
                }
                catch
                {

                }

            }));
        }

        /// <summary>
        /// Copies every row into a new object, so the grid never shares row objects with the
        /// caller's list. A numeric ProfitRate such as "0.0523" becomes "5.23%". A value that is
        /// already text such as "2.00%" fails to parse and is kept as it is.
        /// </summary>
        private void InitPositionDgv(SortableBindingList<PositionModel_out> list)
        {
            // A new list on each call, so the grid always gets a new DataSource and the old list
            // is no longer bound.
            positionList = new SortableBindingList<PositionModel_out>();

            foreach (PositionModel_out item in list)
            {
                string newProfitRate = "";
                double profitRate = 0;
                // A raw rate such as "-0.015" parses and becomes "-1.50%", which is the form the
                // colouring handler strips and reads back.
                if (double.TryParse(item.ProfitRate, out profitRate))
                {
                    newProfitRate = profitRate.ToString("0.00%");
                }
                else
                {
                    newProfitRate = item.ProfitRate;
                }
                // Only the properties listed here are copied, so any other property of
                // PositionModel_out keeps its default in the grid's rows. ProductName is trimmed
                // so padded names show without trailing spaces.
                positionList.Add(new PositionModel_out()
                {
                    AllCount = item.AllCount,
                    AvgPrice = item.AvgPrice,
                    Count = item.Count,
                    HoldProfit = item.HoldProfit,
                    MarketValue = item.MarketValue,
                    Id = item.Id,
                    ProductCode = item.ProductCode,
                    ProductId = item.ProductId,
                    ProductName = item.ProductName.Trim(),
                    ProfitRate = newProfitRate,
                    Timestamp = item.Timestamp
                });
            }
            // The lambda reads positionList when it runs, so it binds the list built above unless
            // another call has replaced it first.
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                // Binding raises DataBindingComplete, which colours each row from positionList at
                // the same index.
                dataGridView_hold.DataSource = positionList;

                dataGridView_hold.Columns["ProductCode"].HeaderText = GlobalSingleton.ProductTypeName + "代码";
                dataGridView_hold.Columns["ProductCode"].DisplayIndex = 0;
                // Code, name and tradable count are frozen, so these three stay in view while
                // scrolling sideways.
                dataGridView_hold.Columns["ProductCode"].Frozen = true;

                dataGridView_hold.Columns["ProductName"].HeaderText = GlobalSingleton.ProductTypeName + "名称";
                dataGridView_hold.Columns["ProductName"].DisplayIndex = 1;
                dataGridView_hold.Columns["ProductName"].Frozen = true;


                dataGridView_hold.Columns["Count"].HeaderText = "可交易量";
                dataGridView_hold.Columns["Count"].DisplayIndex = 2;
                dataGridView_hold.Columns["Count"].Frozen = true;

                dataGridView_hold.Columns["AllCount"].HeaderText = "总持有量";
                dataGridView_hold.Columns["AllCount"].DisplayIndex = 3;

                dataGridView_hold.Columns["AvgPrice"].HeaderText = "持有均价";
                dataGridView_hold.Columns["AvgPrice"].DisplayIndex = 4;

                dataGridView_hold.Columns["HoldProfit"].HeaderText = "浮动盈亏";
                dataGridView_hold.Columns["HoldProfit"].DisplayIndex = 5;



                dataGridView_hold.Columns["ProfitRate"].HeaderText = "盈亏比例";
                dataGridView_hold.Columns["ProfitRate"].DisplayIndex = 6;
                // This format only affects numeric cell values. By this point ProfitRate is
                // already text that carries its own percent sign.
                dataGridView_hold.Columns["ProfitRate"].DefaultCellStyle.Format = "0.00%";

                dataGridView_hold.Columns["MarketValue"].HeaderText = "市值";
                dataGridView_hold.Columns["MarketValue"].DisplayIndex = 7;


                dataGridView_hold.Columns["Timestamp"].Visible = false;
                dataGridView_hold.Columns["Id"].Visible = false;// 看起来无用，隐藏掉
                // The column is hidden, but the double-click and menu handlers still read
                // ProductId from positionList.
                dataGridView_hold.Columns["ProductId"].Visible = false;// 看起来无用，隐藏掉

            }));
        }

        /// <summary>
        /// positionList is replaced before the other overload runs. That overload replaces it
        /// again, but it still reads from the list passed in here.
        /// </summary>
        private void InitPositionDgv(List<PositionModel_out> list)
        {
            // The rows are added by reference into a SortableBindingList, which is then handed to
            // the copying overload.
            positionList = new SortableBindingList<PositionModel_out>();
            foreach (PositionModel_out item in list)
            {
                positionList.Add(item);
            }

            // positionList has the SortableBindingList type, so this call resolves to the other
            // overload, which copies every row into new objects.
            InitPositionDgv(positionList);
        }



        private void SetDataStyle()
        {

        }
        
        #endregion

        #region 撤单操作
        /// <summary>
        /// Checks connection state and the loader's cached orders before asking the server. A
        /// confirmed request cancels all orders with type -1.
        /// </summary>
        private void button_cancelAll_Click(object sender, EventArgs e)
        {

            // The online check comes first, so nothing is sent while disconnected. The count check
            // reads the loader's cached orders, not the server.
            if (!globalSingleton.IsOnLine)
            {
                MessageBox.Show(@"您的系统已经断开连接，请等待自动连接或者退出重新登录!", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (globalSingleton.TradeTotalLoader.GetAllDeputes().Count <= 0)
            {
                MessageBox.Show("暂无挂单");
                return;
            }
            // Any answer other than OK, including closing the dialog, leaves the orders untouched.
            DialogResult result = MessageBox.Show("您确认要全部撤单吗？", "提示", MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
            {
                CancelAll(-1);
            }
        }

        /// <summary>
        /// The type is -1 for all orders, 0 for buy orders and 1 for sell orders, going by the
        /// three callers. Errors reported through errDict are shown straight away. The server's
        /// answer arrives later through the two handlers.
        /// </summary>
        private void CancelAll(int type)
        {
            // A new FuncCall is made each time, so the result and error handlers of one request
            // never stack on those of another.
            FuncCall<ModelInBase, ResultModel_out> func = new FuncCall<ModelInBase, ResultModel_out>();
            func.FuncError += new FuncErrorHandler(cancelAllDeputeFunc_FuncError);
            func.FuncResult += new FuncResultHandler<ResultModel_out>(cancelAllDeputeFunc_FuncResult);
            Dictionary<string, string> errDict = new Dictionary<string, string>();
            CancelAllDeputeModel_in inModel = new CancelAllDeputeModel_in()
            {
                Type=type
            };
            // Call sends the request under the function name given as the first argument, and the
            // two subscribed handlers receive the answer.
            func.Call("CancelAllDepute", inModel, out errDict);
            UIHelper.AlertFuncFail(this, errDict, inModel);
        }

        void cancelAllDeputeFunc_FuncResult(ResultModel_out result)
        {
            // Reloads the pending orders, so the orders grid is rebuilt through DeputeLoadSucc
            // after the cancel.
            globalSingleton.TradeTotalLoader.LoadDepute("");
            UIHelper.AlertFuncResult(this, result, false);
        }

        /// <summary>
        /// On error no reload is requested, so the orders grid keeps showing the orders as they
        /// were.
        /// </summary>
        void cancelAllDeputeFunc_FuncError(ErrorModel_out error)
        {
            UIHelper.AlertFuncErr(this, error);
        }

        /// <summary>
        /// Same flow as cancel-all, but the checks use the loader's buy orders and the request
        /// sends type 0.
        /// </summary>
        private void button_cancelBuy_Click(object sender, EventArgs e)
        {
            if (!globalSingleton.IsOnLine)
            {
                MessageBox.Show(@"您的系统已经断开连接，请等待自动连接或者退出重新登录!", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (globalSingleton.TradeTotalLoader.GetAllBuyDeputes().Count <= 0)
            {
                MessageBox.Show("暂无买单");
                return;
            }
            DialogResult result = MessageBox.Show("您确认要撤销全部买单吗？", "提示", MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
            {
                // Checks again after the dialog closes, because the order list can reload while
                // the dialog is open.
                if (globalSingleton.TradeTotalLoader.GetAllBuyDeputes().Count <= 0)
                {
                    MessageBox.Show("暂无买单");
                    return;
                }
                CancelAll(0);
            }
        }

        /// <summary>
        /// Mirror of the buy button. It checks the loader's sell orders twice and sends type 1.
        /// </summary>
        private void button_cancelSell_Click(object sender, EventArgs e)
        {
            if (!globalSingleton.IsOnLine)
            {
                MessageBox.Show(@"您的系统已经断开连接，请等待自动连接或者退出重新登录!", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (globalSingleton.TradeTotalLoader.GetAllSellDeputes().Count <= 0)
            {
                MessageBox.Show("暂无卖单");
                return;
            }
            DialogResult result = MessageBox.Show("您确认要撤销全部卖单吗？", "提示", MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
            {
                if (globalSingleton.TradeTotalLoader.GetAllSellDeputes().Count <= 0)
                {
                    MessageBox.Show("暂无卖单");
                    return;
                }
                CancelAll(1);
            }
        }

        /// <summary>
        /// Unlike the other cancel buttons, this one does not go through CancelAll. It builds its
        /// own request with its own pair of handlers.
        /// </summary>
        private void button_cancelLast_Click(object sender, EventArgs e)
        {
            if (!globalSingleton.IsOnLine)
            {
                MessageBox.Show(@"您的系统已经断开连接，请等待自动连接或者退出重新登录!", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (globalSingleton.TradeTotalLoader.GetAllDeputes().Count <= 0)
            {
                MessageBox.Show("暂无挂单");
                return;
            }
            DialogResult result = MessageBox.Show("您确认要撤销最后一笔挂单吗？", "提示", MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
            {
                if (globalSingleton.TradeTotalLoader.GetAllDeputes().Count <= 0)
                {
                    MessageBox.Show("暂无挂单");
                    return;
                }
                // Sends no order id, so the server decides which order counts as the last one.
                FuncCall<ModelInBase, ResultModel_out> func = new FuncCall<ModelInBase, ResultModel_out>();
                func.FuncResult += new FuncResultHandler<ResultModel_out>(cancelLastDeputeFunc_FuncResult);
                func.FuncError += new FuncErrorHandler(cancelLastDeputeFunc_FuncError);
                Dictionary<string, string> errDict = new Dictionary<string, string>();
                // A bare ModelInBase, so the request carries no fields of its own.
                ModelInBase inModel = new ModelInBase();
                func.Call("CancelLastDepute", inModel, out errDict);
                UIHelper.AlertFuncFail(this, errDict, inModel);
            }
        }

        /// <summary>
        /// Same as the other error handlers: the message is shown and no reload follows.
        /// </summary>
        void cancelLastDeputeFunc_FuncError(ErrorModel_out error)
        {
            UIHelper.AlertFuncErr(this, error);
        }

        /// <summary>
        /// Same reload-then-alert order as the other cancel results.
        /// </summary>
        void cancelLastDeputeFunc_FuncResult(ResultModel_out result)
        {
            globalSingleton.TradeTotalLoader.LoadDepute("");
            UIHelper.AlertFuncResult(this, result, false);
        }
        #endregion

        private void button_refresh_Click(object sender, EventArgs e)
        {
            // Same offline check as the cancel buttons, so no load starts while disconnected.
            if (!globalSingleton.IsOnLine)
            {
                MessageBox.Show(@"您的系统已经断开连接，请等待自动连接或者退出重新登录!", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The results come back through the four LoadSucc events subscribed in Prepare.
            globalSingleton.TradeTotalLoader.LoadAll();
        }

        /// <summary>
        /// Fires on each tab change, so the saved index follows the user's latest choice.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            // Saved in the global singleton so that ReSelectTab can bring the same tab back.
            globalSingleton.TradeTotalSelectedTabIndex = tabControl1.SelectedIndex;
        }

        /// <summary>
        /// Double-clicking a holding makes it the current product, sends a flash-sell broadcast and
        /// switches the product form to PriceControl. Header rows (index -1) are ignored.
        /// </summary>
        private void dataGridView_hold_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0)
            {//双击
                int productId = 0;
                try
                {
                    // The row index is used directly as an index into positionList, the grid's
                    // DataSource. Any exception here, including an index out of range, ends the
                    // handler silently.
                    productId = positionList[e.RowIndex].ProductId;
                    // CurrentProductId is set before the broadcasts, so listeners that react to
                    // them can read the new product.
                    globalSingleton.CurrentProductId = productId;
                    // The flash-sell broadcast goes out before the switch to PriceControl.
                    gEventSingleton.BroadCast_FlashSell();
                    gEventSingleton.BroadCast_ProductFormChange(ProductFormType.PriceControl);
                }
                catch
                {
                    return;
                }
            }
        }

        #region 右键菜单选项
        /// <summary>
        /// Same as a double-click on a holding, except that it sends a flash-buy broadcast.
        /// </summary>
        private void 加仓ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same guard as a double-click, but using positionRowIndex, which stays -1 until
            // something sets it.
            if (positionRowIndex >= 0)
            {
                int productId = 0;
                try
                {
                    // An index past the end of positionList throws and is caught, so the handler
                    // ends without broadcasting.
                    productId = positionList[positionRowIndex].ProductId;
                    globalSingleton.CurrentProductId = productId;
                    gEventSingleton.BroadCast_FlashBuy();
                    gEventSingleton.BroadCast_ProductFormChange(ProductFormType.PriceControl);
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Does what a holdings double-click does, for the row in positionRowIndex.
        /// </summary>
        private void 减仓ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (positionRowIndex >= 0)
            {
                int productId = 0;
                try
                {
                    productId = positionList[positionRowIndex].ProductId;
                    globalSingleton.CurrentProductId = productId;
                    gEventSingleton.BroadCast_FlashSell();
                    gEventSingleton.BroadCast_ProductFormChange(ProductFormType.PriceControl);
                }
                catch
                {
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Cancels the order in the double-clicked row after the user confirms. The order is the
        /// one the row shows when it is clicked, even if a reload replaces deputyList meanwhile.
        /// </summary>
        private void dataGridView_deputy_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0)
            {//双击
                // DataBoundItem gives the object bound to that grid row, so the right order is
                // found even after the user sorts the grid.
                DeputyModel_out item = dataGridView_deputy.Rows[e.RowIndex].DataBoundItem as DeputyModel_out;
                DialogResult result = MessageBox.Show("确认要撤单吗?", "提示",
                    MessageBoxButtons.OKCancel
                    );
                if (result == DialogResult.OK)
                {
                    int deputeId = 0;
                    try
                    {
                        // If the row is not bound to a DeputyModel_out, item is null and reading
                        // Id throws. The catch then ends the handler with nothing sent.
                        deputeId = item.Id;
                        CancelById(deputeId);
                    }
                    catch
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sends a cancel for one order id, using the same handler and error pattern as CancelAll.
        /// </summary>
        private void CancelById(int deputeId)
        {
            FuncCall<CancelDeputeModel_in, ResultModel_out> func = new FuncCall<CancelDeputeModel_in, ResultModel_out>();
            func.FuncError += new FuncErrorHandler(cancelDeputeFunc_FuncError);
            func.FuncResult += new FuncResultHandler<ResultModel_out>(cancelDeputeFunc_FuncResult);
            Dictionary<string, string> errDict = new Dictionary<string, string>();
            CancelDeputeModel_in inModel = new CancelDeputeModel_in()
            {
                DeputeId = deputeId
            };
            func.Call("CancelDepute", inModel, out errDict);
            UIHelper.AlertFuncFail(this, errDict, inModel);
        }

        /// <summary>
        /// Reloads the orders the same way as the other cancel results, then shows the answer.
        /// </summary>
        void cancelDeputeFunc_FuncResult(ResultModel_out result)
        {
            globalSingleton.TradeTotalLoader.LoadDepute("");
            UIHelper.AlertFuncResult(this, result, false);
        }

        void cancelDeputeFunc_FuncError(ErrorModel_out error)
        {
            UIHelper.AlertFuncErr(this, error);
        }



        /// <summary>
        /// Cancels the order in the row that was last right-clicked. Nothing happens for -1.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (deputeRowIndex >= 0)
            {
                int deputeId = 0;
                try
                {
                    // The direct cast throws if the row holds another type, and an index past the
                    // last row after a reload also throws. Both are caught, and nothing is sent.
                    deputeId = ((DeputyModel_out)dataGridView_deputy.Rows[deputeRowIndex].DataBoundItem).Id;
                    CancelById(deputeId);
                }
                catch
                {
                    return;
                }
            }
        }

        private void dataGridView_deputy_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only the right button opens the menu. Left clicks go on to normal selection.
            if (e.Button == MouseButtons.Right)
            {
                // Show returns at once, so the row index below is stored before the user can pick
                // the menu item.
                contextMenuStrip2.Show(Control.MousePosition.X, Control.MousePosition.Y);
                // A right-click on a header gives row -1. The menu still opens, but its item then
                // does nothing.
                deputeRowIndex = e.RowIndex;

            }
        }

        /// <summary>
        /// Buy orders ("买") are drawn in red and all other orders in blue. This assumes grid row i
        /// shows deputyList[i].
        /// </summary>
        private void dataGridView_deputy_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Runs after every rebind, because newly bound rows start with the grid's default
            // colour.
            for (int i = 0; i < deputyList.Count; i++)
            {
                DeputyModel_out item = deputyList[i];
                Color c = Color.Blue;
                if (item.TradeType == "买")
                {
                    c = Color.Red;
                }
                dataGridView_deputy.Rows[i].DefaultCellStyle.ForeColor = c;


            }
            // Forces a repaint so the new colours show at once.
            dataGridView_deputy.Invalidate();
        }

        /// <summary>
        /// A profit rate of 0 or more is red. Negative or unparsable rates stay blue. For example,
        /// "-1.50%" has its "%" removed, parses to -1.50 and stays blue.
        /// </summary>
        private void dataGridView_hold_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Every rate that reaches here has come through InitPositionDgv, so it is either
            // percent text such as "5.23%" or text kept as it was.
            for (int i = 0; i < positionList.Count; i++)
            {
                Color c = Color.Blue;

                PositionModel_out item = positionList[i];
                decimal profit = 0;
                string rate = item.ProfitRate;
                if (rate.Contains("%"))
                {
                    // Removes the last character when the text contains a percent sign. "5.23%"
                    // becomes "5.23", which parses to 5.23 and turns the row red.
                    rate = rate.Remove(rate.Length - 1);
                }
                if (decimal.TryParse(rate, out profit))
                {
                    if (profit >= 0)
                    {
                        c = Color.Red;
                    }
                }

                // Row i is coloured from positionList[i], the same index rule the double-click
                // handler uses.
                dataGridView_hold.Rows[i].DefaultCellStyle.ForeColor = c;
            }
            dataGridView_deputy.Invalidate();
        }

        /// <summary>
        /// Disposes the container that holds contextMenuStrip2, then the base call disposes the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Lays out the panel. The tab control fills it, and the five buttons sit at the top, each
        /// 73 pixels wide and 76 pixels apart, from x 219 to 523. The buttons are added to Controls
        /// before tabControl1, so they sit in front of it, over the tab strip.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage_holdTotal = new System.Windows.Forms.TabPage();
            this.dataGridView_hold = new System.Windows.Forms.DataGridView();
            this.tabPage_doneTotal = new System.Windows.Forms.TabPage();
            this.dataGridView_done = new System.Windows.Forms.DataGridView();
            this.tabPage_deputy = new System.Windows.Forms.TabPage();
            this.dataGridView_deputy = new System.Windows.Forms.DataGridView();
            this.tabPage_money = new System.Windows.Forms.TabPage();
            this.listView1 = new System.Windows.Forms.ListView();
            this.button_refresh = new System.Windows.Forms.Button();
            this.button_cancelAll = new System.Windows.Forms.Button();
            this.button_cancelBuy = new System.Windows.Forms.Button();
            this.button_cancelSell = new System.Windows.Forms.Button();
            this.button_cancelLast = new System.Windows.Forms.Button();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1.SuspendLayout();
            this.tabPage_holdTotal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_hold)).BeginInit();
            this.tabPage_doneTotal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_done)).BeginInit();
            this.tabPage_deputy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_deputy)).BeginInit();
            this.tabPage_money.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage_holdTotal);
            this.tabControl1.Controls.Add(this.tabPage_doneTotal);
            this.tabControl1.Controls.Add(this.tabPage_deputy);
            this.tabControl1.Controls.Add(this.tabPage_money);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Padding = new System.Drawing.Point(6, 5);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(636, 209);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            this.tabControl1.SizeChanged += new System.EventHandler(this.tabControl1_SizeChanged);
            // 
            // tabPage_holdTotal
            // 
            this.tabPage_holdTotal.Controls.Add(this.dataGridView_hold);
            this.tabPage_holdTotal.Location = new System.Drawing.Point(4, 26);
            this.tabPage_holdTotal.Name = "tabPage_holdTotal";
            this.tabPage_holdTotal.Size = new System.Drawing.Size(628, 179);
            this.tabPage_holdTotal.TabIndex = 0;
            this.tabPage_holdTotal.Text = "持仓汇总";
            this.tabPage_holdTotal.UseVisualStyleBackColor = true;
            // 
            // dataGridView_hold
            // 
            this.dataGridView_hold.AllowUserToAddRows = false;
            this.dataGridView_hold.AllowUserToDeleteRows = false;
            this.dataGridView_hold.AllowUserToOrderColumns = true;
            this.dataGridView_hold.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView_hold.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            dataGridViewCellStyle5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_hold.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridView_hold.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_hold.DefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridView_hold.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_hold.Location = new System.Drawing.Point(0, 0);
            this.dataGridView_hold.Name = "dataGridView_hold";
            this.dataGridView_hold.ReadOnly = true;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            dataGridViewCellStyle7.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_hold.RowHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dataGridView_hold.RowTemplate.Height = 23;
            this.dataGridView_hold.Size = new System.Drawing.Size(628, 179);
            this.dataGridView_hold.TabIndex = 0;
            this.dataGridView_hold.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_hold_CellMouseDoubleClick);
            this.dataGridView_hold.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGridView_hold_DataBindingComplete);
            // 
            // tabPage_doneTotal
            // 
            this.tabPage_doneTotal.Controls.Add(this.dataGridView_done);
            this.tabPage_doneTotal.Location = new System.Drawing.Point(4, 26);
            this.tabPage_doneTotal.Name = "tabPage_doneTotal";
            this.tabPage_doneTotal.Size = new System.Drawing.Size(628, 179);
            this.tabPage_doneTotal.TabIndex = 1;
            this.tabPage_doneTotal.Text = "成交汇总";
            this.tabPage_doneTotal.UseVisualStyleBackColor = true;
            // 
            // dataGridView_done
            // 
            this.dataGridView_done.AllowUserToAddRows = false;
            this.dataGridView_done.AllowUserToDeleteRows = false;
            this.dataGridView_done.AllowUserToOrderColumns = true;
            this.dataGridView_done.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView_done.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            dataGridViewCellStyle8.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_done.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle8;
            this.dataGridView_done.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_done.DefaultCellStyle = dataGridViewCellStyle9;
            this.dataGridView_done.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_done.Location = new System.Drawing.Point(0, 0);
            this.dataGridView_done.Name = "dataGridView_done";
            this.dataGridView_done.ReadOnly = true;
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            dataGridViewCellStyle10.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle10.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_done.RowHeadersDefaultCellStyle = dataGridViewCellStyle10;
            this.dataGridView_done.RowTemplate.Height = 23;
            this.dataGridView_done.Size = new System.Drawing.Size(628, 179);
            this.dataGridView_done.TabIndex = 0;
            // 
            // tabPage_deputy
            // 
            this.tabPage_deputy.Controls.Add(this.dataGridView_deputy);
            this.tabPage_deputy.Location = new System.Drawing.Point(4, 26);
            this.tabPage_deputy.Name = "tabPage_deputy";
            this.tabPage_deputy.Size = new System.Drawing.Size(628, 179);
            this.tabPage_deputy.TabIndex = 2;
            this.tabPage_deputy.Text = "委托";
            this.tabPage_deputy.UseVisualStyleBackColor = true;
            // 
            // dataGridView_deputy
            // 
            this.dataGridView_deputy.AllowUserToAddRows = false;
            this.dataGridView_deputy.AllowUserToDeleteRows = false;
            this.dataGridView_deputy.AllowUserToOrderColumns = true;
            this.dataGridView_deputy.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView_deputy.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            dataGridViewCellStyle11.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle11.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle11.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_deputy.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle11;
            this.dataGridView_deputy.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle12.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle12.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle12.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle12.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle12.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle12.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_deputy.DefaultCellStyle = dataGridViewCellStyle12;
            this.dataGridView_deputy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_deputy.Location = new System.Drawing.Point(0, 0);
            this.dataGridView_deputy.Name = "dataGridView_deputy";
            this.dataGridView_deputy.ReadOnly = true;
            this.dataGridView_deputy.RowTemplate.Height = 23;
            this.dataGridView_deputy.Size = new System.Drawing.Size(628, 179);
            this.dataGridView_deputy.TabIndex = 0;
            this.dataGridView_deputy.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_deputy_CellMouseDoubleClick);
            this.dataGridView_deputy.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_deputy_CellMouseDown);
            this.dataGridView_deputy.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGridView_deputy_DataBindingComplete);
            // 
            // tabPage_money
            // 
            this.tabPage_money.Controls.Add(this.listView1);
            this.tabPage_money.Location = new System.Drawing.Point(4, 26);
            this.tabPage_money.Name = "tabPage_money";
            this.tabPage_money.Size = new System.Drawing.Size(628, 179);
            this.tabPage_money.TabIndex = 3;
            this.tabPage_money.Text = "资金";
            this.tabPage_money.UseVisualStyleBackColor = true;
            // 
            // listView1
            // 
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(628, 179);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // button_refresh
            // 
            this.button_refresh.ForeColor = System.Drawing.Color.Black;
            this.button_refresh.Location = new System.Drawing.Point(219, 1);
            this.button_refresh.Name = "button_refresh";
            this.button_refresh.Size = new System.Drawing.Size(73, 23);
            this.button_refresh.TabIndex = 1;
            this.button_refresh.Text = "刷新";
            this.button_refresh.UseVisualStyleBackColor = true;
            this.button_refresh.Click += new System.EventHandler(this.button_refresh_Click);
            // 
            // button_cancelAll
            // 
            this.button_cancelAll.ForeColor = System.Drawing.Color.Black;
            this.button_cancelAll.Location = new System.Drawing.Point(295, 1);
            this.button_cancelAll.Name = "button_cancelAll";
            this.button_cancelAll.Size = new System.Drawing.Size(73, 23);
            this.button_cancelAll.TabIndex = 2;
            this.button_cancelAll.Text = "全撤";
            this.button_cancelAll.UseVisualStyleBackColor = true;
            this.button_cancelAll.Click += new System.EventHandler(this.button_cancelAll_Click);
            // 
            // button_cancelBuy
            // 
            this.button_cancelBuy.ForeColor = System.Drawing.Color.Black;
            this.button_cancelBuy.Location = new System.Drawing.Point(371, 1);
            this.button_cancelBuy.Name = "button_cancelBuy";
            this.button_cancelBuy.Size = new System.Drawing.Size(73, 23);
            this.button_cancelBuy.TabIndex = 3;
            this.button_cancelBuy.Text = "撤买";
            this.button_cancelBuy.UseVisualStyleBackColor = true;
            this.button_cancelBuy.Click += new System.EventHandler(this.button_cancelBuy_Click);
            // 
            // button_cancelSell
            // 
            this.button_cancelSell.ForeColor = System.Drawing.Color.Black;
            this.button_cancelSell.Location = new System.Drawing.Point(447, 1);
            this.button_cancelSell.Name = "button_cancelSell";
            this.button_cancelSell.Size = new System.Drawing.Size(73, 23);
            this.button_cancelSell.TabIndex = 4;
            this.button_cancelSell.Text = "撤卖";
            this.button_cancelSell.UseVisualStyleBackColor = true;
            this.button_cancelSell.Click += new System.EventHandler(this.button_cancelSell_Click);
            // 
            // button_cancelLast
            // 
            this.button_cancelLast.ForeColor = System.Drawing.Color.Black;
            this.button_cancelLast.Location = new System.Drawing.Point(523, 1);
            this.button_cancelLast.Name = "button_cancelLast";
            this.button_cancelLast.Size = new System.Drawing.Size(73, 23);
            this.button_cancelLast.TabIndex = 5;
            this.button_cancelLast.Text = "撤最后一笔";
            this.button_cancelLast.UseVisualStyleBackColor = true;
            this.button_cancelLast.Click += new System.EventHandler(this.button_cancelLast_Click);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.contextMenuStrip2.Name = "contextMenuStrip1";
            this.contextMenuStrip2.Size = new System.Drawing.Size(153, 48);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.toolStripMenuItem1.Text = "撤单";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // BottomTradeTotalControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button_cancelLast);
            this.Controls.Add(this.button_cancelSell);
            this.Controls.Add(this.button_cancelBuy);
            this.Controls.Add(this.button_cancelAll);
            this.Controls.Add(this.button_refresh);
            this.Controls.Add(this.tabControl1);
            this.Name = "BottomTradeTotalControl";
            this.Size = new System.Drawing.Size(636, 209);
            this.tabControl1.ResumeLayout(false);
            this.tabPage_holdTotal.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_hold)).EndInit();
            this.tabPage_doneTotal.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_done)).EndInit();
            this.tabPage_deputy.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_deputy)).EndInit();
            this.tabPage_money.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.ResumeLayout(false);

        }



    }
}
