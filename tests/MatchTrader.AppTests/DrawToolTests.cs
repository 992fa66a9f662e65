/*
 * Works the trend-line tool on the daily k-line view through simulated input. A quick key arms the
 * tool, two clicks place the line, and a right click selects it and opens its properties dialog.
 * The view's own mouse handlers then drag the line, and the Delete key removes it. Field walks up
 * the class chain to reach a private field, and Quick broadcasts a registered quick command on the
 * UI thread. The steps act in order on one line object, each asserting on the state the step
 * before left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MatchTrader.Frame;
using MatchTrader.Frame.Core;
using MatchTrader.Frame.Core.Klines;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// A drawing tool placed with the mouse on the k-line view after its quick key, its properties
    /// changed through the right-click menu's dialog, dragged, and deleted with the Delete key.
    /// </summary>
    [Collection("App")]
    public class DrawToolTests
    {
        /// <summary>
        /// The walk starts at the runtime type because GetField does not return private fields
        /// declared in a base class. A name found nowhere runs into a null BaseType and throws
        /// NullReferenceException.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            Type type = owner.GetType();
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null)
            {
                type = type.BaseType;
            }
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static void Quick(string key)
        {
            GlobalSingleton global = GlobalSingleton.CreateInstance();
            App.On(() => GlobalEventSingleton.CreateInstance().BroadCast_QuickCommand(global.GetQuickKey(key).First(k => k.Key == key)));
        }

        [Fact]
        public void Trendline_PlacedByMouse_TakesItsPropertiesFromTheMenuDialog_DragsAndDeletes()
        {
            App.LogIn();
            var view = Field<ProductKChartForm>(Field<TradeContainerForm>(App.MainForm, "TradeForm"), "kChartForm");
            Quick("100001");
            Quick("96");
            Section main = App.On(() => Field<List<Section>>(view, "sections")[0]);
            // The points below are taken up to 30 bars back from the last shown bar, so enough
            // bars and a visible view are needed before any coordinates are computed.
            Assert.True(App.WaitFor(() => main.KLineCollection.Count > 40 && main.Rate != 0 && view.Visible), "daily bars not shown");
            // Drawings left from earlier runs are cleared, so the count below starts at zero.
            App.On(() => main.RemoveAllDraw());

            // HJFGX must set drawName to GoldDivisioLine. QSX then replaces it, and the placed
            // line's type shows the trend-line tool won.
            Quick("HJFGX");
            Assert.Equal("GoldDivisioLine", App.On(() => Field<string>(view, "drawName")));
            Quick("QSX");
            // The points sit 30 and 10 bars before the last shown bar, at one half and one third
            // of the pane's height; for example, with 120 bars shown the indexes are 90 and 110.
            int shown = App.On(() => Math.Min(main.ShowKNum, main.KLineCollection.Count));
            Point a = App.On(() => new Point(main.IndexToX(shown - 30), main.Top + (int)main.Height / 2));
            Point b = App.On(() => new Point(main.IndexToX(shown - 10), main.Top + (int)main.Height / 3));
            Input.Click(view, a);
            Input.Click(view, b);
            // drawName going back to null shows the tool disarmed itself after its second point.
            Assert.True(App.WaitFor(() => main.DrawLineList.Count == 1 && Field<string>(view, "drawName") == null), "trend line not placed");
            DrawLineBase line = App.On(() => main.DrawLineList[0]);
            Assert.Equal("DrawTrendline", line.GetType().Name);

            // right click on the line: its properties in the dialog
            Point mid = new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2);
            Input.Click(view, mid, true);
            var item = App.On(() => Field<ToolStripMenuItem>(view, "drawPropertyItem"));
            // The line being selected shows that the right click picked this line, so the property
            // item acts on it.
            Assert.True(App.WaitFor(() => item.Owner.Visible && item.Enabled && line.Selected), "no property menu");
            Dialogs.Post(() => item.PerformClick());
            Form form = Dialogs.WaitForm<Form>(f => f.GetType().Name == "DrawPropertyForm");
            App.On(() =>
            {
                // The form's only CheckBox and only TextBox are taken as the long-line switch and
                // the note. Single throws if there are more, and the wait below checks IsShowLong
                // and Note.
                Assert.Equal(line.LineColor, form.GetType().GetProperty("LineColor").GetValue(form));
                form.GetType().GetProperty("LineColor").SetValue(form, Color.Orange);
                form.Controls.OfType<CheckBox>().Single().Checked = true;
                form.Controls.OfType<TextBox>().Single().Text = "breakout";
                form.AcceptButton.PerformClick();
            });
            Assert.True(App.WaitFor(() => !form.Visible && line.LineColor.ToArgb() == Color.Orange.ToArgb() && line.IsShowLong && line.Note == "breakout"), "properties not changed");

            // dragged by its middle, two bars to the right
            int step = App.On(() => main.KWidth + main.KSpace);
            int first = App.On(() => main.KLineCollection.FindIndex(k => k.time == line.HandlePointList[0].time));
            App.On(() =>
            {
                // The handlers are invoked directly: down at the midpoint, then move and up two
                // steps to the right; for example, a step of 8 puts them 16 pixels right.
                foreach (string on in new[] { "OnMouseDown", "OnMouseMove", "OnMouseUp" })
                {
                    int x = on == "OnMouseDown" ? mid.X : mid.X + 2 * step;
                    view.GetType().GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, mid.Y, 0) });
                }
            });
            Assert.True(App.WaitFor(() => main.KLineCollection.FindIndex(k => k.time == line.HandlePointList[0].time) == first + 2), "not dragged");

            // Delete removes the selected drawing
            Input.Key(view, Keys.Delete);
            Assert.True(App.WaitFor(() => main.DrawLineList.Count == 0), "not deleted");
            // Back to the quote list, as the program starts.
            Quick("HQLB");
        }
    }
}
