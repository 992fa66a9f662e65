/*
 * Base class for a chart section that plots indicator values over the candles of its Parent
 * Section. A subclass fills ComputeList with one dictionary of named values per candle and
 * DrawTypeCollection with the draw types for each candle. ComputeMaxMin widens Parent's value
 * range over the visible window, ComputeDraw turns the values into pixel positions in
 * DrawLineCollection, and Draw hands each point with its predecessor to DrawFactory and keeps the
 * click regions it returns. HitTest only sees the regions of the last Draw, and DrawWord writes
 * the legend for one index of DrawWordCollection. Drawing state is guarded by drawLock, while
 * parameters and results have their own locks.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using MatchServer.Model;
using MatchTrader.Frame.Core;
using System;

namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 图基类
    /// </summary>
    public class ChartBase
    {
        /// <summary>
        /// Supplies the grid color for the horizontal lines and their labels.
        /// </summary>
        GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();

        /// <summary>
        /// 参数锁
        /// </summary>
        private object parameterLock = new object();

        /// <summary>
        /// 结果锁
        /// </summary>
        private object resultLock = new object();

        /// <summary>
        /// 绘制锁
        /// </summary>
        protected object drawLock = new object();

        /// <summary>
        /// 精度
        /// </summary>
        public virtual int DecimalPlace { get; set; }

        /// <summary>
        /// 参数表
        /// </summary>
        protected List<Parameter> _ParameterList = new List<Parameter>();

        /// <summary>
        /// 参数列表
        /// </summary>
        public List<Parameter> ParameterList
        {
            get
            {
                List<Parameter> myList = new List<Parameter>();
                // Returns a new list holding the same Parameter objects, so adding or removing
                // items does not affect the chart, while changing a Parameter does.
                lock (parameterLock)
                {
                    foreach (Parameter myParam in _ParameterList)
                    {
                        myList.Add(myParam);
                    }
                }
                return myList;
            }
            set
            {
                // Stores the caller's list itself, not a copy, so later changes the caller makes
                // to that list reach _ParameterList without taking the lock.
                lock (parameterLock)
                {
                    _ParameterList = value;
                }
            }
        }

        /// <summary>
        /// 最小主值
        /// </summary>
        protected decimal _MinMinValue = 0.0m;

        /// <summary>
        /// 最大最小值差值
        /// </summary>
        protected decimal _MaxMinStep = 0.01m;

        /// <summary>
        /// 结果列表
        /// </summary>
        protected List<OutResult> _ResultList = new List<OutResult>();
        /// <summary>
        /// 结果列表
        /// </summary>
        public List<OutResult> ResultList
        {
            get
            {
                List<OutResult> myList = new List<OutResult>();
                // Same copy rule as ParameterList: a new list of the same OutResult objects, and
                // the setter keeps the caller's list.
                lock (resultLock)
                {
                    foreach (OutResult myResult in _ResultList)
                    {
                        myList.Add(myResult);
                    }
                }
                return myList;
            }
            set
            {
                lock (resultLock)
                {
                    _ResultList = value;
                }
            }
        }

        /// <summary>
        /// 计算列表
        /// </summary>
        protected List<Dictionary<string, decimal>> ComputeList =
            new List<Dictionary<string, decimal>>();

        /// <summary>
        /// 是否是主图
        /// </summary>
        public bool IsMainSection { get; set; }

        /// <summary>
        /// 0点的Y坐标
        /// </summary>
        public float ZeroY { get; set; }

        /// <summary>
        /// 绘制类型
        /// </summary>
        protected List<List<DrawTypeModel>> DrawTypeCollection =
            new List<List<DrawTypeModel>>();

        /// <summary>
        /// 绘制线系的模型
        /// </summary>
        protected List<DrawLineModel> DrawLineCollection =
            new List<DrawLineModel>();

        /// <summary>
        /// 绘制字系的模型
        /// </summary>
        protected List<List<DrawWordModel>> DrawWordCollection =
            new List<List<DrawWordModel>>();

        /// <summary>
        /// 横线值列表
        /// </summary>
        protected List<decimal> HLineCollection = new List<decimal>();

        /// <summary>
        /// 绘制的横线列表
        /// </summary>
        protected List<float> DrawHLineCollection =
            new List<float>();

        /// <summary>
        /// 绘制的点击响应点
        /// </summary>
        protected List<Region> RegionCollection =
            new List<Region>();

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// 父级定义
        /// </summary>
        public Section Parent { get; set; }

        /// <summary>
        /// 被选中
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChartBase()
        {
            // InitParameter is virtual, so a subclass override runs here, before that subclass's
            // own constructor body.
            InitParameter();
        }

        /// <summary>
        /// 是否被点击到点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool HitTest(int x, int y)
        {

            lock (drawLock)
            {
                // Selected is reset first and then set by the first region that contains the
                // point; with no regions the chart ends unselected. Draw types such as
                // Draw4BrokenLine read Selected to mark points.
                Selected = false;

                foreach (var val in RegionCollection)
                {
                    Selected = val.IsVisible(new Point()
                    {
                        X = x,
                        Y = y
                    });

                    if (Selected)
                    {
                        break;
                    }
                }
            }

            return Selected;
        }

        /// <summary>
        /// 计算并标记最大值和最小值
        /// </summary>
        public void ComputeMaxMin()
        {
            lock (drawLock)
            {
                var myList = Parent.KLineCollection;

                // The visible window is the last ShowKNum candles before the SkipNum newest ones.
                // With 200 candles, ShowKNum 80 and SkipNum 10, i runs from 110 to 189 when
                // ComputeList also holds 200 entries; a negative start is clamped to 0.
                var myStart = myList.Count - Parent.ShowKNum - Parent.SkipNum;
                var myEnd = ComputeList.Count - Parent.SkipNum;

                myStart = myStart > 0 ? myStart : 0;

                // Only widens Parent.MinValue and MaxValue, never narrows them, so a range already
                // on Parent is kept and extended; the values of every key count.
                for (var i = myStart; i < myEnd; i++)
                {
                    var dic = ComputeList[i];

                    var myKeys = dic.Keys;
                    foreach (var key in myKeys)
                    {
                        Parent.MinValue = System.Math.Min(Parent.MinValue, ComputeList[i][key]);
                        Parent.MaxValue = System.Math.Max(Parent.MaxValue, ComputeList[i][key]);
                    }
                }

                //最大小拉平（2个主值相等的情况下进行拉平）
                if (Parent.MinValue > Parent.MaxValue)
                {
                    Parent.MinValue = _MinMinValue;
                }

                //最大小拉平（2个主值之间的间隔为1时进行拉平）
                if (Parent.MaxValue < Parent.MinValue ||
                    Parent.MaxValue - Parent.MinValue < _MaxMinStep)
                {
                    // With MinValue and MaxValue both 5 and the default _MaxMinStep of 0.01, the
                    // span 0 is too small, so MaxValue becomes 5.01.
                    Parent.MaxValue = Parent.MinValue + _MaxMinStep;
                }
            }
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        public void InitiDraw()
        {
            lock (drawLock)
            {
                var myList = Parent.KLineCollection;

                // Clears only the point and horizontal-line positions; RegionCollection keeps its
                // regions until the next Draw.
                DrawLineCollection.Clear();

                DrawHLineCollection.Clear();
            }
        }

        /// <summary>
        /// 转换Draw
        /// </summary>
        public virtual void ComputeDraw()
        {
            lock (drawLock)
            {
                // Recomputed on each call because it comes from Parent's value-to-pixel mapping at
                // this moment.
                ZeroY = Parent.ValueToY(0.0m);

                DrawLineCollection.Clear();

                var myList = Parent.KLineCollection;

                // Same visible window as ComputeMaxMin, so the points drawn match the values used
                // for the range.
                var myStart = myList.Count - Parent.ShowKNum - Parent.SkipNum;
                var myEnd = ComputeList.Count - Parent.SkipNum;

                myStart = myStart > 0 ? myStart : 0;

                // ComputeList and DrawTypeCollection are read at the same index; when their counts
                // differ no points are produced, but the horizontal lines below are still
                // recomputed.
                if (ComputeList.Count == DrawTypeCollection.Count)
                {
                    for (var i = myStart; i < myEnd; i++)
                    {
                        var dic = new Dictionary<string, DrawValueModel>();
                        var myKeys = ComputeList[i].Keys;

                        foreach (var key in myKeys)
                        {
                            if (!dic.ContainsKey(key))
                            {
                                dic[key] = new DrawValueModel();
                            }

                            var myValue = ComputeList[i][key];
                            dic[key].Y = (decimal)Parent.ValueToY(myValue);
                            dic[key].Value = myValue;
                        }

                        if (!Parent.IsMinitue)
                        {
                            // IndexToX receives the position inside the visible window, so the
                            // first visible candle gets index 0.
                            DrawLineCollection.Add(new DrawLineModel()
                            {
                                X = Parent.IndexToX(i - myStart),
                                ValueDictionary = dic,
                                DrawTypeCollection = DrawTypeCollection[i]
                            });
                        }
                        else
                        {
                            // Minute charts place points by candle time, reading KLineCollection
                            // at the same index as ComputeList; points whose X is 0 or less are
                            // left out.
                            var myX =Parent.TimeToX(myList[i].time);

                            if (myX > 0)
                            {
                                DrawLineCollection.Add(new DrawLineModel()
                                {
                                    X = myX,
                                    ValueDictionary = dic,
                                    DrawTypeCollection = DrawTypeCollection[i]
                                });
                            }
                        }
                    }
                }

                DrawHLineCollection.Clear();
                foreach (var val in HLineCollection)
                {
                    // Built in the same order as HLineCollection, so index j in both lists refers
                    // to the same line.
                    DrawHLineCollection.Add(Parent.ValueToY(val));
                }
            }
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public virtual void InitParameter()
        {
        }

        /// <summary>
        /// 转换参数
        /// </summary>
        public virtual void SetParameter()
        {

        }

        /// <summary>
        /// 计算绘制的值
        /// </summary>
        public virtual void Compute(int start)
        {
        }


        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="g"></param>
        public virtual void Draw(Graphics g)
        {
            lock (drawLock)
            {
                // Regions are rebuilt on every Draw, so hit tests always match the last picture.
                RegionCollection.Clear();

                for (var i = 0; i < DrawLineCollection.Count; i++)
                {
                    var myModel = DrawLineCollection[i];

                    // The first point has no predecessor: lastX is -1 and the previous dictionary
                    // is empty, so draw types that join a point to the one before draw nothing for
                    // it.
                    var myLastX = -1.0f;
                    var myLastDic = new Dictionary<string, DrawValueModel>();

                    if (i > 0)
                    {
                        myLastDic = DrawLineCollection[i - 1].ValueDictionary;
                        myLastX = DrawLineCollection[i - 1].X;
                    }

                    foreach (var drawType in myModel.DrawTypeCollection)
                    {
                        var myRegions = new List<Region>();
                        // Each draw type of the point is passed by name with the current and
                        // previous values, and the regions it returns are collected for HitTest.
                        DrawFactory.Draw(this, drawType.Name,
                            g, drawType.DrawColor,
                            myModel.X, myLastX,
                            drawType.KeyCollection,
                            myModel.ValueDictionary,
                            myLastDic, out myRegions);

                        RegionCollection.AddRange(myRegions);

                    }

                    //横线
                    var myPen = new Pen(globalSingleton.SysSettingColor.GridColor, 1);
                    // Custom dash of 1 px drawn and 3 px skipped.
                    myPen.DashStyle = DashStyle.Custom;
                    myPen.DashPattern = new float[] { 1, 3 };

                    for (var j = 0; j < DrawHLineCollection.Count; j++)
                    {
                        g.DrawLine(myPen,
                            new PointF(Parent.Left, DrawHLineCollection[j])
                            , new PointF(Parent.Left + Parent.Width, DrawHLineCollection[j]));

                        using (var myFont = new Font("宋体", 9f))
                        using (var myBrush = new SolidBrush(globalSingleton.SysSettingColor.GridColor))
                        {
                            // The label is taken from HLineCollection at the same index, written
                            // with two decimals just right of the plot and raised 5 px to centre
                            // on the line.
                            g.DrawString(HLineCollection[j].ToString("0.00"),
                                    myFont,
                                    myBrush,
                                    new PointF(Parent.Left + Parent.Width, DrawHLineCollection[j] - 5));
                        }
                    }
                    myPen.Dispose();
                }
            }
        }

        /// <summary>
        /// 绘制文字
        /// </summary>
        /// <param name="g"></param>
        public virtual void DrawWord(Graphics g,int index)
        {
            lock (drawLock)
            {
                // Clamps index into range: with 100 entries, 120 becomes 99 and -3 becomes 0. With
                // no entries index becomes -1 and nothing is drawn.
                if (index < 0)
                {
                    index = 0;
                }
                else if(index >= DrawWordCollection.Count)
                {
                    index = DrawWordCollection.Count - 1;
                }

                if (index < DrawWordCollection.Count && index >= 0)
                {
                    var myModel = DrawWordCollection[index];
                   
                    var myFontb = new Font("宋体", 9, FontStyle.Bold);
                    var myFont = new Font("宋体", 9);
                    var myWhite = new SolidBrush(Color.White);
                    g.DrawString(DisplayName + "【", myFontb, myWhite,
                        new PointF(Parent.WordLeftOffset, Parent.Top + 5));

                    // Measured with the bold font it was drawn with.
                    var mySize = g.MeasureString(DisplayName + "【", myFontb);
                    // Parent.WordLeftOffset is advanced after every piece, so later text, from
                    // this chart or another one using the same Parent, starts after it on the same
                    // row.
                    Parent.WordLeftOffset += (int)mySize.Width;

                    foreach (var KLineWord in myModel)
                    {
                        // Each value is shown as name:value with two decimals, in the color of its
                        // word model.
                        var myValue = string.Format("{0}:{1}", KLineWord.Name, KLineWord.Value.ToString("0.00"));

                        var myOffset = g.MeasureString(myValue, myFont);

                        using (var myBrush = new SolidBrush(KLineWord.DrawColor))
                        {
                            g.DrawString(myValue, myFont, myBrush,
                                new PointF(Parent.WordLeftOffset, Parent.Top + 5));
                        }

                        Parent.WordLeftOffset += (int)myOffset.Width;
                    }

                    g.DrawString("】", myFontb, myWhite,
                        new PointF(Parent.WordLeftOffset, Parent.Top + 5));
                    myWhite.Dispose();
                    myFont.Dispose();
                    myFontb.Dispose();

                    // Leaves a 10 px gap before the next legend.
                    Parent.WordLeftOffset += 10;
                }
            }
        }
    }
}
