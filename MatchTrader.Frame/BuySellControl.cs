/*
 * A WinForms control for entering one buy or sell order, where TradeType picks the mode (0 buys,
 * anything else sells). TradeType must be set before SetUI, which fills the paired code and name
 * combo boxes from the product pool, relabels and recolors the form for the mode, and registers
 * for detail pushes on the selected product. Load subscribes to global product, depute, detail and
 * form-change notices and to the trade loader's customer-info and position events. Those handlers
 * update labels and the side price panel through UIHelper.UIMethod. The trade button validates the
 * input, asks for confirmation and sends a "Depute" call whose result arrives through callbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MatchTrader.Frame.Core;
using MatchServer.Model;
using Galnelix.Framework.WinFormMVC;

namespace MatchTrader.Frame
{
    using MatchServer.Model.Notices;

    public partial class BuySellControl : UserControl
    {
        /// <summary>
        /// 交易类型
        /// 0 - 买入
        /// 1 - 卖出
        /// </summary>
        private int tradeType = 0;

        /// <summary>
        /// 当前选中的产品
        /// </summary>
        private ProductModel_out product = null;

        /// <summary>
        /// Read by SetUI, InitProductCombo, InitLockMenu and the trade call, while GetPriceValue
        /// and GetCanCount read the field directly. Changing it only relabels the form once SetUI
        /// runs again.
        /// </summary>
        public int TradeType
        {
            get { return tradeType; }
            set { tradeType = value; }
        }


        /// <summary>
        /// Other members call GlobalSingleton.CreateInstance() again for CurrentProductId and the
        /// product pool instead of going through this field.
        /// </summary>
        private GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();

        public BuySellControl()
        {
            InitializeComponent();

            // Clicking a price in the side panel copies it into the price box through
            // threePriceControl1_PriceLabelClcik.
            this.threePriceControl1.PriceLabelClcik += new PriceLabelClickHandler(threePriceControl1_PriceLabelClcik);
            // The product type name is added once here. InitBuyUI and InitSellUI later replace
            // label_title outright, but label_name, label_code and label3 keep this prefix.
            this.label_title.Text += GlobalSingleton.ProductTypeName;
            this.label_name.Text = GlobalSingleton.ProductTypeName + this.label_name.Text;
            this.label_code.Text = GlobalSingleton.ProductTypeName + this.label_code.Text;
            this.label3.Text = GlobalSingleton.ProductTypeName + this.label3.Text;
        }

        /// <summary>
        /// 备用金改变事件
        /// </summary>
        void TradeTotalLoader_CustomerInfoLoadSucc()
        {
            // The money label update is posted to the control's UI thread, because the loader
            // event may be raised from elsewhere.
            CustomerInfoModel_out info = globalSingleton.TradeTotalLoader.GetCustomerInfo();
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                this.label_canUseMoney.Text = info.Money; 
            }
            ));
        }

        private void threePriceControl1_PriceLabelClcik(decimal price)
        {
            // A price of 0 or less from the panel is ignored, so the price box keeps its value.
            // Setting Value raises ValueChanged, which refreshes the can-buy count in buy mode.
            if (price > 0)
            {
                this.numericUpDown_price.Value = price;
            }
        }


        /// <summary>
        /// Taken by TradeTotalLoader_PositionLoadSucc and OnProductChange so that their posts to
        /// UIHelper.UIMethod from different callers do not interleave.
        /// </summary>
        object noticeLock = new object();

        /// <summary>
        /// 持仓改变事件
        /// </summary>
        void TradeTotalLoader_PositionLoadSucc()
        {
            lock (noticeLock)
            {
                UIHelper.UIMethod(this, new MethodInvoker(() =>
                {

                    int selectedIndex = this.comboBox_code.SelectedIndex;
                    ProductModel_out product;
                    if (selectedIndex >= 0)
                    {
                        product = globalSingleton.ProductPoolCache.GetProduct(comboBox_code.Items[selectedIndex].ToString());
                        PositionModel_out position = globalSingleton.TradeTotalLoader.GetPosition(product.Code);
                    }

                    // Total market value is the sum over every position. A MarketValue that
                    // decimal.Parse rejects adds nothing because of the empty catch, so "12.50",
                    // "abc", "7.5" gives 20.00.
                    decimal marketValue = 0;

                    List<PositionModel_out> positions = globalSingleton.TradeTotalLoader.GetAllPositions();
                    foreach (PositionModel_out item in positions)
                    {
                        try
                        {
                            marketValue += decimal.Parse(item.MarketValue);
                        }
                        catch { }
                    }
                    // Written as two decimals whether or not any position parsed, so with no
                    // positions the label reads 0.00.
                    this.label_marketValue.Text = marketValue.ToString("0.00");
                }));
            }
        }

        /// <summary>
        /// 产品详细通知事件
        /// </summary>
        /// <param name="model">以变动的产品id列表</param>
        void BuySellControl_ProductDetailNoticeEvent(List<int> model)
        {
            // Detail notices already carry the changed product ids and go straight to the shared
            // refresh.
            OnProductChange(model);
        }

        /// <summary>
        /// 产品通知事件
        /// </summary>
        /// <param name="model"></param>
        void BuySellControl_ProductNoticeEvent(Dictionary<int, ProductNotice> model)
        {
            // Only the keys, which are product ids, are used; the ProductNotice values are
            // ignored.
            List<int> idList = new List<int>();
            foreach (int key in model.Keys)
            {
                idList.Add(key);
            }
            OnProductChange(idList);
        }

        /// <summary>
        /// Reloads this.product from the cache on every notice, so later GetPriceValue calls see
        /// fresh quotes. The side panel is rebuilt only when the selected product's id is in
        /// idList.
        /// </summary>
        void OnProductChange(List<int> idList)
        {
            lock (noticeLock)
            {
                UIHelper.UIMethod(this, new MethodInvoker(() =>
                    {
                        // With nothing selected the panel is left alone and the can-count label is
                        // not refreshed either.
                        if (this.comboBox_code.SelectedIndex < 0)
                        {
                            return;
                        }
                        string code = this.comboBox_code.Items[this.comboBox_code.SelectedIndex].ToString();
                        this.product = GlobalSingleton.CreateInstance().ProductPoolCache.GetProduct(code);

                        if (idList.Contains(this.product.Id))
                        {
                            decimal tw_close = this.product.TW_Close;
                            decimal topRate = this.product.TopRate, btmRate = this.product.BottomRate;

                            // When TW_Close is 0, IPOPrice and the IPO rates become the base. With
                            // TW_Close 10.00 and both rates 0.10, TopPrice is 11.00 and BtmPrice
                            // 9.00. With TW_Close 0, IPOPrice 8.00 and IPOTopRate 0.44, TopPrice
                            // is 11.52. Rounding is away from zero, so 11.055 becomes 11.06.
                            if (this.product.TW_Close == 0)
                            {
                                tw_close = this.product.IPOPrice;
                                topRate = this.product.IPOTopRate;
                                btmRate = this.product.IPOBottomRate;
                            }

                            // 构建产品详细数据
                            BtmProductDetailModel_out result = new BtmProductDetailModel_out()
                            {
                                UpDown = this.product.Price - tw_close,
                                TW_Close = this.product.TW_Close,
                                BuyDeputeList = this.product.GetBuyList(),
                                SellDeputeList = this.product.GetSellList(),
                                TopPrice = Math.Round((1 + topRate) * (this.product.TW_Close <= 0 ? this.product.IPOPrice : this.product.TW_Close), 2, MidpointRounding.AwayFromZero),
                                Price = this.product.Price,
                                BtmPrice = Math.Round((1 - btmRate) * (this.product.TW_Close <= 0 ? this.product.IPOPrice : this.product.TW_Close), 2, MidpointRounding.AwayFromZero),
                                IPOPrice = this.product.IPOPrice
                            };

                            //  更新下注面板
                            this.threePriceControl1.OnProductDetailChange(result);
                        }
                        // Refreshed on every notice once a product is selected, even when the id
                        // did not match, because positions and money may have moved.
                        this.label_canCount.Text = GetCanCount();

                    }));
            }
        }
        /// <summary>
        /// 委托改变事件
        /// </summary>
        void BuySellControl_ProductDeputeNoticeEvent(List<int> model)
        {
            // Depute notices take the same refresh path as product notices.
            OnProductChange(model);
        }

        /// <summary>
        /// 初始化产品下拉框
        /// </summary>
        private void InitProductCombo()
        {
            // Both boxes are filled in the same order, so index i in one matches index i in the
            // other. The SelectedIndexChanged handlers rely on that when they copy indexes between
            // the boxes.
            List<ProductModel_out> products = globalSingleton.ProductPoolCache.GetAllProduct();

            Dictionary<string, string> nameDic = new Dictionary<string, string>();
            Dictionary<string, string> codeDic = new Dictionary<string, string>();

            comboBox_code.Items.Clear();
            comboBox_name.Items.Clear();

            foreach (ProductModel_out product in products)
            {
                // Sell mode lists only products for which GetPosition returns a position; buy mode
                // lists every pooled product.
                if (this.TradeType == 1)
                {//卖出窗口
                    PositionModel_out pos = globalSingleton.TradeTotalLoader.GetPosition(product.Code);

                    //有持仓要求
                    if (pos != null)
                    {
                        comboBox_code.Items.Add(product.Code);
                        comboBox_name.Items.Add(product.Name);
                    }
                }
                else
                {
                    comboBox_code.Items.Add(product.Code);
                    comboBox_name.Items.Add(product.Name);
                }
            }

            // After Clear, SelectedIndex is -1. It stays -1 when the list is empty, or when
            // CurrentProductId is not found in the pool or its code is not listed, for example a
            // sell window with no position in it.
            if (comboBox_code.Items.Count > 0)
            {
                if (GlobalSingleton.CreateInstance().CurrentProductId <= 0)
                {
                    // Setting the index fires comboBox_code_SelectedIndexChanged, which syncs the
                    // name box. The name handler in turn registers detail push and broadcasts the
                    // product change.
                    comboBox_code.SelectedIndex = 0;
                    return;
                }

                // 定位当前产品id
                bool found = false;
                ProductModel_out p = globalSingleton.ProductPoolCache.GetProduct
                    (globalSingleton.CurrentProductId, out found);
                if (found == false)
                {
                    return;
                }
                int currentIndex = 0;
                // Every item is checked, so with duplicate codes the last match wins.
                foreach (Object o in this.comboBox_code.Items)
                {
                    if (o.ToString() == p.Code)
                    {
                        this.comboBox_code.SelectedIndex = currentIndex;
                    }
                    currentIndex++;
                }
            }
        }

        /// <summary>
        /// 计算可下单数量
        /// </summary>
        /// <param name="remain"></param>
        /// <param name="firstPrice"></param>
        /// <returns></returns>
        private int CalcCanDoCount(decimal remain, decimal firstPrice)
        {
            // The cast truncates toward zero: remain 1000 at price 3 gives 333. A firstPrice of 0
            // makes the decimal division throw DivideByZeroException.
            return (int)(remain / firstPrice);
        }

        /// <summary>
        /// 初始化买入锁定
        /// </summary>
        private void InitBuyUI()
        {
            // The combo box is filled first. Its selection events run the registration and count
            // code with the current tradeType.
            InitProductCombo();

            this.label_title.ForeColor = Color.Red;
            // Replaces the title built in the constructor, so the type name is not doubled.
            this.label_title.Text = "买入" + GlobalSingleton.ProductTypeName;

            this.label_tradeCount.ForeColor = Color.Red;
            this.label_code.ForeColor = Color.Red;
            this.label_name.ForeColor = Color.Red;
            this.label1.ForeColor = Color.Red;
            this.label_tradeCount.Text = "买入数量";

            this.label_tradePrice.ForeColor = Color.Red;
            this.label_tradePrice.Text = "买入价格";

            this.button_trade.Text = "买入";

            InitLockMenu();
        }

        /// <summary>
        /// Call after setting TradeType. The final RegProduct registers detail push for whatever
        /// ended up selected and does nothing when nothing is selected.
        /// </summary>
        public void SetUI()
        {
            if (TradeType == 0)
            {
                InitBuyUI();
            }
            else
            {
                InitSellUI();
            }
            RegProduct();
        }

        /// <summary>
        /// 初始化锁定菜单
        /// </summary>
        private void InitLockMenu()
        {
            // Sell mode labels the price-lock items with the buy-side levels one to five and the
            // limit-up price. Buy mode uses the sell-side levels and the limit-down price.
            if (TradeType == 1)
            {//卖出
                this.first_PriceToolStripMenuItem.Text = "锁定买一价";
                this.second_PriceToolStripMenuItem.Text = "锁定买二价";
                this.third_PriceToolStripMenuItem.Text = "锁定买三价";
                this.fourth_PriceToolStripMenuItem.Text = "锁定买四价";
                this.fifth_PriceToolStripMenuItem.Text = "锁定买五价";
                this.stop_PriceToolStripMenuItem.Text = "锁定涨停价";
            }
            else
            {
                this.first_PriceToolStripMenuItem.Text = "锁定卖一价";
                this.second_PriceToolStripMenuItem.Text = "锁定卖二价";
                this.third_PriceToolStripMenuItem.Text = "锁定卖三价";
                this.fourth_PriceToolStripMenuItem.Text = "锁定卖四价";
                this.fifth_PriceToolStripMenuItem.Text = "锁定卖五价";
                this.stop_PriceToolStripMenuItem.Text = "锁定跌停价";
            }
        }

        /// <summary>
        /// 初始化卖出锁定
        /// </summary>
        private void InitSellUI()
        {
            // Same order as InitBuyUI: fill the list, then relabel in blue, then retitle the lock
            // menu.
            InitProductCombo();

            this.label_title.ForeColor = Color.Blue;
            this.label_title.Text = "卖出" + GlobalSingleton.ProductTypeName;

            this.label_tradeCount.ForeColor = Color.Blue;
            this.label_code.ForeColor = Color.Blue;
            this.label_name.ForeColor = Color.Blue;
            this.label1.ForeColor = Color.Blue;
            // Replaces the designer's can-buy caption with the can-sell caption.
            this.label1.Text = "可卖数量";
            this.label_tradeCount.Text = "卖出数量";

            this.label_tradePrice.ForeColor = Color.Blue;
            this.label_tradePrice.Text = "卖出价格";

            this.button_trade.Text = "卖出";

            InitLockMenu();
        }

        /// <summary>
        /// 重填
        /// </summary>
        private void button_reset_Click(object sender, EventArgs e)
        {
            // The count goes back to 1, and the price to the default from GetPriceValue for the
            // cached this.product.
            this.numericUpDown_count.Value = 1;
            this.numericUpDown_price.Value = GetPriceValue();
        }

        /// <summary>
        /// 锁定价格方法
        /// </summary>
        private void button_priceLock_Click(object sender, EventArgs e)
        {
            // The menu opens at the current cursor position in screen coordinates.
            this.contextMenuStrip_priceLock.Show(Control.MousePosition.X, Control.MousePosition.Y);
        }

        /// <summary>
        /// 锁定数量方法
        /// </summary>
        private void button_countLock_Click(object sender, EventArgs e)
        {
            this.contextMenuStrip_countLock.Show(Control.MousePosition.X, Control.MousePosition.Y);
        }

        /// <summary>
        /// 通过锁定卖出数量方式获得数量
        /// </summary>
        /// <param name="countLockType">锁定的类型</param>
        /// <returns></returns>
        private int GetSellCountByLockType(int countLockType)
        {
            // Integer division rounds down: a position of 1000 with lock type 3 gives 333. Type 0,
            // a type outside 1 to 6, or no selection all give 0.
            int count = 0;
            int selectedIndex = this.comboBox_code.SelectedIndex;
            if (selectedIndex >= 0)
            {
                ProductModel_out product = globalSingleton.ProductPoolCache.GetProduct(this.comboBox_code.Items[selectedIndex].ToString());

                PositionModel_out position = globalSingleton.TradeTotalLoader.GetPosition(product.Code);
                switch (countLockType)
                {
                    case 0:
                        break;
                    case 1:
                        count = position.Count;
                        break;
                    case 2:
                        count = position.Count / 2;
                        break;
                    case 3:
                        count = position.Count / 3;
                        break;
                    case 4:
                        count = position.Count / 4;
                        break;
                    case 5:
                        count = position.Count / 5;
                        break;
                    case 6:
                        count = position.Count / 6;
                        break;
                }
            }
            return count;
        }

        /// <summary>
        /// 买入/卖出
        /// </summary>
        private void button_trade_Click(object sender, EventArgs e)
        {
            // The checks run in order: connection, selection, price above 0, count above 0. The
            // first failure shows a message and stops without sending anything.
            if (!globalSingleton.IsOnLine)
            {
                MessageBox.Show("您的系统已经断开连接，请等待自动连接或者退出重新登录!",
                 "提醒", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (this.comboBox_code.SelectedIndex < 0)
            {
                MessageBox.Show("请选择有效的" + GlobalSingleton.ProductTypeName);
                return;
            }
            if (this.numericUpDown_price.Value <= 0)
            {
                MessageBox.Show("价格输入不合法");
                return;
            }
            if (this.numericUpDown_count.Value <= 0)
            {
                MessageBox.Show("数量输入不合法");
                return;
            }

            string typeName = GlobalSingleton.ProductTypeName;
            // The dialog shows the selected code, the price with two decimals, the whole count and
            // the trade side, each price or count line prefixed with the product type name.
            string formatMessage = "代码：{0}\r\n" + typeName + "价格：{1}\r\n" + typeName + "数量：{2}\r\n" + "交易方式：{3}\r\n您确定要执行委托吗?";
            if (MessageBox.Show(string.Format(formatMessage, this.comboBox_code.SelectedItem,
                this.numericUpDown_price.Value.ToString("0.00"), this.numericUpDown_count.Value.ToString("0"),
                this.tradeType == 0 ? "买入" : "卖出"), "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The product id is looked up from the selected code at click time, not taken from
                // the cached this.product.
                int productId =
                    globalSingleton.ProductPoolCache.GetProduct(comboBox_code.Items[comboBox_code.SelectedIndex].ToString()).Id;
                // The result and error handlers are attached before Call, because the outcome is
                // reported only through these callbacks.
                FuncCall<DeputeModel_in, ResultModel_out> tradeFunc = new FuncCall<DeputeModel_in, ResultModel_out>();
                // 注册委托函数的异步回调函数
                tradeFunc.FuncError += new FuncErrorHandler(tradeFunc_FuncError);
                tradeFunc.FuncResult += new FuncResultHandler<ResultModel_out>(tradeFunc_FuncResult);
                // ReSharper disable RedundantTypeArgumentsOfMethod
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // Count is a cast of the count box, which its ValueChanged handler keeps whole.
                // IsBuy is true only for TradeType 0, and the out dictionary is not read
                // afterwards.
                tradeFunc.Call("Depute", new DeputeModel_in
                {
                    Count = (int)this.numericUpDown_count.Value,
                    Price = this.numericUpDown_price.Value,
                    ProductId = productId,
                    IsBuy = (this.TradeType == 0 ? true : false),
                    IsDepute = true
                }, out dict);
                // ReSharper restore RedundantTypeArgumentsOfMethod
            }
        }

        /// <summary>
        /// 买入/卖出方法回调
        /// </summary>
        /// <param name="result"></param>
        void tradeFunc_FuncResult(ResultModel_out result)
        {
            // On success the account data is reloaded: customer info, positions and deputes. The
            // result alert is shown whether or not the call succeeded.
            if (result.IsSucc)
            {
                globalSingleton.TradeTotalLoader.LoadCustomerInfo();
                globalSingleton.TradeTotalLoader.LoadPosition();
                globalSingleton.TradeTotalLoader.LoadDepute("");
            }
            UIHelper.AlertFuncResult(this, result, false);
        }

        /// <summary>
        ///  买入/卖出方法异常回调
        /// </summary>
        /// <param name="error"></param>
        void tradeFunc_FuncError(ErrorModel_out error)
        {
            UIHelper.AlertFuncErr(this, error);
        }



        /// <summary>
        /// 产品下拉框变动
        /// </summary>
        private void comboBox_code_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the name box on the same index. The name box handler then does the
            // registration and the broadcast.
            this.comboBox_name.SelectedIndex = this.comboBox_code.SelectedIndex;
            this.label_canCount.Text = GetCanCount();
        }

        /// <summary>
        /// Buy mode returns floor(AllMoney / price), so 10000 at 3.30 gives "3030", and a price of
        /// 0 gives "-". Sell mode returns the position count for the selected code.
        /// </summary>
        string GetCanCount()
        {
            string canCount = "0";
            if (tradeType == 0)
            {
                canCount = this.numericUpDown_price.Value == 0 ? "-" : Math.Floor(globalSingleton.TradeTotalLoader.AllMoney()
                    / this.numericUpDown_price.Value).ToString("0");
            }
            else
            {
                List<PositionModel_out> positions = globalSingleton.TradeTotalLoader.GetAllPositions();
                string code = Convert.ToString(this.comboBox_code.SelectedItem);
                int count = 0;
                // Uses the first position whose code matches the selected code. Without a match,
                // or with nothing selected, the sell count shows 0.
                for (int i = 0; i < positions.Count; i++)
                {
                    PositionModel_out p = positions[i];
                    if (code == p.ProductCode)
                    {
                        count = p.Count;
                        break;
                    }
                }
                canCount = count.ToString();
            }

            return canCount;
        }

        /// <summary>
        /// Setting the code index back to the same value raises no further change. The handler then
        /// registers detail push, stores CurrentProductId and broadcasts, so other product forms
        /// follow this selection.
        /// </summary>
        private void comboBox_name_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.comboBox_code.SelectedIndex = comboBox_name.SelectedIndex;
            RegProduct();

            int selectedIndex = this.comboBox_code.SelectedIndex;
            if (selectedIndex >= 0)
            {
                ProductModel_out product = globalSingleton.ProductPoolCache.GetProduct(comboBox_code.SelectedItem.ToString());
                globalSingleton.CurrentProductId = product.Id;
                GlobalEventSingleton.CreateInstance().BroadCast_ProductFormChange(ProductFormType.BuySellForm);
            }
        }

        private void numericUpDown_count_ValueChanged(object sender, EventArgs e)
        {
            // Drops any fraction, so 12.7 becomes 12. The second ValueChanged this raises finds a
            // whole number and leaves it unchanged.
            this.numericUpDown_count.Value = (int)this.numericUpDown_count.Value;
        }

        private void numericUpDown_count_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only the decimal point is blocked here; other keys reach the NumericUpDown as usual.
            if (e.KeyChar == '.')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 注册产品详细推送
        /// </summary>
        private void RegProduct()
        {
            // With a selection, this updates this.product and asks the server to push details for
            // its id. The first reply arrives in regFunc_FuncResult.
            if (this.comboBox_code.SelectedIndex > -1)
            {
                this.product = globalSingleton.ProductPoolCache.GetProduct(this.comboBox_code.Items[this.comboBox_code.SelectedIndex].ToString());
                int productId = this.product.Id;
                FuncCall<IDModel_in, BtmProductDetailModel_out> regFunc = new FuncCall<IDModel_in, BtmProductDetailModel_out>();
                regFunc.FuncResult += new FuncResultHandler<BtmProductDetailModel_out>(regFunc_FuncResult);
                //  ReSharper disable RedundantTypeArgumentsOfMethod
                Dictionary<String, String> dict = null;
                regFunc.Call("RegBtmProductDetail",
                    new IDModel_in { Id = productId }, out dict);
                // ReSharper restore RedundantTypeArgumentsOfMethod
            }
        }

        /// <summary>
        /// 注册产品详细回调
        /// </summary>
        /// <param name="result"></param>
        void regFunc_FuncResult(BtmProductDetailModel_out result)
        {
            // Each registration reply redraws the side panel and overwrites the price box with
            // GetPriceValue, discarding a typed price.
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                this.threePriceControl1.OnProductDetailChange(result);
                this.numericUpDown_price.Value = GetPriceValue();
            }));
        }

        private void comboBox_code_Validated(object sender, EventArgs e)
        {
            // Leaving the code box with no selection falls back to the first item in both boxes
            // when any exist.
            if (this.comboBox_code.SelectedIndex < 0)
            {
                if (this.comboBox_code.Items.Count > 0)
                {
                    this.comboBox_code.SelectedIndex = 0;
                    this.comboBox_name.SelectedIndex = 0;
                }
            }
        }

        private void comboBox_name_Validated(object sender, EventArgs e)
        {
            // Same fallback as the code box; the code box's item count stands for both lists
            // because they are filled together.
            if (this.comboBox_name.SelectedIndex < 0)
            {
                if (this.comboBox_code.Items.Count > 0)
                {
                    this.comboBox_code.SelectedIndex = 0;
                    this.comboBox_name.SelectedIndex = 0;
                }
            }
        }

        private void numericUpDown_price_Validated(object sender, EventArgs e)
        {
            try
            {
                // Rounds to two decimals away from zero, so 3.145 becomes 3.15. Any exception from
                // setting Value is swallowed and the value is left as it was.
                this.numericUpDown_price.Value = Math.Round(this.numericUpDown_price.Value, 2
                    , MidpointRounding.AwayFromZero);
            }
            catch
            {
            }
        }

        public bool FlashSell()
        {
            bool ret = false;

            // this.product is replaced by the pool lookup even when the method returns false.
            int productId = GlobalSingleton.CreateInstance().CurrentProductId;
            bool found = false;
            this.product = globalSingleton.ProductPoolCache.GetProduct(productId, out found);
            if (this.product == null)
            {
                return ret;
            }
            PositionModel_out position = globalSingleton.TradeTotalLoader.GetPosition(product.Code);
            // Selects the current product only when it is in the pool, a position exists and
            // TradeStatus is 1. The return value tells whether the selection was made.
            if (position != null && this.product.TradeStatus == 1)
            {
                comboBox_code.SelectedItem = this.product.Code;
                comboBox_name.SelectedItem = this.product.Name;
                ret = true;
            }
            return ret;
        }

        public bool FlashBuy()
        {
            bool ret = false;
            // Unlike FlashSell, no position is required; only a found product with TradeStatus 1
            // is selected.
            int productId = GlobalSingleton.CreateInstance().CurrentProductId;
            bool found = false;
            this.product = globalSingleton.ProductPoolCache.GetProduct(productId, out found);
            if (this.product != null)
            {
                if (found && product.TradeStatus == 1)
                {
                    // Setting the code fires the index sync. The name is then set by value, which
                    // picks the first item with that name.
                    comboBox_code.SelectedItem = this.product.Code;
                    comboBox_name.SelectedItem = this.product.Name;
                    ret = true;
                }
            }
            return ret;
        }

        private void numericUpDown_price_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the price box runs the full trade click, with the same checks and
            // confirmation.
            if (e.KeyCode == Keys.Enter)
            {
                this.button_trade.PerformClick();
            }
        }

        private void numericUpDown_count_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the count box also runs the full trade click.
            if (e.KeyCode == Keys.Enter)
            {
                this.button_trade.PerformClick();
            }
        }

        /// <summary>
        /// 加载
        /// </summary>
        private void BuySellControl_Load(object sender, EventArgs e)
        {
            // Notice, form-change and loader events are subscribed here rather than in the
            // constructor, so they take effect once the control loads.
            GlobalEventSingleton.CreateInstance().ProductDeputeNoticeEvent +=
                new ProductDeputeNoticeEventHandler(BuySellControl_ProductDeputeNoticeEvent);
            GlobalEventSingleton.CreateInstance().ProductNoticeEvent +=
                new ProductNoticeEventHandler(BuySellControl_ProductNoticeEvent);
            GlobalEventSingleton.CreateInstance().ProductDetailNoticeEvent +=
                new ProductDetailNoticeEventHandler(BuySellControl_ProductDetailNoticeEvent);

            GlobalEventSingleton.CreateInstance().ProductFormChangeEvent +=
                new ProductFormChangeHandler(BuySellControl_ProductFormChangeEvent);

            globalSingleton.TradeTotalLoader.CustomerInfoLoadSucc +=
                new CustomerInfoLoadSuccHandler(TradeTotalLoader_CustomerInfoLoadSucc);
            globalSingleton.TradeTotalLoader.PositionLoadSucc +=
                new PositionLoadSuccHandler(TradeTotalLoader_PositionLoadSucc);

            // If customer info is not yet available, the money label keeps "-" until
            // CustomerInfoLoadSucc fires.
            CustomerInfoModel_out customerInfo = globalSingleton.TradeTotalLoader.GetCustomerInfo();
            if (customerInfo != null)
            {
                UIHelper.UIMethod(this, new MethodInvoker(() =>
                {
                    this.label_canUseMoney.Text = customerInfo.Money;
                }));
            }
        }

        /// <summary>
        /// 监听当前产品变动事件
        /// </summary>
        /// <param name="formType">表示哪个表单导致变动事件</param>
        void BuySellControl_ProductFormChangeEvent(ProductFormType formType)
        {
            // Follows CurrentProductId whenever any form broadcasts a change. A broadcast from
            // this control finds the same code already selected and does nothing.
            bool found = false;
            int productId = GlobalSingleton.CreateInstance().CurrentProductId;
            ProductModel_out p = globalSingleton.ProductPoolCache.GetProduct
                (productId , out found);
            if (found && p != null)
            {
                // If the code is not listed, for example no position in a sell window, the
                // selection stays as it is. A new index triggers the combo handlers and one more
                // broadcast, which then finds the codes equal.
                if ((string)this.comboBox_code.SelectedItem != p.Code)
                {
                    for (int i = 0; i < this.comboBox_code.Items.Count; i++)
                    {
                        string code = this.comboBox_code.Items[i].ToString();
                        if (code == p.Code)
                        {
                            this.comboBox_code.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前价格用于填充价格输入框，默认价格获取顺序：
        /// 卖一价（买入）/买一价（卖出）
        /// 现价
        /// 昨收价
        /// 发行价
        /// </summary>
        /// <returns></returns>
        private decimal GetPriceValue()
        {
            // Without a cached product the result is 0. Each fallback applies only while the value
            // so far is exactly 0.
            decimal ret = 0;
            if (this.product != null)
            {
                if (tradeType == 0)
                {
                    ret = this.product.SellFirstPrice;
                }
                else
                {
                    ret = this.product.BuyFirstPrice;
                }

                if (ret == 0)
                {
                    ret = this.product.Price;
                }
                if (ret == 0)
                {
                    ret = this.product.TW_Close;
                }
                if (ret == 0)
                {
                    ret = this.product.IPOPrice;
                }
            }
            // Truncates rather than rounds to two decimals, so 12.349 becomes 12.34.
            ret = Math.Truncate(ret * 100) / 100;
            return ret;
        }

        private void numericUpDown_price_ValueChanged(object sender, EventArgs e)
        {
            // Only buy mode depends on the price; the sell count comes from positions.
            if (this.tradeType == 0)
            {
                this.label_canCount.Text = GetCanCount();
            }
        }
    }
}
