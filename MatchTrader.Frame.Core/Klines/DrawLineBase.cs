/*
 * Base for user-drawn line tools on a chart section; each control point is stored as a time and
 * price rather than pixels, so the drawing follows zoom and scroll. AddPoint places points while
 * DrawHandle moves a trailing floating point so the tool can preview. Once all points are placed,
 * GetHandle and MoveHandle edit single points and Move drags the whole shape from a snapshot.
 * Subclasses implement Draw and may override HitTest, using the shared coordinate helpers, Far and
 * NearSegment. Parent must be set before any method that converts coordinates.
 */
using System.Collections.Generic;
using System.Drawing;
namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 画线基类：控制点按时间和价格保存，缩放、滚动后仍在原处
    /// </summary>
    public abstract class DrawLineBase
    {
        /// <summary>
        /// 控制点的感应半径（像素）
        /// </summary>
        protected const int HandleSize = 4;

        /// <summary>
        /// 已固定的点数；未完成时其后还有一个跟随鼠标的浮动点
        /// </summary>
        private int placedCount;

        /// <summary>
        /// 整体拖动开始时的控制点及累计位移
        /// </summary>
        private List<HandlePoint> moveBase;
        /// <summary>
        /// Mouse deltas summed since the current drag began; reset whenever a new snapshot is
        /// taken.
        /// </summary>
        private int moveX;
        private int moveY;

        /// <summary>
        /// 所属区域
        /// </summary>
        public Section Parent { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// 所需控制点数
        /// </summary>
        public int AllPointCount { get; set; }

        /// <summary>
        /// 控制点
        /// </summary>
        public List<HandlePoint> HandlePointList { get; private set; }

        /// <summary>
        /// 线条颜色
        /// </summary>
        public Color LineColor { get; set; }

        /// <summary>
        /// 是否延长显示
        /// </summary>
        public bool IsShowLong { get; set; }

        /// <summary>
        /// 备注文本
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        protected DrawLineBase()
        {
            HandlePointList = new List<HandlePoint>();
            LineColor = Color.White;
            Note = string.Empty;
        }

        /// <summary>
        /// 是否点中（默认：点中某个控制点）
        /// </summary>
        public virtual bool HitTest(int x, int y)
        {
            // Subclasses can widen the hit area to the line body, for example with NearSegment.
            return FindHandle(x, y) >= 0;
        }

        /// <summary>
        /// 绘制
        /// </summary>
        public abstract void Draw(Graphics g);

        /// <summary>
        /// 增加一个点，点数够了返回true
        /// </summary>
        public bool AddPoint(int x, int y)
        {
            // Clicks after completion change nothing and still report completion.
            if (placedCount >= AllPointCount)
            {
                return true;
            }
            HandlePoint point = ToPoint(x, y);
            // Trace with AllPointCount 2: the first click adds point 0 and a floating point 1;
            // DrawHandle then moves point 1; the second click overwrites point 1, raises
            // placedCount to 2 and returns true.
            if (HandlePointList.Count > placedCount)
            {
                HandlePointList[placedCount] = point;
            }
            else
            {
                HandlePointList.Add(point);
            }
            placedCount++;
            // 未完成时添加浮动点，让工具在放置过程中就能画出预览
            if (placedCount < AllPointCount)
            {
                HandlePointList.Add(ToPoint(x, y));
            }
            return placedCount >= AllPointCount;
        }

        /// <summary>
        /// 放置过程中移动浮动点
        /// </summary>
        public bool DrawHandle(int x, int y)
        {
            // Nothing to move once complete, or before the first click has created the floating
            // point.
            if (placedCount >= AllPointCount || HandlePointList.Count <= placedCount)
            {
                return false;
            }
            HandlePointList[placedCount] = ToPoint(x, y);
            return true;
        }

        /// <summary>
        /// 返回(x,y)附近控制点的索引，没有返回-1；同时作为整体拖动的起点
        /// </summary>
        public int GetHandle(int x, int y)
        {
            // Clearing the snapshot makes the next Move start from the current point positions.
            moveBase = null;
            return FindHandle(x, y);
        }

        /// <summary>
        /// 整体移动，x、y为鼠标位移（像素）
        /// </summary>
        public void Move(int x, int y)
        {
            // 位移累加后从起点重算，不会因按K线取整而丢失小的位移
            if (moveBase == null)
            {
                // The snapshot is taken on the first Move after GetHandle or MoveHandle cleared
                // it.
                moveBase = new List<HandlePoint>();
                foreach (HandlePoint p in HandlePointList)
                {
                    moveBase.Add(new HandlePoint { time = p.time, Value = p.Value });
                }
                moveX = 0;
                moveY = 0;
            }
            moveX += x;
            moveY += y;
            for (int i = 0; i < moveBase.Count && i < HandlePointList.Count; i++)
            {
                // Each point is rebuilt from its original time and price converted to pixels plus
                // the total offset, so dragging 3 px right twice ends where a single 6 px drag
                // would.
                HandlePointList[i] = ToPoint(Parent.TimeToX(moveBase[i].time) + moveX,
                    Parent.ValueToY(moveBase[i].Value) + moveY);
            }
        }

        /// <summary>
        /// 把第index个控制点移到(x,y)
        /// </summary>
        public void MoveHandle(int index, int x, int y)
        {
            if (index >= 0 && index < HandlePointList.Count)
            {
                HandlePointList[index] = ToPoint(x, y);
                // Drops the drag snapshot so a later Move starts from the edited point.
                moveBase = null;
            }
        }

        /// <summary>
        /// 修改属性
        /// </summary>
        public void ModifyProperty(Color color, bool isShowLong, string note)
        {
            LineColor = color;
            IsShowLong = isShowLong;
            Note = note;
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        public DrawProperty GetProperty()
        {
            return new DrawProperty { LineColor = LineColor, IsShowLong = IsShowLong, Note = Note };
        }

        /// <summary>
        /// 选中时在控制点上画小方块
        /// </summary>
        protected void DrawHandlePoints(Graphics g)
        {
            if (!Selected)
            {
                return;
            }
            using (SolidBrush brush = new SolidBrush(LineColor))
            {
                foreach (HandlePoint p in HandlePointList)
                {
                    // HandleSize / 2 is integer 2, so each square is 4 by 4 pixels around the
                    // point.
                    g.FillRectangle(brush, TimeToX(p.time) - HandleSize / 2,
                        Parent.ValueToY(p.Value) - HandleSize / 2, HandleSize, HandleSize);
                }
            }
        }

        /// <summary>
        /// 时间所在K线的索引（在全部K线中，含已滚出屏幕的）；没有该时间时取其后的第一根
        /// </summary>
        protected int TimeToBar(int time)
        {
            List<MatchServer.Model.KLineModel> list = Parent.KLineCollection;
            // Takes the first bar at or after the time; when none exists it takes the last bar, so
            // a time beyond the data maps to the newest bar.
            int index = list.FindIndex(k => k.time >= time);
            return index >= 0 ? index : list.Count - 1;
        }

        /// <summary>
        /// K线索引转X坐标（索引可在屏幕外，和Section.TimeToX同一算法）
        /// </summary>
        protected float BarToX(int index)
        {
            // Example: 100 bars, ShowKNum 50, SkipNum 10 give first visible bar 40; bar 45 sits 5
            // slots of KWidth + KSpace right of the offsets, plus half a bar width to reach its
            // centre, and bars before 40 get negative slots off screen.
            int start = System.Math.Max(0, Parent.KLineCollection.Count - Parent.ShowKNum - Parent.SkipNum);
            return (index - start) * (Parent.KWidth + Parent.KSpace) + Parent.LeftOffSet + Parent.Left + Parent.KWidth / 2;
        }

        /// <summary>
        /// 时间转X坐标：K线图按全部K线算，点滚出屏幕后线仍在原处；分时用Section.TimeToX
        /// </summary>
        protected float TimeToX(int time)
        {
            // Minute charts and an empty collection use the section's own conversion, which also
            // keeps TimeToBar from returning -1 here.
            if (Parent.IsMinitue || Parent.KLineCollection.Count == 0)
            {
                return Parent.TimeToX(time);
            }
            return BarToX(TimeToBar(time));
        }

        /// <summary>
        /// 控制点的屏幕坐标
        /// </summary>
        protected PointF ToScreen(HandlePoint p)
        {
            // Gives subclasses the same scroll-aware x as the handle squares and hit tests.
            return new PointF(TimeToX(p.time), Parent.ValueToY(p.Value));
        }

        /// <summary>
        /// 画笔：选中时加粗
        /// </summary>
        protected Pen CreatePen()
        {
            // Returns a new Pen on each call, which the caller should dispose.
            return new Pen(LineColor, Selected ? 2 : 1);
        }

        /// <summary>
        /// 从a经b延长到区域之外的点（a、b重合时返回b）
        /// </summary>
        protected PointF Far(PointF a, PointF b)
        {
            float dx = b.X - a.X;
            float dy = b.Y - a.Y;
            double len = System.Math.Sqrt(dx * dx + dy * dy);
            // Points less than half a pixel apart give no direction, so b itself is returned.
            if (len < 0.5)
            {
                return b;
            }
            // Scales the a-to-b vector so the end lies at least 2 * (Width + Height) pixels from
            // a; e.g. width plus height 500 and length 100 give k = 10, and k never drops below 1,
            // so the result never falls short of b.
            float k = (float)System.Math.Max(1, 2 * (Parent.Width + Parent.Height) / len);
            return new PointF(a.X + dx * k, a.Y + dy * k);
        }

        /// <summary>
        /// (x,y)到线段ab的距离是否在感应半径内
        /// </summary>
        protected static bool NearSegment(int x, int y, PointF a, PointF b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double len2 = dx * dx + dy * dy;
            // t is the projection of (x, y) onto ab as a fraction of its length; a zero-length
            // segment uses t = 0 and measures to a.
            double t = len2 == 0 ? 0 : ((x - a.X) * dx + (y - a.Y) * dy) / len2;
            // Clamping to 0..1 measures to the nearest endpoint when the projection falls outside
            // the segment.
            t = System.Math.Max(0, System.Math.Min(1, t));
            double ex = a.X + t * dx - x;
            double ey = a.Y + t * dy - y;
            // Squared distances are compared, so the 4 px radius needs no square root.
            return ex * ex + ey * ey <= HandleSize * HandleSize;
        }

        /// <summary>
        /// 查找(x,y)附近的控制点
        /// </summary>
        private int FindHandle(int x, int y)
        {
            for (int i = 0; i < HandlePointList.Count; i++)
            {
                HandlePoint p = HandlePointList[i];
                // A square box of ±4 px on each axis; when points overlap, the first one in list
                // order wins.
                if (System.Math.Abs(TimeToX(p.time) - x) <= HandleSize &&
                    System.Math.Abs(Parent.ValueToY(p.Value) - y) <= HandleSize)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 屏幕坐标转控制点（时间、价格）
        /// </summary>
        private HandlePoint ToPoint(int x, float y)
        {
            bool isSucc = false;
            return new HandlePoint { time = Parent.XToTime(x), Value = Parent.YToValue(y, ref isSucc) };
        }
    }
}
