using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MatchServer.Model;
using MatchTrader.Frame.Core;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 五档行情面板：卖五…卖一、最新价与涨跌、买一…买五、涨停/跌停。
    /// 点击价格标签触发 PriceLabelClcik，空档位的价格为 0。
    /// </summary>
    public class BottomThreePriceControl : UserControl
    {
        /// <summary>
        /// With these values, the last row ends at 243, inside the control's 262: 4 + 5×17 + 6 + 17
        /// + 6 + 5×17 + 6 + 17 + 17.
        /// </summary>
        private const int RowHeight = 17;
        private const int Gap = 3;
        private const int LevelCount = 5;

        /// <summary>
        /// 价格标签点击事件（名称拼写与调用方一致）
        /// </summary>
        public event PriceLabelClickHandler PriceLabelClcik;

        /// <summary>
        /// sellLabels[i] / buyLabels[i] are level i + 1: [0] name, [1] price, [2] count.
        /// </summary>
        private Label[][] sellLabels = new Label[LevelCount][];
        /// <summary>
        /// Filled in the constructor. The sell rows are created from the top of the screen downward
        /// but stored by level.
        /// </summary>
        private Label[][] buyLabels = new Label[LevelCount][];
        private Label label_price;
        private Label label_upDown;
        private Label label_topPrice;
        private Label label_btmPrice;

        /// <summary>
        /// levelNames[i] names level i + 1.
        /// </summary>
        private static readonly string[] levelNames = { "一", "二", "三", "四", "五" };

        public BottomThreePriceControl()
        {
            this.SuspendLayout();
            this.BackColor = Color.WhiteSmoke;
            this.Size = new Size(190, 262);

            int top = 4;
            // 卖五 at the top down to 卖一 just above the last price.
            for (int i = LevelCount - 1; i >= 0; i--)
            {
                sellLabels[i] = AddRow("卖" + levelNames[i], "sell" + (i + 1), top, Color.Blue);
                top += RowHeight;
            }
            top += Gap;
            AddLine(top);
            top += Gap;

            // In this row, the count column shows the up/down value.
            Label[] priceRow = AddRow("最新", "last", top, Color.Black);
            label_price = priceRow[1];
            label_upDown = priceRow[2];
            top += RowHeight;
            top += Gap;
            AddLine(top);
            top += Gap;

            for (int i = 0; i < LevelCount; i++)
            {
                buyLabels[i] = AddRow("买" + levelNames[i], "buy" + (i + 1), top, Color.Red);
                top += RowHeight;
            }
            top += Gap;
            AddLine(top);
            top += Gap;

            // Only the price label is kept for the limit rows; their count label stays blank.
            label_topPrice = AddRow("涨停", "top", top, Color.Red)[1];
            top += RowHeight;
            label_btmPrice = AddRow("跌停", "btm", top, Color.Green)[1];

            this.ResumeLayout(false);
            // Clear gives every price label a Tag of 0m, so clicks before any data raise 0.
            Clear();
        }

        private Label[] AddRow(string name, string key, int top, Color nameColor)
        {
            Label nameLabel = new Label();
            nameLabel.Name = "label_" + key + "Name";
            nameLabel.Text = name;
            nameLabel.ForeColor = nameColor;
            nameLabel.BackColor = Color.Transparent;
            nameLabel.Location = new Point(4, top);
            nameLabel.Size = new Size(40, RowHeight);
            nameLabel.TextAlign = ContentAlignment.MiddleLeft;

            Label priceLabel = new Label();
            priceLabel.Name = "label_" + key + "Price";
            priceLabel.BackColor = Color.Transparent;
            priceLabel.Location = new Point(46, top);
            priceLabel.Size = new Size(72, RowHeight);
            priceLabel.TextAlign = ContentAlignment.MiddleRight;
            priceLabel.Cursor = Cursors.Hand;
            // Every price label raises the click, including the last price and the limit prices.
            priceLabel.Click += new EventHandler(priceLabel_Click);

            Label countLabel = new Label();
            countLabel.Name = "label_" + key + "Count";
            countLabel.BackColor = Color.Transparent;
            countLabel.Location = new Point(120, top);
            countLabel.Size = new Size(64, RowHeight);
            countLabel.TextAlign = ContentAlignment.MiddleRight;

            this.Controls.Add(nameLabel);
            this.Controls.Add(priceLabel);
            this.Controls.Add(countLabel);
            return new Label[] { nameLabel, priceLabel, countLabel };
        }

        private void AddLine(int top)
        {
            Label line = new Label();
            line.BorderStyle = BorderStyle.Fixed3D;
            line.Location = new Point(4, top);
            line.Size = new Size(180, 2);
            this.Controls.Add(line);
        }

        /// <summary>
        /// Raises PriceLabelClcik with the price held in the label's Tag, 0 for an empty level.
        /// </summary>
        private void priceLabel_Click(object sender, EventArgs e)
        {
            Label label = sender as Label;
            // Only SetPrice sets Tag, and always to a decimal. Any other label does not raise the
            // event.
            if (label == null || !(label.Tag is decimal))
            {
                return;
            }
            if (PriceLabelClcik != null)
            {
                PriceLabelClcik((decimal)label.Tag);
            }
        }

        /// <summary>
        /// 产品详细变动：刷新五档、最新价、涨跌与涨跌停价。可在任意线程调用。
        /// </summary>
        public void OnProductDetailChange(BtmProductDetailModel_out model)
        {
            // UIMethod carries the update to the UI thread, and the label writes below run inside
            // it.
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                if (model == null)
                {
                    Clear();
                    return;
                }

                // The day's base price: the previous close, or the IPO price when there is none.
                decimal basePrice = model.TW_Close != 0 ? model.TW_Close : model.IPOPrice;

                // With a base of 10.00, a sell level at 10.05 is red and a buy level at 9.98 is
                // green. A base of 0 leaves all prices black.
                SetLevels(sellLabels, model.SellDeputeList, basePrice);
                SetLevels(buyLabels, model.BuyDeputeList, basePrice);

                // A price of 0 is treated as no trade yet: the last price and up/down both show
                // "-".
                if (model.Price != 0)
                {
                    SetPrice(label_price, model.Price, basePrice);
                    label_upDown.Text = model.UpDown.ToString("0.00");
                    // Up/down is coloured against 0, not against the base price.
                    label_upDown.ForeColor = GetColor(model.UpDown, 0);
                }
                else
                {
                    SetPrice(label_price, 0, basePrice);
                    label_upDown.Text = "-";
                    label_upDown.ForeColor = Color.Black;
                }

                SetPrice(label_topPrice, model.TopPrice, basePrice);
                SetPrice(label_btmPrice, model.BtmPrice, basePrice);
            }));
        }

        /// <summary>
        /// Shows list[i] in level i; levels beyond the list, or all of them for a null list, are
        /// empty.
        /// </summary>
        private void SetLevels(Label[][] rows, List<DeputeModels> list, decimal basePrice)
        {
            for (int i = 0; i < LevelCount; i++)
            {
                // A null list, a short list or a null entry leaves that level empty. Entries past
                // the fifth are not shown.
                if (list != null && i < list.Count && list[i] != null)
                {
                    SetPrice(rows[i][1], list[i].Price, basePrice);
                    rows[i][2].Text = list[i].Count.ToString();
                }
                else
                {
                    SetPrice(rows[i][1], 0, basePrice);
                    rows[i][2].Text = "-";
                }
            }
        }

        /// <summary>
        /// A price of 0 or less shows "-" and clicks as 0.
        /// </summary>
        private void SetPrice(Label label, decimal price, decimal basePrice)
        {
            if (price > 0)
            {
                label.Text = price.ToString("0.00");
                label.ForeColor = basePrice > 0 ? GetColor(price, basePrice) : Color.Black;
                label.Tag = price;
            }
            else
            {
                label.Text = "-";
                label.ForeColor = Color.Black;
                // 0m rather than null, so priceLabel_Click still raises the event with 0.
                label.Tag = 0m;
            }
        }

        /// <summary>
        /// Red above the base, green below, black when equal.
        /// </summary>
        private static Color GetColor(decimal value, decimal baseValue)
        {
            if (value > baseValue)
            {
                return Color.Red;
            }
            if (value < baseValue)
            {
                return Color.Green;
            }
            return Color.Black;
        }

        private void Clear()
        {
            for (int i = 0; i < LevelCount; i++)
            {
                // A base of 0 keeps every cleared label black.
                SetPrice(sellLabels[i][1], 0, 0);
                sellLabels[i][2].Text = "-";
                SetPrice(buyLabels[i][1], 0, 0);
                buyLabels[i][2].Text = "-";
            }
            SetPrice(label_price, 0, 0);
            label_upDown.Text = "-";
            label_upDown.ForeColor = Color.Black;
            SetPrice(label_topPrice, 0, 0);
            SetPrice(label_btmPrice, 0, 0);
        }
    }
}
