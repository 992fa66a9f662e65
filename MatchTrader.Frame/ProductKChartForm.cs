/*
 * Draws a K-line chart for the current product and period as a stack of Section objects that all
 * share one KlineSafeCollection; the first section is the main chart and the others hold
 * indicators. Fresh reads the saved layout once, then reloads bars on a background thread when the
 * product or period changes. Compute recalculates every section from bar 0, and ApplyScale gives
 * all sections one bar width, spacing and scroll offset before repainting. Mouse handlers drive
 * the crosshair, line drawing, dragging, selection and a context menu, while global events supply
 * live quotes, period changes, new charts, drawing tools and keys. Changes to the chart list are
 * written back to the section file.
 */
using MatchServer.Model;
using MatchServer.Model.Notices;
using MatchTrader.Frame.Core;
using MatchTrader.Frame.Core.Klines;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// K线图视图：主图（K线、均线）和指标副图是共用一个K线集合的 Section；
    /// 图表布局存于 GlobalSingleton.SectionFilePath
    /// </summary>
    public class ProductKChartForm : FormFrame
    {
        // 每次载入的K线根数；右侧价格轴宽度、图例高度
        const int LoadNum = 1000;
        const int AxisWidth = 60;
        const int HeadHeight = 20;

        GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();
        GlobalEventSingleton globalEventSingleton = GlobalEventSingleton.CreateInstance();

        /// <summary>
        /// Every section reads this one collection, so replacing or extending its bars updates all
        /// charts together.
        /// </summary>
        KlineSafeCollection klines = new KlineSafeCollection();
        // 第一个是主图，其余是指标副图
        List<Section> sections = new List<Section>();

        // 已载入（或正在载入）的品种和周期
        int loadedProductId = -1;
        /// <summary>
        /// Starting at -1 makes the first Fresh differ from any product and period other than -1,
        /// so the bars are loaded.
        /// </summary>
        int loadedPeriod = -1;

        /// <summary>
        /// kWidth and kSpace are the bar width and gap in pixels. Zoom keeps kWidth between 1 and
        /// 31, with kSpace about two thirds of it. skipNum counts bars hidden at the newest end; 0
        /// shows the latest bar.
        /// </summary>
        int kWidth = 6;
        int kSpace = 4;
        int skipNum = 0;

        /// <summary>
        /// -1 means the mouse is outside the form: ClientRectangle.Contains(-1, -1) is false, so
        /// OnPaint draws no crosshair.
        /// </summary>
        int mouseX = -1;
        int mouseY = -1;

        // 画线模式：工具名；drawSection 为已放下第一个点的区域
        string drawName;
        Section drawSection;

        // 拖动选中的画线：控制点索引（-1 为整体）和上次鼠标位置
        Section dragSection;
        /// <summary>
        /// dragHandle is filled in by SelectDraw; -1 means the whole drawing moves.
        /// </summary>
        int dragHandle;
        Point dragPoint;

        ContextMenuStrip menu = new ContextMenuStrip();
        ToolStripMenuItem removeItem = new ToolStripMenuItem("删除");
        ToolStripMenuItem parameterItem = new ToolStripMenuItem("参数设置...");
        ToolStripMenuItem drawPropertyItem = new ToolStripMenuItem("画线属性...");
        /// <summary>
        /// The section the menu was opened on. The menu item handlers act on it after the click.
        /// </summary>
        Section menuSection;

        public ProductKChartForm()
        {
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(600, 400);
            this.Name = "ProductKChartForm";
            this.Text = "K线图";
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;

            // The handlers read menuSection at click time, not when the menu was built.
            this.removeItem.Click += (s, e) => this.RemoveSelected(this.menuSection);
            this.parameterItem.Click += (s, e) => this.EditParameters(this.menuSection);
            this.drawPropertyItem.Click += (s, e) => this.EditDrawProperty(this.menuSection);
            this.menu.Items.AddRange(new ToolStripItem[] { this.removeItem, this.parameterItem, this.drawPropertyItem });

            // 行情在隐藏时也并入K线；其余事件只在本视图显示时响应
            this.globalEventSingleton.ProductNoticeEvent += globalEventSingleton_ProductNoticeEvent;
            this.globalEventSingleton.PeriodChangeEvent += globalEventSingleton_PeriodChangeEvent;
            this.globalEventSingleton.AddChartEvent += globalEventSingleton_AddChartEvent;
            this.globalEventSingleton.DrawLineEvent += globalEventSingleton_DrawLineEvent;
            this.globalEventSingleton.KeyDownEvent += globalEventSingleton_KeyDownEvent;
            this.globalEventSingleton.MouseWheelEvent += globalEventSingleton_MouseWheelEvent;
            this.globalEventSingleton.SysColorChangeEvent += globalEventSingleton_SysColorChangeEvent;
        }

        public bool IsActive
        {
            get;
            set;
        }

        /// <summary>
        /// 首次调用时读取布局；品种或周期变了就在后台重新载入K线
        /// </summary>
        public override void Fresh()
        {
            // The layout is read only while no section exists. LoadLayout always adds a main
            // section, so this runs once.
            if (this.sections.Count == 0)
            {
                this.LoadLayout();
            }
            if (this.globalSingleton.CurrentProductId != this.loadedProductId || this.globalSingleton.CurrentPeroidIndex != this.loadedPeriod)
            {
                this.LoadBars(this.globalSingleton.CurrentProductId, this.globalSingleton.CurrentPeroidIndex);
            }
            // The form is repainted at once, even while new bars are still loading.
            this.Invalidate();
        }

        /// <summary>
        /// 先读本地缓存，没有再从K线站点下载；结果只在品种和周期仍未变时采用
        /// </summary>
        private void LoadBars(int productId, int period)
        {
            bool exists;
            ProductModel_out product = this.globalSingleton.ProductPoolCache.GetProduct(productId, out exists);
            // Drawings are tied to the product, so they are dropped only when the product changes;
            // a period change keeps them.
            if (productId != this.loadedProductId)
            {
                this.sections.ForEach(s => s.RemoveAllDraw());
            }
            // The requested pair is recorded before the thread starts, so the check on the UI
            // thread can discard a result from an older request.
            this.loadedProductId = productId;
            this.loadedPeriod = period;
            this.skipNum = 0;
            foreach (Section s in this.sections)
            {
                s.Product = product;
                s.PeriodIndex = period;
            }
            // Emptying the bars first shows a blank chart while loading, instead of the previous
            // product's bars.
            this.klines.Set(new List<KLineModel>());
            this.Compute();

            Thread thread = new Thread(() =>
            {
                KLineProcesser processer = new KLineProcesser();
                // The thread uses the captured productId and period, not the fields, so it loads
                // what this call requested even if another request follows.
                List<KLineModel> list = processer.Read(productId, period, LoadNum);
                if (list.Count == 0)
                {
                    processer.LoadByNum(productId, period, LoadNum, out list);
                }
                UIHelper.UIMethod(this, () =>
                {
                    // A result whose product or period no longer matches the recorded pair is
                    // dropped; for example, bars for A that arrive after B was selected.
                    if (productId == this.loadedProductId && period == this.loadedPeriod)
                    {
                        this.klines.Set(list);
                        this.Compute();
                    }
                });
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 全部重算（ADX、SAR 等跨次保存状态，只有从0开始算才可靠）
        /// </summary>
        private void Compute()
        {
            foreach (Section s in this.sections)
            {
                s.ComputeData(0);
            }
            // Scaling runs after the recalculation so the visible range reflects the new data.
            this.ApplyScale();
        }

        /// <summary>
        /// 各区域用同样的K线宽度、间距和偏移，按可见部分重算刻度
        /// </summary>
        private void ApplyScale()
        {
            if (this.sections.Count == 0)
            {
                return;
            }
            foreach (Section s in this.sections)
            {
                s.KWidth = this.kWidth;
                s.KSpace = this.kSpace;
                // ShowKNum is how many bars fit: a width of 540 with 6 + 4 pixels per bar gives
                // 54. Very narrow sections still get at least 1.
                s.ShowKNum = Math.Max(1, s.Width / (this.kWidth + this.kSpace));
            }
            int count = this.sections[0].KLineCollection.Count;
            // skipNum is clamped to 0 through count - ShowKNum, so with 1000 bars and 54 shown it
            // lies between 0 and 946. With fewer bars than fit, it is 0. The main section's
            // ShowKNum is used, and LayoutSections gives every section the same width.
            this.skipNum = Math.Max(0, Math.Min(this.skipNum, count - this.sections[0].ShowKNum));
            foreach (Section s in this.sections)
            {
                // Every section gets the same offset, so bars line up vertically across sections.
                s.SkipNum = this.skipNum;
                s.ComputeDraw();
            }
            this.Invalidate();
        }

        /// <summary>
        /// 主图占约三分之二高度，副图平分其余
        /// </summary>
        private void LayoutSections()
        {
            if (this.sections.Count == 0)
            {
                return;
            }
            // Client width and height are each floored at 200 pixels, and the price axis width
            // comes out of the width.
            int width = Math.Max(this.ClientSize.Width, 200) - AxisWidth;
            int height = Math.Max(this.ClientSize.Height, 200);
            // For example, a height of 600 with three sections gives a 400-pixel main chart and
            // two 100-pixel indicator sections; one section takes all 600. Pixels lost to integer
            // division are left blank at the bottom.
            int mainHeight = this.sections.Count == 1 ? height : height * 2 / 3;
            int otherHeight = this.sections.Count == 1 ? 0 : (height - mainHeight) / (this.sections.Count - 1);
            int top = 0;
            for (int i = 0; i < this.sections.Count; i++)
            {
                Section s = this.sections[i];
                s.Width = width;
                s.Top = top;
                s.Height = i == 0 ? mainHeight : otherHeight;
                // Sections are stacked from the top in list order, and SectionAt relies on that
                // order to find which section was hit.
                top += (int)s.Height;
            }
            this.ApplyScale();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Resizing relays the sections out and rescales them, which also changes ShowKNum.
            this.LayoutSections();
        }

        private void LoadLayout()
        {
            SectionFile file = null;
            string path = this.globalSingleton.SectionFilePath;
            if (File.Exists(path))
            {
                file = JsonConvert.DeserializeObject<SectionFile>(File.ReadAllText(path));
            }
            // A missing file, a null result or a file without a main section falls back to the
            // KChart and MA charts plus one MACD section.
            if (file == null || file.MainSection == null)
            {
                file = new SectionFile
                {
                    MainSection = new List<string> { "KChart", "MA" },
                    OtherSections = new List<List<string>> { new List<string> { "MACD" } }
                };
            }
            this.sections.Add(this.NewSection(true, file.MainSection));
            // A null OtherSections list gives a main chart only.
            foreach (List<string> names in file.OtherSections ?? new List<List<string>>())
            {
                this.sections.Add(this.NewSection(false, names));
            }
            this.LayoutSections();
        }

        private Section NewSection(bool isMain, List<string> chartNames)
        {
            Section s = new Section(1, 1, 0, 0, 0, 0, 5, 5, AxisWidth);
            s.IsMain = isMain;
            s.HeadHight = HeadHeight;
            s.KlineSafeCollection = this.klines;
            foreach (string name in chartNames)
            {
                ChartBase chart = ChartFactory.ProduceChart(name);
                // ProduceChart's null result for a name is skipped. Because SaveLayout writes only
                // the charts in ChartList, such a name disappears from the file on the next save.
                if (chart != null)
                {
                    s.AddChart(chart);
                }
            }
            return s;
        }

        private void SaveLayout()
        {
            // The section order is kept: the first section becomes MainSection and the rest become
            // OtherSections in order. This needs at least one section, which every caller has.
            SectionFile file = new SectionFile
            {
                MainSection = this.sections[0].ChartList.Select(c => c.Name).ToList(),
                OtherSections = this.sections.Skip(1).Select(s => s.ChartList.Select(c => c.Name).ToList()).ToList()
            };
            File.WriteAllText(this.globalSingleton.SectionFilePath, JsonConvert.SerializeObject(file));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(this.globalSingleton.SysSettingColor.BackgroudColor);
            bool isCross = this.ClientRectangle.Contains(this.mouseX, this.mouseY);
            foreach (Section s in this.sections)
            {
                // 鼠标不在图上时，图例显示最后一根可见K线
                int start = Math.Max(0, s.KLineCollection.Count - s.ShowKNum - s.SkipNum);
                // With 100 bars, 54 shown and skipNum 0, start is 46 and the index passed is 100 -
                // 0 - 1 - 46 = 53, the last of the 54 visible slots.
                int x = isCross ? this.mouseX : s.IndexToX(s.KLineCollection.Count - s.SkipNum - 1 - start);
                s.DrawBorder(g);
                s.Draw(g);
                s.DrawSelected(g);
                s.DrawCross(g, x, this.mouseY, isCross);
            }
            if (isCross && this.sections.Count > 0)
            {
                // The price note is drawn only on the main section.
                this.sections[0].DrawPriceNote(g, this.mouseX, this.mouseY);
            }
        }

        private Section SectionAt(int y)
        {
            // Returns null for a y below the last section, including pixels left over from layout
            // rounding.
            return this.sections.FirstOrDefault(s => y >= s.Top && y < s.Top + s.Height);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.mouseX = e.X;
            this.mouseY = e.Y;
            // While a drawing is being placed, each move updates its next point. Dragging is
            // considered only when no drawing is in progress and the left button is held.
            if (this.drawSection != null)
            {
                this.drawSection.DrawingDrawPoint(e.X, e.Y);
            }
            else if (this.dragSection != null && e.Button == MouseButtons.Left)
            {
                if (this.dragHandle >= 0)
                {
                    this.dragSection.DrawMoveHandle(this.dragHandle, e.X, e.Y);
                }
                else
                {
                    this.dragSection.DrawMove(e.X - this.dragPoint.X, e.Y - this.dragPoint.Y);
                }
                // dragPoint is updated on each move, so DrawMove gets only the step since the last
                // event; moving from x 100 to 105 shifts the drawing by 5.
                this.dragPoint = e.Location;
            }
            // The form repaints on every move so the crosshair follows the mouse.
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.mouseX = -1;
            this.mouseY = -1;
            this.Invalidate();
        }

        /// <summary>
        /// 画线模式下点击放点；否则选中画线（可拖动）或指标，右键弹出菜单
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.Focus();
            // Once the first point is placed, later points go to that same section even if the
            // click lands in another one.
            Section s = this.drawSection ?? this.SectionAt(e.Y);
            if (s == null)
            {
                return;
            }
            if (this.drawName != null && e.Button == MouseButtons.Left)
            {
                this.PlacePoint(s, e.X, e.Y);
            }
            else
            {
                // Only the clicked section stays selected. The Delete key acts on the first
                // selected section.
                this.sections.ForEach(o => o.Selected = o == s);
                this.dragSection = null;
                // A hit on a drawing starts a drag with the handle SelectDraw returns; otherwise
                // the click tries to select an indicator.
                if (s.SelectDraw(e.X, e.Y, out this.dragHandle))
                {
                    this.dragSection = s;
                    this.dragPoint = e.Location;
                }
                else
                {
                    s.SelectChart(e.X, e.Y);
                }
                // The menu is opened after selection, so it reflects what this click has just hit.
                if (e.Button == MouseButtons.Right)
                {
                    this.ShowMenu(s, e.Location);
                }
            }
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing any button ends a drag.
            this.dragSection = null;
        }

        /// <summary>
        /// 第一点用 AddDraw 新建画线，其后用 AddDrawPoint；点数够了或工具不存在时退出画线模式
        /// </summary>
        private void PlacePoint(Section s, int x, int y)
        {
            bool isDone;
            if (this.drawSection == null)
            {
                int count = s.DrawLineList.Count;
                // AddDraw returning true means the tool needs no more points. An unchanged list
                // count means no drawing was created for that name. Either case ends drawing mode.
                isDone = s.AddDraw(this.drawName, x, y) || s.DrawLineList.Count == count;
                this.drawSection = s;
            }
            else
            {
                // AddDrawPoint returns true once the drawing has all its points.
                isDone = s.AddDrawPoint(x, y);
            }
            if (isDone)
            {
                this.drawName = null;
                this.drawSection = null;
                this.Cursor = Cursors.Default;
            }
        }

        private void ShowMenu(Section s, Point location)
        {
            bool hasChart = s.ChartList.Any(c => c.Selected);
            // No menu opens when nothing in the section is selected.
            if (s.GetSelectDraw() == null && !hasChart)
            {
                return;
            }
            this.menuSection = s;
            // Parameter editing is offered only for a selected indicator with at least one
            // parameter; a selected drawing enables only the property item. Delete is always
            // enabled.
            this.parameterItem.Enabled = s.GetSelectDraw() == null && s.GetSelectedParameter().Count > 0;
            this.drawPropertyItem.Enabled = s.GetSelectDraw() != null;
            this.menu.Show(this, location);
        }

        /// <summary>
        /// 删除选中的画线，没有则删除选中的指标
        /// </summary>
        private void RemoveSelected(Section s)
        {
            if (s == null)
            {
                return;
            }
            // A selected drawing is removed first. Only if none was removed is the selected
            // indicator removed and the layout saved, because drawings are not stored in the
            // section file.
            if (!s.RemoveDraw())
            {
                s.RemoveChartSelect();
                this.SaveLayout();
            }
            this.ApplyScale();
        }

        private void EditParameters(Section s)
        {
            using (ChartParameterForm form = new ChartParameterForm(s.GetSelectedParameter()))
            {
                // Compute runs only when the dialog returns OK and SetChartParameters returns
                // true.
                if (form.ShowDialog(this) == DialogResult.OK && s.SetChartParameters(form.GetParameters()))
                {
                    this.Compute();
                }
            }
        }

        /// <summary>
        /// 选中画线的属性：颜色、延长、文字
        /// </summary>
        private void EditDrawProperty(Section s)
        {
            // 先取下选中的画线：mono下点菜单项的那次点击也会落到图上，清掉区域的选中
            DrawLineBase draw = s.GetSelectDraw();
            if (draw == null)
            {
                return;
            }
            using (DrawPropertyForm form = new DrawPropertyForm(draw.GetProperty()))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // Properties change in place, so a repaint is enough and no recalculation is
                    // needed.
                    draw.ModifyProperty(form.LineColor, form.IsShowLong, form.Note);
                    this.Invalidate();
                }
            }
        }

        void globalEventSingleton_ProductNoticeEvent(Dictionary<int, ProductNotice> model)
        {
            ProductNotice notice;
            // Quotes are merged for the loaded product and period, not the current selection, so
            // they match the bars the collection holds.
            int productId = this.loadedProductId;
            if (!model.TryGetValue(productId, out notice) || notice == null || notice.PL == null)
            {
                return;
            }
            // The merge runs on the thread that raised the event; only the recalculation is sent
            // to the UI thread.
            this.klines.ComputePrice(productId, notice.PL, this.loadedPeriod);
            UIHelper.UIMethod(this, () => this.Compute());
        }

        void globalEventSingleton_PeriodChangeEvent(int periodIndex)
        {
            // This handler does not check IsActive, so a hidden chart also switches period and
            // reloads its bars.
            this.globalSingleton.CurrentPeroidIndex = periodIndex;
            this.Fresh();
        }

        void globalEventSingleton_AddChartEvent(string chartName)
        {
            ChartBase chart = ChartFactory.ProduceChart(chartName);
            if (!this.IsActive || chart == null || this.sections.Count == 0)
            {
                return;
            }
            // 主图指标加到主图，其余加到最后一个副图；按实例添加，重复的按 Name 拒绝
            Section s = chart.IsMainSection ? this.sections[0] : this.sections[this.sections.Count - 1];
            // The layout is saved and the data recalculated only on Success; any other
            // AddChartResult leads to neither.
            if (s.AddChart(chart) == AddChartResult.Success)
            {
                this.SaveLayout();
                this.Compute();
            }
        }

        void globalEventSingleton_DrawLineEvent(string drawName)
        {
            if (!this.IsActive)
            {
                return;
            }
            this.drawName = drawName;
            // Any half-placed drawing is abandoned, and the next left click in a section places
            // the first point of the new one.
            this.drawSection = null;
            this.Cursor = Cursors.Cross;
        }

        /// <summary>
        /// 上下键缩放，左右键平移，PageUp/PageDown 换品种，Delete 删除选中的画线或指标
        /// </summary>
        void globalEventSingleton_KeyDownEvent(KeyEventArgs e)
        {
            if (!this.IsActive)
            {
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.Up:
                    this.Zoom(true);
                    break;
                case Keys.Down:
                    this.Zoom(false);
                    break;
                case Keys.Left:
                    // Left raises skipNum to scroll toward older bars. ApplyScale clamps the
                    // value, so pressing Right at the newest end leaves it at 0.
                    this.skipNum++;
                    this.ApplyScale();
                    break;
                case Keys.Right:
                    this.skipNum--;
                    this.ApplyScale();
                    break;
                case Keys.PageUp:
                    // Changing CurrentProductId makes Fresh see a mismatch with loadedProductId,
                    // so the new product's bars are loaded.
                    this.globalSingleton.CurrentProductId = this.globalSingleton.ProductPoolCache.GetLastProduct(this.globalSingleton.CurrentProductId);
                    this.Fresh();
                    break;
                case Keys.PageDown:
                    this.globalSingleton.CurrentProductId = this.globalSingleton.ProductPoolCache.GetNextProduct(this.globalSingleton.CurrentProductId);
                    this.Fresh();
                    break;
                case Keys.Delete:
                    this.RemoveSelected(this.sections.FirstOrDefault(s => s.Selected));
                    break;
            }
        }

        void globalEventSingleton_MouseWheelEvent(MouseEventArgs e)
        {
            if (this.IsActive)
            {
                // Scrolling the wheel forward (positive Delta) zooms in.
                this.Zoom(e.Delta > 0);
            }
        }

        void globalEventSingleton_SysColorChangeEvent()
        {
            // Only a repaint is needed, because OnPaint reads the colours from SysSettingColor
            // each time.
            UIHelper.UIMethod(this, () => this.Invalidate());
        }

        /// <summary>
        /// K线宽度每次加减2，间距约为宽度的三分之二
        /// </summary>
        private void Zoom(bool zoomIn)
        {
            // From width 6, zooming in gives width 8 and spacing 5 (8 * 2 / 3). Zooming out from 1
            // stays at 1, and the spacing is raised from 0 to 1.
            this.kWidth = zoomIn ? Math.Min(this.kWidth + 2, 31) : Math.Max(this.kWidth - 2, 1);
            this.kSpace = Math.Max(1, this.kWidth * 2 / 3);
            this.ApplyScale();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The global event object holds references to these handlers. Removing them stops
                // events from reaching a disposed form.
                this.globalEventSingleton.ProductNoticeEvent -= globalEventSingleton_ProductNoticeEvent;
                this.globalEventSingleton.PeriodChangeEvent -= globalEventSingleton_PeriodChangeEvent;
                this.globalEventSingleton.AddChartEvent -= globalEventSingleton_AddChartEvent;
                this.globalEventSingleton.DrawLineEvent -= globalEventSingleton_DrawLineEvent;
                this.globalEventSingleton.KeyDownEvent -= globalEventSingleton_KeyDownEvent;
                this.globalEventSingleton.MouseWheelEvent -= globalEventSingleton_MouseWheelEvent;
                this.globalEventSingleton.SysColorChangeEvent -= globalEventSingleton_SysColorChangeEvent;
                this.menu.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// 指标参数对话框：每个参数一个数值框，确定后给出新的参数表
    /// </summary>
    internal class ChartParameterForm : Form
    {
        List<Parameter> parameters;
        List<NumericUpDown> boxes = new List<NumericUpDown>();

        public ChartParameterForm(List<Parameter> parameters)
        {
            // The given list is kept only to be read back by GetParameters; its entries are not
            // changed.
            this.parameters = parameters;
            this.Text = "指标参数";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            int y = 12;
            foreach (Parameter p in parameters)
            {
                this.Controls.Add(new Label { Text = p.Name, Left = 12, Top = y + 3, Width = 110 });
                NumericUpDown box = new NumericUpDown { Left = 125, Top = y, Width = 90, DecimalPlaces = 2, Minimum = p.Min, Maximum = p.Max };
                // The value is clamped to Min through Max first, because NumericUpDown throws when
                // Value is set outside its range.
                box.Value = Math.Max(p.Min, Math.Min(p.Max, p.Value));
                this.boxes.Add(box);
                this.Controls.Add(box);
                // Rows are 28 pixels apart. With three parameters, the buttons sit at y 102 and
                // the client height is 136.
                y += 28;
            }
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Left = 40, Top = y + 6, Width = 70 };
            Button cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Left = 125, Top = y + 6, Width = 70 };
            this.Controls.Add(ok);
            this.Controls.Add(cancel);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.ClientSize = new Size(230, y + 40);
        }

        /// <summary>
        /// 参数的副本，值取自数值框
        /// </summary>
        public List<Parameter> GetParameters()
        {
            List<Parameter> list = new List<Parameter>();
            for (int i = 0; i < this.parameters.Count; i++)
            {
                Parameter p = this.parameters[i];
                // New objects are returned. boxes[i] matches parameters[i] because both lists were
                // filled in the same order.
                list.Add(new Parameter { Name = p.Name, Min = p.Min, Max = p.Max, Default = p.Default, Value = this.boxes[i].Value });
            }
            return list;
        }
    }

    /// <summary>
    /// 画线属性对话框：颜色（颜色对话框选取）、是否延长、文字
    /// </summary>
    internal class DrawPropertyForm : Form
    {
        Button colorButton = new Button { Text = "颜色...", Left = 12, Top = 12, Width = 90 };
        CheckBox longBox = new CheckBox { Text = "延长", Left = 115, Top = 14, Width = 100 };
        TextBox noteBox = new TextBox { Left = 12, Top = 46, Width = 203 };

        public DrawPropertyForm(DrawProperty property)
        {
            this.Text = "画线属性";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            this.LineColor = property.LineColor;
            this.longBox.Checked = property.IsShowLong;
            this.noteBox.Text = property.Note;
            this.colorButton.Click += (s, e) =>
            {
                // The colour dialog opens on the current colour, and cancelling it keeps that
                // colour.
                using (ColorDialog dialog = new ColorDialog { Color = this.LineColor })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        this.LineColor = dialog.Color;
                    }
                }
            };
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Left = 40, Top = 82, Width = 70 };
            Button cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Left = 125, Top = 82, Width = 70 };
            this.Controls.AddRange(new Control[] { this.colorButton, this.longBox, this.noteBox, ok, cancel });
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.ClientSize = new Size(230, 118);
        }

        /// <summary>
        /// 选定的颜色，显示为颜色按钮的底色
        /// </summary>
        public Color LineColor
        {
            get { return this.colorButton.BackColor; }
            set { this.colorButton.BackColor = value; }
        }

        public bool IsShowLong { get { return this.longBox.Checked; } }

        public string Note { get { return this.noteBox.Text; } }
    }
}
