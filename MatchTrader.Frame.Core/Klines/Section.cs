/*
 * Lays out one chart pane and converts between bar positions, times, values and pixels for it.
 * ComputeData swaps in a fresh bar list from KlineSafeCollection and lets each chart in ChartList
 * compute its series. ComputeDraw then calls ComputeRate, which lets each chart widen MaxValue and
 * MinValue and derives Rate, before the charts lay out their drawing; Draw, DrawBorder, DrawCross
 * and the note methods paint with those results. Candlestick mode places bars at a fixed pitch of
 * KWidth plus KSpace inside a window of ShowKNum bars ending skipNum bars before the newest.
 * Intraday mode (IsMinitue) gives each minute a slot of AllKWidth and maps minutes through the
 * trading sessions from SetTradeTimeList. The bar list reference, the chart list, the session list
 * and the drawn lines each have their own lock, and selection state lives in selectedChart and
 * selectDraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MatchServer.Model;
using MatchTrader.Model;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// One pane of the chart, either the main candlestick or intraday pane or an indicator
    /// sub-pane. It holds the bars, the value range and pixel scale (Rate), the sub-charts and the
    /// lines the user draws, and it converts between bar index, time, price and screen position.
    /// </summary>
    public class Section
    {
        /// <summary>
        /// Label precision for the axis. ComputeRate resets it to 0 and raises it to the largest
        /// DecimalPlace among the charts, and getFormat turns it into a number format.
        /// </summary>
        private int decimalPlace = 0;
        private int periodIndex = 0;
        /// <summary>
        /// This lock is static, so every Section shares it when swapping or reading the bar list
        /// reference.
        /// </summary>
        private static object kListLock = new object();
        /// <summary>
        /// K线周期
        /// </summary>
        public int PeriodIndex
        {
            get { return periodIndex; }
            set { periodIndex = value; }
        }

        /// <summary>
        /// Read for IPOPrice and HasPostCount. PaintPriceNote reads it unconditionally, and
        /// ComputeRate and the intraday main branch of DrawBorder read it whenever tw_close is 0,
        /// all without a null check; DrawBorderOld skips its labels when it is null.
        /// </summary>
        public ProductModel_out Product { get; set; }

        /// <summary>
        /// Source of the colour palette (SysSettingColor) for every border, grid, cross and tip,
        /// and of CurrentPeroidIndex for the price-note date format.
        /// </summary>
        private GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();
        /// <summary>
        /// Bars shown by this pane, with the newest at the end, as the window arithmetic assumes.
        /// ComputeData replaces the reference with a fresh list rather than editing it, and readers
        /// go through KLineCollection.
        /// </summary>
        private List<KLineModel> kList = new List<KLineModel>();
        /// <summary>
        /// Number of newest bars hidden to the right of the window. Every window calculation here
        /// uses start = Count - ShowKNum - skipNum, clamped at 0.
        /// </summary>
        private int skipNum;
        /// <summary>
        /// Window size in bars, 200 until set. With the default pitch of 10 px, 200 bars span 2000
        /// px.
        /// </summary>
        private int showKNum = 200;
        /// <summary>
        /// Default bar body width; with kSpace it gives the candlestick pitch, 6 + 4 = 10 px per
        /// bar, used by IndexToX, XToIndex, XToTime and TimeToX.
        /// </summary>
        private int kWidth = 6;
        private int kSpace = 4;
        /// <summary>
        /// Header band at the top of the pane. It is subtracted from the usable height in Rate for
        /// candlestick panes and intraday sub-panes, but not for the intraday main pane, and the
        /// cross and the candlestick grid start below it.
        /// </summary>
        private int headHight;
        /// <summary>
        /// Width of the axis strip to the right of the plot. DrawBorderOld includes it in the outer
        /// rectangle, and DrawSelected uses it as the width of its highlight box.
        /// </summary>
        private int right;
        private double heightRoute;
        private int width;
        private float height;

        /// <summary>
        /// Gap between the plot's left edge (left) and the first bar slot. Every index, time and x
        /// conversion adds or removes it together with left.
        /// </summary>
        private int leftOffSet;

        /// <summary>
        /// Only geometry is stored. IsMain and IsMinitue start false, so the pane behaves as a
        /// candlestick sub-pane until they are set. KlineSafeCollection, Product and the trading
        /// sessions still have to be assigned before ComputeData, ComputeRate and the intraday
        /// conversions can work.
        /// </summary>
        public Section(int width, int height, int left, int top, int leftOffSet, int rightOffSet, int topOffSet, int bottomOffSet, int right)
        {
            this.width = width;
            this.height = height;
            this.left = left;
            this.top = top;
            this.leftOffSet = leftOffSet;
            this.rightOffSet = rightOffSet;
            this.topOffSet = topOffSet;
            this.bottomOffSet = bottomOffSet;
            this.globalSingleton = GlobalSingleton.CreateInstance();
            this.right = right;
            // DrawCross sets this to left before each DrawWord pass, so 0 holds only until the
            // first crosshair is drawn.
            this.WordLeftOffset = 0;
        }
        /// <summary>
        /// The spacing of horizontal grid lines. The intraday main pane has 14 rows and an intraday
        /// sub-pane has 7. Candlestick panes use a fixed 40 px.
        /// </summary>
        public float GridHeight
        {
            get
            {
                // height is a float, so the rows divide it exactly, e.g. 350 / 14 = 25 px. The
                // full height is used here, whereas DrawBorder spaces its intraday rows over
                // height minus topOffSet and bottomOffSet.
                if (this.IsMinitue)
                {
                    if (this.IsMain)
                    {
                        return height / 14;
                    }
                    else
                    {
                        return height / 7;
                    }
                }
                else
                {
                    return 40;
                }
            }
        }
        /// <summary>
        /// Right, top and bottom margins inside the pane. topOffSet and bottomOffSet are both
        /// removed from the height used for Rate, and bottomOffSet also places MinValue in ValueToY
        /// and YToValue.
        /// </summary>
        private int rightOffSet;

        private int topOffSet;

        private int bottomOffSet;

        /// <summary>
        /// Pane origin on the Graphics surface. left shifts every x conversion; top shifts ValueToY
        /// and YToValue and positions all borders.
        /// </summary>
        private int left;

        private int top;

        /// <summary>
        /// K线图主图或者副图
        /// </summary>
        public bool IsMain { get; set; }
        /// <summary>
        /// 最大值
        /// </summary>
        public decimal MaxValue { get; set; }
        /// <summary>
        /// 最小值
        /// </summary>
        public decimal MinValue { get; set; }
        /// <summary>
        /// 渲染比
        /// </summary>
        public decimal Rate { get; set; }
        public int WordLeftOffset { get; set; }
        /// <summary>
        /// Read only by DrawSelected, which frames the right axis strip of a selected candlestick
        /// pane.
        /// </summary>
        public bool Selected { get; set; }
        /// <summary>
        /// 是否是分时
        /// </summary>
        public bool IsMinitue { get; set; }

        /// <summary>
        /// Bar source. ComputeData calls GetAll on it and adopts the returned list as kList. It
        /// must be set before ComputeData, which dereferences it.
        /// </summary>
        public KlineSafeCollection KlineSafeCollection { get; set; }

        /// <summary>
        /// This returns the shared list itself, not a copy. The lock covers only the read of the
        /// reference, so callers must not change the list.
        /// </summary>
        public List<KLineModel> KLineCollection
        {
            get
            {
                List<KLineModel> list = new List<KLineModel>();
                lock (kListLock)
                {
                    list = kList;
                }
                return list;
            }
        }


        public int SkipNum
        {
            get { return skipNum; }
            set { skipNum = value; }
        }

        /// <summary>
        /// Window size in bars. Together with SkipNum it fixes which slice of KLineCollection the x
        /// conversions and the cross and note methods treat as visible.
        /// </summary>
        public int ShowKNum
        {
            get { return this.showKNum; }
            set { this.showKNum = value; }
        }
        /// <summary>
        /// 右边框宽度
        /// </summary>
        public int Right
        {
            get { return right; }
            set { right = value; }
        }

        public int HeadHight
        {
            get { return headHight; }
            set { headHight = value; }
        }

        public double HeightRoute
        {
            get { return heightRoute; }
            set { heightRoute = value; }
        }

        /// <summary>
        /// K线宽度
        /// </summary>
        public int KWidth
        {
            get { return kWidth; }
            set { kWidth = value; }
        }

        /// <summary>
        /// K线间距
        /// </summary>
        public int KSpace
        {
            get { return kSpace; }
            set { kSpace = value; }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
        }
        /// <summary>
        /// 高度
        /// </summary>
        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        public int LeftOffSet
        {
            get { return leftOffSet; }
            set { leftOffSet = value; }
        }

        public int RightOffSet
        {
            get { return rightOffSet; }
            set { rightOffSet = value; }
        }

        public int TopOffSet
        {
            get { return topOffSet; }
            set { topOffSet = value; }
        }

        public int BottomOffSet
        {
            get { return bottomOffSet; }
            set { bottomOffSet = value; }
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }

        public int Top
        {
            get { return top; }
            set { top = value; }
        }

        /// <summary>
        /// Pixel width of one minute slot in intraday mode, assigned from outside. It must be
        /// positive: both borders step their vertical grid by 30 * AllKWidth, and XToIndex divides
        /// by it.
        /// </summary>
        public float AllKWidth { get; set; }

        #region 分时周期信息
        /// <summary>
        /// Per-pane lock for _TradeTimeList, separate from the static bar lock.
        /// </summary>
        private object tradeTimeLock = new object();
        private List<TradeDayModel> _TradeTimeList = new List<TradeDayModel>();

        /// <summary>
        /// Returns a copy, so callers can walk the trading sessions while SetTradeTimeList replaces
        /// them.
        /// </summary>
        public List<TradeDayModel> GetTradeTimeList()
        {
            List<TradeDayModel> list = new List<TradeDayModel>();
            lock (this.tradeTimeLock)
            {
                list.AddRange(this._TradeTimeList);
            }
            return list;
        }
        /// <summary>
        /// The sessions must be in time order with no overlap. TimeToIndex and XToTime add up the
        /// minutes of each session in list order.
        /// </summary>
        public void SetTradeTimeList(List<TradeDayModel> list)
        {
            lock (this.tradeTimeLock)
            {
                // Clear and AddRange run under one lock, so GetTradeTimeList never copies a
                // half-replaced list. The caller's list is copied, not kept. A null list makes
                // AddRange throw after Clear has run, leaving no sessions.
                _TradeTimeList.Clear();
                _TradeTimeList.AddRange(list);
            }
        }
        #endregion

        /// <summary>
        /// 副图集合
        /// </summary>
        private object chartObj = new object();
        /// <summary>
        /// Charts of this pane, in drawing and hit-test order. AddChart admits at most 5, and the
        /// list is guarded by chartObj; outside code sees only copies through ChartList.
        /// </summary>
        private List<ChartBase> _chartList = new List<ChartBase>();
        /// <summary>
        /// K线主图
        /// </summary>
        private Charts.KChart KChart = new Charts.KChart();
        /// <summary>
        /// The getter returns a snapshot, so a foreach over ChartList is not broken when charts are
        /// added or removed at the same time. The setter replaces the backing list by reference.
        /// </summary>
        public List<ChartBase> ChartList
        {
            get
            {
                List<ChartBase> list = new List<ChartBase>();
                lock (this.chartObj)
                {
                    // Copying under chartObj gives callers a list that AddChart, RemoveChart and
                    // ClearChart cannot change under them.
                    foreach (ChartBase chart in this._chartList)
                    {
                        list.Add(chart);
                    }
                }
                return list;
            }
            set
            {
                lock (this.chartObj)
                {
                    // The given list becomes the backing list itself, so the caller still holds a
                    // reference to it. Parent is not set and KChart is not updated here, unlike in
                    // AddChart.
                    this._chartList = value;
                }
            }
        }
        /// <summary>
        /// 增加副图
        /// </summary>
        /// <param name="chartName"></param>
        public AddChartResult AddChart(string chartName)
        {
            // Enough is the answer when the pane already holds 5 charts. It is also what an
            // unknown name returns, because the result only changes on a duplicate or on a
            // successful add.
            AddChartResult result = AddChartResult.Enough;
            lock (chartObj)
            {
                if (_chartList.Count < 5)
                {
                    foreach (ChartBase c in _chartList)
                    {
                        // Duplicate names are compared case-sensitively with string.Compare, while
                        // the kchart check below ignores case, so "KChart" and "kchart" can both
                        // be added.
                        if (string.Compare(c.Name, chartName) == 0)
                        {
                            result = AddChartResult.AlreadyExist;
                            break;
                        }
                    }
                    if (result != AddChartResult.AlreadyExist)
                    {
                        // A null from the factory leaves result at Enough. Example: a pane with 2
                        // charts and an unknown name returns Enough, not Success.
                        ChartBase chart = ChartFactory.ProduceChart(chartName);
                        if (chart != null)
                        {
                            // Parent links the chart back to this pane before the chart is listed.
                            chart.Parent = this;
                            _chartList.Add(chart);
                            // The "kchart" check is case-insensitive. It keeps a typed reference
                            // to the main candlestick chart, which the price tooltip and the hit
                            // test need.
                            if (chartName.ToLower() == "kchart")
                            {
                                // The as cast gives null if the factory made some other type for
                                // that name, and a null KChart turns off DrawPriceNote and
                                // IsOnKLine.
                                this.KChart = chart as Charts.KChart;
                            }
                            result = AddChartResult.Success;
                        }
                    }
                }
            }
            return result;

        }
        /// <summary>
        /// This is the same rule as the name overload, but the chart is already built. Its Name is
        /// read before the null check, so chart must not be null.
        /// </summary>
        public AddChartResult AddChart(ChartBase chart)
        {
            AddChartResult result = AddChartResult.Enough;
            lock (chartObj)
            {
                if (_chartList.Count < 5)
                {
                    foreach (ChartBase c in _chartList)
                    {
                        // string.Compare treats two null names as equal, so a second unnamed chart
                        // reports AlreadyExist.
                        if (string.Compare(c.Name, chart.Name) == 0)
                        {
                            result = AddChartResult.AlreadyExist;
                            break;
                        }
                    }
                    if (result != AddChartResult.AlreadyExist && chart != null)
                    {
                        chart.Parent = this;
                        _chartList.Add(chart);
                        // The null guard is needed here because a prebuilt chart may carry no
                        // Name.
                        if (chart.Name != null && chart.Name.ToLower() == "kchart")
                        {
                            this.KChart = chart as Charts.KChart;
                        }
                        result = AddChartResult.Success;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 选中的图形
        /// </summary>
        private ChartBase selectedChart = new ChartBase();
        /// <summary>
        /// 选中图形
        /// </summary>
        /// <returns></returns>
        public bool SelectChart(int x, int y)
        {
            // Any earlier selection is cleared first, so a click that hits nothing leaves no chart
            // selected. selectedChart starts as a placeholder ChartBase, which the first call
            // deselects and drops.
            bool success = false;
            if (selectedChart != null)
            {
                selectedChart.Selected = false;
                selectedChart = null;
            }
            // The snapshot is walked in list order, and the first chart whose HitTest accepts the
            // point wins, even if later charts overlap it.
            foreach (ChartBase chart in ChartList)
            {
                if (chart.HitTest(x, y))
                {
                    success = true;
                    chart.Selected = true;
                    selectedChart = chart;
                    break;
                }
            }
            return success;
        }
        public void RemoveChart(string chartName)
        {
            // The name match uses == (ordinal, case-sensitive) and stops at the first match. The
            // search runs on a snapshot outside the lock; Remove by reference under the lock does
            // nothing if another thread has already removed that chart.
            foreach (ChartBase chart in ChartList)
            {
                if (chart.Name == chartName)
                {
                    lock (chartObj)
                    {
                        _chartList.Remove(chart);
                    }
                    break;
                }
            }
        }
        public void ClearChart()
        {
            lock (chartObj)
            {
                // Empties the backing list in place, so a list passed earlier to the ChartList
                // setter is emptied too.
                _chartList.Clear();
            }
        }
        /// <summary>
        /// Only the first selected chart is removed. Each ChartList access takes a fresh snapshot.
        /// </summary>
        public void RemoveChartSelect()
        {
            for (int i = 0; i < ChartList.Count; i++)
            {
                ChartBase chart = ChartList[i];
                if (chart.Selected == true)
                {
                    lock (chartObj)
                    {
                        _chartList.Remove(chart);
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <returns></returns>
        public List<Parameter> GetSelectedParameter()
        {
            // Selection is judged by each chart's Selected flag, not by selectedChart. The chart's
            // own ParameterList is returned, so edits to it change the chart; with no selected
            // chart a new empty list comes back.
            List<Parameter> list = new List<Parameter>();
            foreach (ChartBase chart in ChartList)
            {
                if (chart.Selected)
                {
                    list = chart.ParameterList;
                    break;
                }
            }
            return list;
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <returns></returns>
        public bool SetChartParameters(List<Parameter> model)
        {
            // When a chart is selected, the new list replaces its reference only if the counts
            // match, e.g. 3 parameters for a 3-parameter chart. Any other count returns false and
            // changes nothing, and a null model throws on Count.
            bool success = false;
            if (selectedChart != null)
            {
                if (selectedChart.ParameterList.Count == model.Count)
                {
                    selectedChart.ParameterList = model;
                    success = true;
                }
            }
            return success;
        }
        /// <summary>
        /// 获取输出结果
        /// </summary>
        /// <returns></returns>
        public List<OutResult> GetChartOutResult()
        {
            // The selected chart's own ResultList is returned, not a copy; with no selection the
            // result is a new empty list.
            List<OutResult> list = new List<OutResult>();
            if (selectedChart != null)
            {
                list = selectedChart.ResultList;
            }
            return list;
        }
        /// <summary>
        /// 设置输出结果
        /// </summary>
        /// <returns></returns>
        public bool SetChartOutResult(List<OutResult> model)
        {
            // Same rule as SetChartParameters: the list is swapped only when the counts match.
            bool success = false;
            if (selectedChart != null)
            {
                if (selectedChart.ResultList.Count == model.Count)
                {
                    selectedChart.ResultList = model;
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// 画线集合
        /// </summary>
        private object drawObj = new object();
        /// <summary>
        /// Public list of user-drawn lines, oldest first. AddDrawPoint and DrawingDrawPoint always
        /// act on the last entry, and SelectDraw picks the oldest matching line first.
        /// </summary>
        public List<DrawLineBase> DrawLineList = new List<DrawLineBase>();

        /// <summary>
        /// 增加画线
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool AddDraw(string name, int x, int y)
        {
            // A line needs a scale (Rate not 0, which a successful ComputeRate gives) and at least
            // one chart. The new line joins the list before its first AddPoint, so it stays listed
            // even when that point is refused and false is returned.
            bool success = false;
            if (Rate != 0)
            {
                if (ChartList.Count > 0)
                {
                    DrawLineBase draw;
                    lock (drawObj)
                    {
                        draw = DrawLineFactory.ProduceDrawLine(name);
                        if (draw != null)
                        {
                            draw.Parent = this;
                            DrawLineList.Add(draw);
                            success = draw.AddPoint(x, y);
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Write-only reference close for the intraday main pane. 0 means unset, and ComputeRate,
        /// DrawBorder and DrawBorderOld then fall back to Product.IPOPrice. It should be set before
        /// ComputeRate so the range centres on it.
        /// </summary>
        public decimal Tw_close { set { tw_close = value; } }

        /// <summary>
        /// 增加画线点
        /// </summary>
        public bool AddDrawPoint(int x, int y)
        {
            // Points go to the most recently added line, the one AddDraw just created.
            bool success = false;
            lock (drawObj)
            {
                if (DrawLineList.Count > 0)
                {
                    success = DrawLineList[DrawLineList.Count - 1].AddPoint(x, y);
                }
            }
            return success;
        }
        /// <summary>
        /// 拖动画线
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool DrawingDrawPoint(int x, int y)
        {
            bool success = false;
            lock (drawObj)
            {
                if (DrawLineList.Count > 0)
                {
                    // Forwards the pointer to DrawHandle of the newest line, under the same lock
                    // as AddDraw.
                    success = DrawLineList[DrawLineList.Count - 1].DrawHandle(x, y);
                }
            }
            return success;
        }
        /// <summary>
        /// The line last hit by SelectDraw. DrawMove, DrawMoveHandle, ModifyDrawProperty,
        /// GetDrawProperty and RemoveDraw act on it only while it is set.
        /// </summary>
        DrawLineBase selectDraw;
        /// <summary>
        /// 选中图形
        /// </summary>
        /// <returns></returns>
        public bool SelectDraw(int x, int y, out int handIndex)
        {
            bool success = false;
            handIndex = -1;
            // The earlier line is deselected before the search, so a miss leaves no line selected
            // and handIndex at -1.
            if (selectDraw != null)
            {
                selectDraw.Selected = false;
                selectDraw = null;
            }
            int len = DrawLineList.Count;
            DrawLineBase draw = null;
            lock (drawObj)
            {
                // Lines are tested oldest first, so where lines overlap the earliest drawn is
                // picked. handIndex comes from GetHandle for the point, for later use with
                // DrawMoveHandle.
                for (int i = 0; i < len; i++)
                {
                    draw = DrawLineList[i];
                    if (draw.HitTest(x, y))
                    {
                        selectDraw = draw;
                        handIndex = draw.GetHandle(x, y);
                        draw.Selected = true;
                        success = true;
                        break;
                    }
                }
            }
            return success;
        }
        /// <summary>
        /// 拖动画线
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool DrawMove(int x, int y)
        {
            bool success = false;
            if (selectDraw != null)
            {
                // The selected line is handed the pointer through Move; without a selection
                // nothing happens.
                selectDraw.Move(x, y);
            }
            return success;
        }
        /// <summary>
        /// 拖动画线
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool DrawMoveHandle(int index, int x, int y)
        {
            bool success = false;
            if (selectDraw != null)
            {
                // index is expected to be the handIndex that SelectDraw reported for this line.
                selectDraw.MoveHandle(index, x, y);
            }
            return success;
        }

        /// <summary>
        /// 移除所有画线
        /// </summary>
        public bool RemoveAllDraw()
        {
            bool success = true;
            lock (drawObj)
            {
                // Returns true even when the list was already empty.
                DrawLineList.Clear();
            }
            return success;
        }

        /// <summary>
        /// 移除单个画线
        /// </summary>
        public bool RemoveDraw()
        {
            bool success = false;
            if (selectDraw != null)
            {
                lock (drawObj)
                {
                    // Removal is by reference, and selectDraw is cleared under the same lock, so
                    // no later edit reaches the removed line.
                    DrawLineList.Remove(selectDraw);
                    success = true;
                    selectDraw = null;
                }
            }
            return success;
        }
        /// <summary>
        /// 获取选中的线
        /// </summary>
        /// <returns></returns>
        public DrawLineBase GetSelectDraw()
        {
            // Returns the live selected line, or null; changes made to it show up on the next
            // Draw.
            DrawLineBase selectLine = null;
            if (selectDraw != null)
            {
                selectLine = selectDraw;
            }

            return selectLine;
        }
        /// <summary>
        /// 修改线属性
        /// </summary>
        /// <param name="color"></param>
        /// <param name="isShowLong"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        public bool ModifyDrawProperty(Color color, bool isShowLong, string note)
        {
            bool success = false;
            if (selectDraw != null)
            {
                // Colour, the isShowLong flag and the note text are passed straight to the
                // selected line.
                selectDraw.ModifyProperty(color, isShowLong, note);
            }
            return success;
        }

        /// <summary>
        /// 获取画线属性
        /// </summary>
        /// <returns></returns>
        public DrawProperty GetDrawProperty()
        {
            DrawProperty dp = null;
            if (selectDraw != null)
            {
                // null when no line is selected, so callers must check before reading the
                // property.
                dp = selectDraw.GetProperty();
            }
            return dp;
        }

        /// <summary>
        /// Backing field for Tw_close; 0 stands for unset.
        /// </summary>
        private decimal tw_close;

        /// <summary>
        /// 计算渲染比
        /// </summary>
        public bool ComputeRate()
        {
            // false means no usable range: the bounds still cross after the charts ran, e.g. a
            // candlestick pane whose charts added no values keeps MaxValue at decimal.MinValue.
            // Rate then keeps its last value.
            bool success = false;
            // The intraday main pane starts its range at the previous close, or at the IPO price
            // when no close has been set. Other panes start empty (max below min), so the range
            // is the data's.
            if (IsMinitue && IsMain)
            {
                decimal pclose = tw_close == 0 ? Product.IPOPrice : tw_close;
                this.MaxValue = pclose;
                this.MinValue = pclose;
            }
            else
            {
                this.MaxValue = decimal.MinValue;
                this.MinValue = decimal.MaxValue;
            }
            // The precision is rebuilt on every run, so removing a chart with more decimals lowers
            // it on the next run.
            decimalPlace = 0;
            // ComputeMaxMin on each chart is expected to widen MaxValue and MinValue on this
            // Section. The label precision is the largest DecimalPlace of any chart.
            foreach (ChartBase chart in ChartList)//计算个子图的最大值
            {
                decimalPlace = Math.Max(decimalPlace, chart.DecimalPlace);
                chart.ComputeMaxMin();
            }

            if (IsMinitue)
            {

                if (IsMain)
                {
                    // The same reference as above is taken again, so the range is centred on the
                    // value that the initial bounds used.
                    decimal pclose = tw_close == 0 ? Product.IPOPrice : tw_close;
                    // The intraday range is made symmetric around the previous close, plus 0.5%
                    // padding. Example: close 10, max 10.3, min 9.9 gives halfRange 0.3 and padding 0.05,
                    // so the range is 9.65 to 10.35. This keeps the close in the vertical middle,
                    // which DrawBorder relies on.
                    if (MaxValue >= MinValue)
                    {
                        decimal halfRange = Math.Max(MaxValue - pclose, pclose - MinValue);
                        decimal padding = pclose * 0.005m;
                        MaxValue = pclose + halfRange + padding;
                        MinValue = pclose - halfRange - padding;
                        // The header is not subtracted for the intraday main pane. Example: height
                        // 400, offsets 20 and 20 and a range of 9.65 to 10.35 give 360 / 0.7,
                        // about 514.3 px per unit.
                        Rate = (decimal)Height - TopOffSet - BottomOffSet;//渲染比
                        Rate /= (MaxValue - MinValue);
                        success = true;
                    }
                }
                else
                {
                    if (MaxValue >= MinValue)
                    {
                        // Intraday sub-panes such as volume get a floor of 20 so a near-empty pane
                        // still has a scale. MaxValue then gets 1% headroom, for example 200
                        // becomes 202.
                        if (MaxValue < 20)
                        {
                            MaxValue = 20;
                        }
                        // MinValue is not padded, so the lowest value sits on the bottom of the
                        // usable area. Example: Height 100, offsets 5 and 5, header 10 and a range
                        // of 0 to 202 give 80 / 202, about 0.396 px per unit.
                        MaxValue = MaxValue + MaxValue * 0.01m;
                        Rate = (decimal)Height - TopOffSet - BottomOffSet - headHight;
                        Rate /= (MaxValue - MinValue);
                        success = true;
                    }
                }
            }
            else
            {

                if (MaxValue >= MinValue)
                {
                    // A flat range, where all values are equal, is widened by 0.0001 each way so
                    // the division below is never by zero.
                    if (MaxValue - MinValue < 0.0001m)
                    {
                        MaxValue = MaxValue + 0.0001m;
                        MinValue = MinValue - 0.0001m;
                    }
                    // Rate is the usable pixel height divided by the value range. Example: height
                    // 300, offsets 10+10, header 20 and a range of 26 gives 260 / 26 = 10 px per
                    // unit.
                    Rate = (decimal)Height - TopOffSet - BottomOffSet - headHight;
                    Rate /= (MaxValue - MinValue);
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// 计算平均线
        /// </summary>
        public void ComputeData(int start)
        {
            // Both blocks lock the shared static kListLock. GetAll is called under it and its
            // result becomes kList, so readers through KLineCollection get either the old list or
            // the new one. start is passed on unchanged to each chart's Compute.
            var tempKList = new List<KLineModel>();
            lock (kListLock)
            {
                tempKList = this.KlineSafeCollection.GetAll();
            }
            lock (kListLock)
            {
                kList = tempKList;
            }
            // Charts compute after the swap, so they work on the new bars.
            foreach (ChartBase chart in ChartList)
            {
                chart.Compute(start);
            }
        }

        /// <summary>
        /// 计算画线
        /// </summary>
        public void ComputeDraw()
        {
            // On success each chart lays out its drawing with the new Rate.
            if (ComputeRate())
            {
                foreach (ChartBase chart in ChartList)
                {
                    chart.ComputeDraw();
                }
            }
            else
            {
                // An empty pane still gets ComputeDraw from each chart and stops here. A pane with
                // bars but no usable range calls InitParameter on each chart instead.
                if (KLineCollection.Count == 0)
                {
                    foreach (ChartBase chart in ChartList)
                    {
                        chart.ComputeDraw();
                    }
                    return;
                }
                foreach (ChartBase chart in ChartList)
                {
                    chart.InitParameter();
                }
            }

        }

        /// <summary>
        /// 根据索引返回X坐标
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int IndexToX(int index)
        {
            // index is relative to the first visible bar, and x is the centre of the bar.
            // Candlestick example: index 3, pitch 6 + 4, leftOffSet 5 and left 50 give 30 + 5 + 50
            // + 3 = 88. Intraday example: AllKWidth 2, index 10, leftOffSet 0 and left 50 give
            // (int)(20 + 0 + 1 + 50) = 71.
            int x = 0;

            if (!IsMinitue)
            {
                x = index * (KWidth + KSpace) + LeftOffSet + Left + kWidth / 2;
            }
            else
            {
                x = (int)(index * AllKWidth + leftOffSet + AllKWidth / 2 + left);
            }
            return x;
        }
        /// <summary>
        /// 根据X坐标返回索引值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public int XToIndex(int x)
        {
            // The result is relative to the first visible bar, is 0 for any x at or left of the
            // origin, and has no upper limit, so callers add start and clamp. Example: x 88 with
            // the values above gives tempX 88 - 5 - 50 - 6 - 2 = 25, not a multiple of 10, so the
            // index is 2 + 1 = 3, the bar IndexToX placed at 88.
            int index = 0;
            if (!IsMinitue)
            {
                int tempX = x - leftOffSet - left - kWidth - KSpace / 2;
                if (tempX > 0)
                {
                    if (tempX % (kWidth + KSpace) == 0)
                    {
                        index = tempX / (kWidth + KSpace);
                    }
                    else
                    {
                        index = tempX / (kWidth + KSpace) + 1;
                    }
                }
            }
            else
            {
                // Intraday example: AllKWidth 2, leftOffSet 0, left 50 and x 71 give tempX
                // (int)(71 - 50 - 1) = 20, a multiple of 2, so index 10; x 72 gives 21 and index
                // 11.
                int tempX = (int)(x - leftOffSet - left - AllKWidth / 2f);
                if (tempX > 0)
                {
                    if (tempX % AllKWidth == 0)
                    {
                        index = (int)(tempX / AllKWidth);
                    }
                    else
                    {
                        index = (int)(tempX / AllKWidth + 1);
                    }
                }
            }
            return index;
        }
        /// <summary>
        /// 获取选中的时间
        /// </summary>
        public int SelectTime { get; set; }

        /// <summary>
        /// Candlestick mode returns the time of the bar under x. Past the last visible bar it
        /// returns the last bar's time, and 0 while there are no bars.
        /// </summary>
        public int XToTime(int x)
        {
            int time = 0;
            if (!IsMinitue)
            {
                int index = 0;
                // The slot under x is found exactly as XToIndex finds it in candlestick mode.
                int tempX = x - leftOffSet - left - kWidth - KSpace / 2;
                if (tempX > 0)
                {
                    if (tempX % (kWidth + KSpace) == 0)
                    {
                        index = tempX / (kWidth + KSpace);
                    }
                    else
                    {
                        index = tempX / (kWidth + KSpace) + 1;
                    }
                }
                // This is the first visible bar: the bars that fit, counted back from the end and
                // skipping the newest skipNum. For example, 500 bars with ShowKNum 200 and skipNum
                // 50 gives 250. It is clamped to 0 when there are fewer bars.
                int start = KLineCollection.Count - ShowKNum - skipNum;
                start = (start > 0) ? start : 0;
                if ((start + index) < KLineCollection.Count)
                {
                    time = KLineCollection[start + index].time;
                }
                else if (KLineCollection.Count > 0)
                {
                    time = KLineCollection[KLineCollection.Count - 1].time;
                }
            }
            else
            {
                int index = XToIndex(x);
                int count = 0;
                // SelectTime is the result whenever the index falls beyond all sessions, so it
                // should be set before the cursor can move past the last session.
                DateTime dayTime = Util.UnixToTime(SelectTime);
                List<TradeDayModel> tradeTime = GetTradeTimeList();
                // The minute index is walked through the sessions in order. Example: sessions of
                // 120 and 150 min, index 130, gives 10 min into the second session. An index past
                // all sessions keeps SelectTime.
                foreach (TradeDayModel day in tradeTime)
                {
                    // Session lengths are whole minutes; the cast drops any seconds.
                    int minutes = (int)(day.EndTime - day.StartTime).TotalMinutes;
                    if (count + minutes > index)
                    {
                        // The result takes the session's own date along with the minute offset.
                        dayTime = day.StartTime.AddMinutes(index - count);
                        break;
                    }
                    else
                    {
                        count = count + minutes;
                    }
                }
                // Converted back to the integer time form that UnixToTime read.
                time = Util.ToUnixTimp(dayTime);
            }
            return time;
        }
        /// <summary>
        /// 时间转X
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public int TimeToX(int time)
        {
            int x = -1;
            if (!IsMinitue)
            {
                int index = 0;
                // Candlestick mode searches only the visible slice, so a time outside it counts as
                // not found.
                int start = KLineCollection.Count - ShowKNum - skipNum;
                start = (start > 0) ? start : 0;
                // Only the visible bars are searched. When the time is not found, index stays 0.
                for (int i = start; i < KLineCollection.Count - skipNum; i++)
                {
                    if (KLineCollection[i].time == time)
                    {
                        index = i;
                        break;
                    }
                }
                // The absolute index is turned back into a slot by subtracting start and then
                // placed as IndexToX would place it. Example: start 250 and a match at 253 give
                // slot 3 and, with the default pitch and offsets 5 and 50, x 88.
                x = (index - start) * (KWidth + KSpace) + LeftOffSet + Left + kWidth / 2;
            }
            else
            {
                // In intraday mode, a time that lies in no session leaves x at -1.
                int index = TimeToIndex(time);
                if (index >= 0)
                {
                    x = IndexToX(index);
                }
            }
            return x;
        }
        /// <summary>
        /// 时间戳转换成索引值
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public int TimeToIndex(int time)
        {
            // Candlestick mode returns an absolute index into KLineCollection, unlike XToIndex,
            // and -1 when the time is not among the visible bars.
            int index = -1;
            if (!IsMinitue)
            {
                int start = KLineCollection.Count - ShowKNum - skipNum;
                start = (start > 0) ? start : 0;
                for (int i = start; i < KLineCollection.Count - skipNum; i++)
                {
                    if (KLineCollection[i].time == time)
                    {
                        index = i;
                        break;
                    }
                }
            }
            else
            {
                // Intraday mode counts minutes across the sessions in list order. Example:
                // sessions from 9:30 to 11:30 and from 13:00 to 15:00 map 13:10 to 120 + 10 = 130;
                // a time in the midday gap returns -1.
                DateTime mtime = Util.UnixToTime(time);
                int count = 0;
                List<TradeDayModel> tradeTime = GetTradeTimeList();
                for (int i = 0; i < tradeTime.Count; i++)
                {
                    TradeDayModel day = tradeTime[i];
                    // Both session ends are inclusive, so a time on a boundary maps into the
                    // earlier session.
                    if (day.EndTime >= mtime && day.StartTime <= mtime)
                    {
                        index = count + (int)mtime.Subtract(day.StartTime).TotalMinutes;
                        break;
                    }
                    count = count + (int)(day.EndTime - day.StartTime).TotalMinutes;
                }
            }
            return index;
        }
        /// <summary>
        /// K线价格转Y坐标
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public float ValueToY(decimal value)
        {
            decimal y = 0;
            // -1 on either bound turns the conversion off, as does a range that is flat or
            // inverted, and y is then 0. Example: Height 300, bottomOffSet 10, top 0, MinValue 0,
            // Rate 10 and value 13 give 300 - 10 - 130 = 160.
            if (this.MinValue != -1 && this.MaxValue != -1)
            {
                if (this.MaxValue > this.MinValue)
                {
                    y = (decimal)Height - BottomOffSet - (value - MinValue) * Rate + top;
                }
            }
            return (float)y;
        }
        /// <summary>
        /// Y坐标转换成K线价格
        /// </summary>
        /// <param name="y"></param>
        /// <param name="isSucc">是否转换成功</param>
        /// <returns></returns>
        public decimal YToValue(float y, ref bool isSucc)
        {
            decimal value = 0;
            try
            {
                // isSucc is set true up front, so it stays true when the range or Rate gives no
                // scale and 0 is returned; only an exception, such as a float too large for
                // decimal, sets it false. Example: y 160 with the values above gives 130 / 10 + 0
                // = 13.
                isSucc = true;
                if (MaxValue > MinValue)
                {
                    if (Rate != 0)
                    {
                        value = ((decimal)(Height - BottomOffSet - y + top)) / Rate + MinValue;
                    }
                }
            }
            catch
            {
                isSucc = false;
            }
            return value;
        }

        /// <summary>
        /// Label colours for the intraday rows in DrawBorder: red above the reference close, green
        /// below it and for sub-pane values.
        /// </summary>
        private Color red = Color.FromArgb(176, 0, 0);
        private Color white = Color.White;
        private Color green = Color.FromArgb(192, 192, 0);

        /// <summary>
        /// 绘制边框
        /// </summary>
        /// <param name="g"></param>
        public void DrawBorderOld(System.Drawing.Graphics g)
        {
            // The outer rectangle spans from x 0 across the left margin, the plot and the right
            // axis strip; the inner one frames the plot itself.
            g.DrawRectangle(new Pen(globalSingleton.SysSettingColor.SectionBorderColor, 1), new Rectangle(0, top, width + left + right, (int)height));
            g.DrawRectangle(new Pen(globalSingleton.SysSettingColor.SectionBorderColor, 1), new Rectangle(left, top, width, (int)height));

            float y = top + headHight;
            float yEnd = top + height;
            // xStartLeft is the plot's right edge and xStartRight its left edge. Labels are
            // written just right of xStartLeft, and the ticks point outward from both edges.
            int xStartLeft = left + width;
            int xStartRight = left;
            Pen gridPen = new Pen(globalSingleton.SysSettingColor.GridColor, 1);//表格
            gridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            // Custom dash of 1 px drawn and 3 px gap, used for the grid lines.
            gridPen.DashPattern = new float[] { 1, 3 };
            // Without a Product, only the frames and the intraday vertical grid are drawn; a
            // reference close of 0 or less has the same result.
            if (Product != null)
            {

                decimal close = tw_close == 0 ? Product.IPOPrice : tw_close;
                if (close > 0)
                {
                    if (!IsMinitue)
                    {
                        // Candlestick ticks are placed every 10 px below the header. Every 100 px
                        // there is a long tick, a grid line and a value label, every 50 px a
                        // medium tick and a grid line, and short ticks in between. Example: with
                        // the header ending at y 20, grid lines fall at 20, 70, 120 and so on;
                        // labels appear at 120, 220 and so on, and the line at 20 is not labelled.
                        for (float i = y; i < yEnd; i += 10)
                        {
                            float yRoute = i - y;
                            // yRoute is a whole number of pixels measured from the header, so the
                            // exact float modulo tests hold.
                            if ((yRoute % 100) == 0)
                            {
                                g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartLeft, i), new PointF(xStartLeft + 5, i));
                                g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartRight, i), new PointF(xStartRight - 5, i));
                                g.DrawLine(gridPen, new PointF(xStartLeft, i), new PointF(xStartRight, i));
                                bool converted = false;
                                // The tick's y is truncated to whole pixels before it is turned
                                // into a value with the current Rate.
                                decimal value = YToValue((int)i, ref converted);
                                if (converted)
                                {
                                    if (i != y)
                                    {
                                        g.DrawString(value.ToString(getFormat()), new Font("宋体", 9), new SolidBrush(globalSingleton.SysSettingColor.GridColor), new PointF(xStartLeft + 5, i - 5));
                                    }
                                }
                            }
                            else if ((yRoute % 50) == 0)
                            {
                                g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartLeft, i), new PointF(xStartLeft + 3, i));
                                g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartRight, i), new PointF(xStartRight - 3, i));
                                g.DrawLine(gridPen, new PointF(xStartLeft, i), new PointF(xStartRight, i));
                            }
                            else
                            {
                                g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor), new PointF(xStartLeft, i), new PointF(xStartLeft + 2, i));
                                g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor), new PointF(xStartRight, i), new PointF(xStartRight - 2, i));
                            }
                        }
                    }
                    else if (IsMain)
                    {
                        // The intraday main pane of this layout draws the close line first and
                        // then steps GridHeight up to the header and down to the bottom from it,
                        // so the rows stay aligned to the close wherever it falls.
                        float closeY = ValueToY(close);
                        g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartLeft, closeY), new PointF(xStartRight, closeY));
                        g.DrawString(close.ToString(getFormat()), new Font("宋体", 9), new SolidBrush(globalSingleton.SysSettingColor.GridColor), new PointF(xStartLeft + 5, closeY - 5));
                        g.DrawString("0.00%", new Font("宋体", 9), new SolidBrush(globalSingleton.SysSettingColor.GridColor), new PointF(xStartRight - 50, closeY - 5));
                        for (float i = closeY; i >= y; i -= GridHeight)
                        {
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartLeft, i), new PointF(xStartLeft + 5, i));
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartRight, i), new PointF(xStartRight - 5, i));
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, (float).5), new PointF(xStartLeft, i), new PointF(xStartRight, i));
                            bool converted = false;
                            decimal value = YToValue((int)i, ref converted);
                            if (converted)
                            {
                                // Labels closer than 5 px to the top are skipped so they do not
                                // clip at the header.
                                if (i > y + 5)
                                {
                                    g.DrawString(value.ToString(getFormat()), new Font("宋体", 9), new SolidBrush(globalSingleton.SysSettingColor.UpKlineColor), new PointF(xStartLeft + 5, i - 5));
                                     // The percent is relative to the reference close, which the
                                     // close > 0 test keeps from being zero. Rows above the close
                                     // use UpKlineColor and rows below it DownKLineColor.
                                     g.DrawString(((value - close) / close).ToString("0.00%"), new Font("宋体", 9), new SolidBrush(globalSingleton.SysSettingColor.UpKlineColor), new PointF(xStartRight - 50, i - 5));
                                }
                            }
                        }
                        for (float i = closeY; i <= yEnd; i += GridHeight)
                        {
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartLeft, i), new PointF(xStartLeft + 5, i));
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartRight, i), new PointF(xStartRight - 5, i));
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, (float).5), new PointF(xStartLeft, i), new PointF(xStartRight, i));
                            bool converted = false;
                            decimal value = YToValue((int)i, ref converted);
                            if (converted)
                            {
                                // A row that falls exactly on the bottom edge gets no label.
                                if (i != yEnd)
                                {
                                    g.DrawString(value.ToString(getFormat()), new Font("宋体", 9), new SolidBrush(globalSingleton.SysSettingColor.DownKLineColor), new PointF(xStartLeft + 5, i - 5));
                                     g.DrawString(((value - close) / close).ToString("0.00%"), new Font("宋体", 9), new SolidBrush(globalSingleton.SysSettingColor.DownKLineColor), new PointF(xStartRight - 50, i - 5));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Intraday sub-panes draw rows from the header down every GridHeight and
                        // label all rows except one lying exactly on either edge.
                        for (float i = y; i < yEnd; i += GridHeight)
                        {
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartLeft, i), new PointF(xStartLeft + 5, i));
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, 2), new PointF(xStartRight, i), new PointF(xStartRight - 5, i));
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.GridColor, (float).5), new PointF(xStartLeft, i), new PointF(xStartRight, i));
                            bool converted = false;
                            decimal value = YToValue((int)i, ref converted);
                            if (converted)
                            {
                                if (i != y && i != yEnd)
                                {
                                    g.DrawString(value.ToString(getFormat()), new Font("宋体", 9), new SolidBrush(globalSingleton.SysSettingColor.DownKLineColor), new PointF(xStartLeft + 5, i - 5));
                                }
                            }
                        }
                    }
                }
            }
            if (IsMinitue)
            {
                // Intraday vertical grid lines are drawn every 30 minutes of bar width.
                float gridStep = 30 * AllKWidth;
                for (float i = left; i < (width + left); i += gridStep)
                {
                    g.DrawLine(gridPen, new PointF(i, top), new PointF(i, top + height));
                }
            }
        }


        /// <summary>
        /// 绘制边框
        /// </summary>
        /// <param name="g"></param>
        public void DrawBorder(System.Drawing.Graphics g)
        {
            // Intraday panes get the newer layout here, and candlestick panes fall back to
            // DrawBorderOld.
            Font font = new Font("宋体", 9);
            if (IsMinitue)
            {
                g.DrawRectangle(new Pen(globalSingleton.SysSettingColor.SectionBorderColor, 1), new Rectangle(left, top, width, (int)height));
                if (IsMain)
                {
                    // The close line is drawn at the vertical middle. This matches ValueToY of the
                    // close only when topOffSet equals bottomOffSet, because ComputeRate centres
                    // the close in the usable height, which puts it at (height + topOffSet -
                    // bottomOffSet) / 2 + top.
                    float closeY = height / 2f + top;
                    float yRate = (height - topOffSet - bottomOffSet) / 14f;
                    // Product must be set here. Labels are shown only when the reference price is
                    // positive, which also avoids dividing by zero in the percent labels.
                    decimal close = tw_close == 0 ? Product.IPOPrice : tw_close;
                    if (close > 0)
                    {
                        // Row labels are stepped in price, one fourteenth of the range per row,
                        // rather than read back through YToValue. Example: a range of 9.65 to
                        // 10.35 gives 0.05, so the rows above a close of 10 read 10.05, 10.10 and
                        // so on, marked 0.50%, 1.00%.
                        decimal rowStep = (MaxValue - MinValue) / 14;
                        g.DrawLine(new Pen(globalSingleton.SysSettingColor.SectionBorderColor,2), new PointF(left, closeY), new PointF(width + left, closeY));
                        string word = close.ToString("0.00");
                        SizeF size = g.MeasureString(word, font);
                        g.DrawString(word, font, new SolidBrush(Color.White), new PointF(left - size.Width - 2, closeY - size.Height / 2));
                        g.DrawString("0.00%", font, new SolidBrush(Color.White), new PointF(left + width + 2, closeY - size.Height / 2));
                        decimal rowPrice = close + rowStep;
                        // Rows go up from one step above the close while they stay at or below
                        // top, and down while they stay above the bottom edge; the price moves by
                        // rowStep per row in each direction.
                        for (float i = closeY - yRate; i >= top; i -= yRate)
                        {
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.SectionBorderColor,0.8f), new PointF(left, i), new PointF(width + left, i));
                            word = rowPrice.ToString("0.00");
                            size = g.MeasureString(word, font);
                            g.DrawString(word, font, new SolidBrush(red), new PointF(left - size.Width - 2, i - size.Height / 2));
                            g.DrawString(((rowPrice - close) / close).ToString("0.00%"), font, new SolidBrush(red), new PointF(left + width + 2, i - size.Height / 2));
                            rowPrice += rowStep;
                        }
                        rowPrice = close - rowStep;
                        for (float i = closeY + yRate; i < top + height; i += yRate)
                        {
                            g.DrawLine(new Pen(globalSingleton.SysSettingColor.SectionBorderColor, 0.8f), new PointF(left, i), new PointF(width + left, i));
                            word = rowPrice.ToString("0.00");
                            size = g.MeasureString(word, font);
                            g.DrawString(word, font, new SolidBrush(green), new PointF(left - size.Width - 2, i - size.Height / 2));
                            // Rows below the close are labelled with the size of the drop, shown
                            // as a positive percent.
                            g.DrawString(((rowPrice - close) / close * -1).ToString("0.00%"), font, new SolidBrush(green), new PointF(left + width + 2, i - size.Height / 2));
                            rowPrice -= rowStep;
                        }

                    }
                }
                else
                {
                    // Sub-panes get 7 rows, each labelled with the truncated integer value at that
                    // y.
                    float yRate = (height - topOffSet - bottomOffSet) / 7;
                    bool converted = false;
                    //顶线
                    g.DrawLine(new Pen(globalSingleton.SysSettingColor.SectionBorderColor,2), new PointF(left,top),new PointF(left + width,top));
                    // Rows start at top itself, so the first label shows the value at the pane's
                    // top edge. That value lies above MaxValue by the worth of topOffSet plus
                    // headHight pixels.
                    for (float i = top; i < (top + height); i += yRate)
                    {
                        int value = (int)YToValue(i, ref converted);
                        g.DrawLine(new Pen(globalSingleton.SysSettingColor.SectionBorderColor, 0.8f), new PointF(left, i), new PointF(left + width, i));
                        string word = value.ToString();
                        SizeF size = g.MeasureString(word, font);
                        g.DrawString(word, font, new SolidBrush(green), new PointF(left - size.Width - 2, i - size.Height / 2));
                        g.DrawString(word, font, new SolidBrush(green), new PointF(left + width + 2, i - size.Height / 2));
                    }
                }


                Pen gridPen = new Pen(globalSingleton.SysSettingColor.GridColor, 1);//表格
                gridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                gridPen.DashPattern = new float[] { 1, 3 };
                // Vertical grid every 30 minute slots, starting from the plot's left edge.
                float gridStep = AllKWidth * 30;
                for (float i = left; i < (width + left); i += gridStep)
                {
                    g.DrawLine(gridPen, new PointF(i, top), new PointF(i, top + height));
                }
            }
            else
            {
                DrawBorderOld(g);
            }
        }
        /// <summary>
        /// 获取显示的格式
        /// </summary>
        /// <returns></returns>
        private string getFormat()
        {
            // Builds "0" followed by a point and one zero per decimal place: decimalPlace 3 gives
            // "0.000", and 0 or less gives "0".
            string format = "0";
            if (decimalPlace > 0)
            {
                format += ".";
                for (int i = 0; i < decimalPlace; i++)
                {
                    format = format + "0";
                }
            }
            return format;
        }
        /// <summary>
        /// 绘制选中的线
        /// </summary>
        /// <param name="g"></param>
        public void DrawSelected(System.Drawing.Graphics g)
        {
            // Only candlestick panes show the selection frame. It sits in the right axis strip,
            // inset by 1 px.
            if (Selected)
            {
                if (!IsMinitue)
                {
                    g.DrawRectangle(new Pen(globalSingleton.SysSettingColor.GridColor, 1), new Rectangle(width + left + 1, top + 1, right, (int)height - 2));
                }
            }
        }
        /// <summary>
        /// Draws the crosshair and asks each chart to write its values for the bar under crossX.
        /// The price tip is shown only while crossY is strictly inside the pane.
        /// </summary>
        public void DrawCross(System.Drawing.Graphics g, int crossX, int crossY, bool isCross)
        {
            Pen cross = new Pen(globalSingleton.SysSettingColor.CrossColor);
            if (isCross)
            {
                // The vertical cross line starts below the header band.
                g.DrawLine(cross, new Point(crossX, top + headHight), new PointF(crossX, top + height));
            }
            if (!IsMinitue)
            {
                // start is the absolute index of the first visible bar, as in XToTime.
                int start = KLineCollection.Count - ShowKNum - SkipNum;
                start = (start > 0) ? start : 0;

                // The index is clamped to the visible range so DrawWord always gets an existing
                // bar when there are bars.
                int index = XToIndex(crossX) + start;
                if (index < start)
                {
                    index = start;
                }
                else if (index >= KLineCollection.Count)
                {
                    index = KLineCollection.Count - 1;
                }
                // WordLeftOffset is reset to left before each DrawWord pass.
                WordLeftOffset = left;
                foreach (ChartBase chart in ChartList)
                {
                    chart.DrawWord(g, index);
                }
                // The horizontal line and the value tip are drawn only while crossY lies strictly
                // between top and top + height, and only when isCross is set; the chart values are
                // written either way.
                if (crossY > top && crossY < (top + height))
                {
                    if (isCross)
                    {
                        g.DrawLine(cross, new Point(left, crossY), new Point(width + left, crossY));
                        // The tip is a 50 x 20 box just right of the plot and centred on crossY;
                        // its text is the value at crossY, formatted with getFormat.
                        g.FillRectangle(new SolidBrush(globalSingleton.SysSettingColor.CrossTipBgColor), new RectangleF(Width + left + 5, crossY - 10, 50, 20));
                        bool success = false;
                        decimal value = YToValue(crossY, ref success);
                        if (success)
                        {
                            g.DrawString(value.ToString(getFormat()), new Font("宋体", 9), new SolidBrush(globalSingleton.SysSettingColor.CrossTipColor), new PointF(Width + left + 6, crossY - 6));
                        }
                    }
                }
            }
            else
            {
                // The intraday bar is found by matching its exact minute time. With no match it
                // falls back to the latest bar.
                int time = XToTime(crossX);
                int currentIndex = KLineCollection.Count - 1;
                // The search covers the whole list, starting from the oldest bar.
                for (int i = 0; i < KLineCollection.Count; i++)
                {
                    if (KLineCollection[i].time == time)
                    {
                        currentIndex = i;
                        break;
                    }
                }
                WordLeftOffset = left;
                foreach (ChartBase chart in ChartList)
                {
                    chart.DrawWord(g, currentIndex);
                }
                if (crossY > top && crossY < (top + height))
                {
                    if (isCross)
                    {
                        g.DrawLine(cross, new Point(left, crossY), new Point(width + left, crossY));
                        g.FillRectangle(new SolidBrush(globalSingleton.SysSettingColor.CrossTipBgColor), new RectangleF(Width + left + 5, crossY - 10, 50, 20));
                        bool success = false;
                        decimal value = YToValue(crossY, ref success);
                        if (success)
                        {
                            g.DrawString(value.ToString(getFormat()), new Font("宋体", 9), new SolidBrush(globalSingleton.SysSettingColor.CrossTipColor), new PointF(Width + left + 6, crossY - 6));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Charts are painted first, in list order, and the drawn lines are painted on top of them.
        /// </summary>
        public void Draw(System.Drawing.Graphics g)
        {
            //draw chart
            foreach (ChartBase chart in ChartList)
            {
                chart.Draw(g);
            }
            //draw manual line
            foreach (DrawLineBase draw in DrawLineList)
            {
                // Each line is clipped to the plot rectangle, so a line running past the pane is
                // cut at its edge. The clip is reset after each line so that later drawing is not
                // limited.
                g.SetClip(new Rectangle(left, top, width, (int)height));
                draw.Draw(g);
                g.ResetClip();
            }
        }


        #region 提示框
        /// <summary>
        /// Size of the price note box in pixels. PaintPriceNote also uses the width to decide when
        /// to flip the box.
        /// </summary>
        private int priceNoteWidth = 138;
        private int priceNoteHeigh = 200;

        /// <summary>
        /// K线提示
        /// </summary>
        /// <param name="g"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void DrawPriceNote(System.Drawing.Graphics g, int x, int y)
        {
            // The note needs the main pane and a typed KChart, so AddChart must have added a chart
            // named kchart.
            if (IsMain && KChart != null)
            {
                bool converted = false;
                int start = KLineCollection.Count - ShowKNum - skipNum;
                start = (start > 0) ? start : 0;
                int index = XToIndex(x) + start;
                // A 4 px band around the cursor is turned into values; y - 2 is higher on screen
                // and so gives the larger value. The bar is hit when that band overlaps its Low to
                // High range. Example: Rate 10 and the cursor at value 12.5 give 12.7 to 12.3,
                // which hits a bar spanning 11 to 12.5.
                decimal valueHight = YToValue(y - 2, ref converted);
                decimal valueLow = YToValue(y + 2, ref converted);
                if (converted)
                {
                    // index is absolute (slot plus start); the range check rejects slots past the
                    // last bar.
                    if (index >= 0 && index < KLineCollection.Count)
                    {
                        MatchServer.Model.KLineModel kline = KLineCollection[index];
                        MatchServer.Model.KLineModel lastKline = null;
                        // The first bar has no predecessor, so lastKline stays null.
                        if (index > 0)
                        {
                            lastKline = KLineCollection[index - 1];
                        }
                        if (valueHight >= kline.Low && valueLow <= kline.High)
                        {
                            PaintPriceNote(g, x, y, kline, lastKline);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Height of the coloured title strip of the note and the vertical step between its rows.
        /// The first row is at 17 + 8 = 25 px and the eighth at 25 + 7 * 22 = 179 px, inside the
        /// 200 px box.
        /// </summary>
        private int priceNoteHead = 17;
        private int wordOff = 22;
        /// <summary>
        /// 绘制K线提示
        /// </summary>
        /// <param name="g"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="kline"></param>
        /// <param name="lastKline"></param>
        private void PaintPriceNote(System.Drawing.Graphics g, int x, int y, MatchServer.Model.KLineModel kline, MatchServer.Model.KLineModel lastKline)
        {
            bool isLeft = true;
            // The note flips to the left of the cursor when it would come within 30 px of the
            // right edge.
            if (x + priceNoteWidth + 30 > left + width)
            {
                // Example: left 50, width 600 and x 500 give 500 + 138 + 30 = 668 > 650, so the
                // box starts at 500 - 138 = 362 and ends at the cursor.
                isLeft = false;
            }
            // On the right side the box starts 5 px past the cursor, and its top is at the
            // cursor's y.
            int pX = x + 5;
            int pY = y;
            if (!isLeft)
            {
                pX = x - priceNoteWidth;
            }
            Color normalColor = Color.FromArgb(41, 115, 216);
            g.DrawRectangle(new Pen(normalColor), new Rectangle(pX, pY, priceNoteWidth, priceNoteHeigh));
            g.FillRectangle(new SolidBrush(normalColor), new Rectangle(pX, pY, priceNoteWidth, priceNoteHead));
            DateTime dateTemp = Util.UnixToTime(kline.time);
            // The date format follows the global period index, not this pane's PeriodIndex.
            g.DrawString(dateTemp.ToString(TimeFormat(globalSingleton.CurrentPeroidIndex)), new Font("宋体", 9), new SolidBrush(Color.White), new PointF(pX + 2, pY + 3));
            // The body is filled black inside the 1 px frame, below the title strip.
            g.FillRectangle(new SolidBrush(Color.Black), new Rectangle(pX + 1, pY + priceNoteHead + 1, priceNoteWidth - 2, priceNoteHeigh - priceNoteHead - 2));

            // isUp decides the colour of every value in the note, and a close equal to the open
            // counts as up.
            bool isUp = kline.Close >= kline.Open;
            int nY = pY + priceNoteHead + 8;
            PaintPriceWord(g, "开盘价", kline.Open.ToString("0.00"), isUp, pX, nY);
            nY += wordOff;
            PaintPriceWord(g, "最高价", kline.High.ToString("0.00"), isUp, pX, nY);
            nY += wordOff;
            PaintPriceWord(g, "最低价", kline.Low.ToString("0.00"), isUp, pX, nY);
            nY += wordOff;
            PaintPriceWord(g, "收盘价", kline.Close.ToString("0.00"), isUp, pX, nY);
            nY += wordOff;
            PaintPriceWord(g, "成交量", kline.Volume.ToString(), isUp, pX, nY);
            nY += wordOff;

            // The change is measured against the previous bar's close. The first bar has no
            // previous bar, so it uses the IPO price, and a reference of 0 shows "-".
            decimal lastClose = Product.IPOPrice;
            if (lastKline != null)
            {
                lastClose = lastKline.Close;
            }
            string disChange = lastClose != 0 ? ((kline.Close - lastClose) / lastClose).ToString("0.00%") : "-";

            PaintPriceWord(g, "涨跌", disChange, isUp, pX, nY);
            nY += wordOff;
            // Amplitude is the range divided by the low: a high of 11 and a low of 10 give 10.00%,
            // and a low of 0 shows "-".
            string zhengFu = kline.Low == 0 ? "-" : ((kline.High - kline.Low) / kline.Low).ToString("0.00%");
            PaintPriceWord(g, "振幅", zhengFu, isUp, pX, nY);
            nY += wordOff;
            string huanShou = "尚未流通";
            // Turnover is volume divided by HasPostCount. When that count is 0 or less, the
            // placeholder text is kept.
            if (Product.HasPostCount > 0)
            {
                // Example: volume 5,000 with HasPostCount 1,000,000 gives 0.50%.
                decimal turnover = (decimal)kline.Volume / (decimal)Product.HasPostCount;
                huanShou = turnover.ToString("0.00%");
            }
            PaintPriceWord(g, "换手率", huanShou, isUp, pX, nY);
        }

        /// <summary>
        /// 绘制K线提示文字
        /// </summary>
        /// <param name="g"></param>
        /// <param name="wordTitle"></param>
        /// <param name="word"></param>
        /// <param name="isUp"></param>
        /// <param name="startX"></param>
        /// <param name="nY"></param>
        private void PaintPriceWord(System.Drawing.Graphics g, string wordTitle, string word, bool isUp, int startX, int nY)
        {
            Color whiteColor = Color.FromArgb(204, 225, 225);
            // The title is drawn at the left. The value is right-aligned by measuring it and
            // subtracting its width from the box's right edge, and it is red for up bars and
            // bright green for down bars.
            g.DrawString(wordTitle, new Font("宋体", 11), new SolidBrush(whiteColor), new PointF(startX + 2, nY));
            SizeF size = g.MeasureString(word, new Font("宋体", 11));
            g.DrawString(word, new Font("宋体", 11), isUp ? new SolidBrush(Color.Red) : new SolidBrush(Color.FromArgb(0, 255, 25)), new PointF(startX + priceNoteWidth - size.Width, nY));
        }


        /// <summary>
        /// pIndex must be 0 to 8, otherwise indexing the array throws. Indexes 0 to 5 show date and
        /// time, and 6 to 8 show the date only.
        /// </summary>
        private string TimeFormat(int pIndex)
        {
            string[] formats = new string[]{
                "MM月dd日 HH:mm",
                "MM月dd日 HH:mm",
                "MM月dd日 HH:mm",
                "MM月dd日 HH:mm",
                "MM月dd日 HH:mm",
                "MM月dd HH:mm",
                "yy年MM月dd日",
                "yy年MM月dd日",
                "yy年MM月dd日",
   };
            return formats[pIndex];
        }
        /// <summary>
        /// 鼠标是否在K线上
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool IsOnKLine(int x, int y, out bool isLast, out int selectTime)
        {
            // Uses the same ±2 px hit test as DrawPriceNote. selectTime is the time of the hit
            // bar, and isLast is true only for the newest bar of the whole list, not merely the
            // last visible one; on a miss the outputs stay at false and 0.
            bool success = false;
            isLast = false;
            selectTime = 0;

            if (IsMain && KChart != null)
            {
                bool converted = false;
                int start = KLineCollection.Count - ShowKNum - skipNum;
                start = (start > 0) ? start : 0;
                int index = XToIndex(x) + start;
                decimal valueHight = YToValue(y - 2, ref converted);
                decimal valueLow = YToValue(y + 2, ref converted);
                if (converted)
                {
                    if (index >= 0 && index < KLineCollection.Count)
                    {
                        MatchServer.Model.KLineModel kline = KLineCollection[index];
                        if (valueHight >= kline.Low && valueLow <= kline.High)
                        {
                            success = true;
                            selectTime = kline.time;
                            if (index == KLineCollection.Count - 1)
                            {
                                isLast = true;
                            }
                        }
                    }
                }
            }
            return success;
        }
        #endregion
    }
}
