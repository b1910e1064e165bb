/*
 * Tests the shared map and window plumbing: toolbars on the map host, the layer picker panel,
 * point flashing, the docking window bases, drawing a tracked region, and closing child windows.
 * All UI work runs through Ui.Do. Tests that change shared map state (the tracking layer, the map
 * action, the centre) or open forms put that state back in finally blocks, so later tests start
 * from the main windows alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SeldaTec.MapBasic.Conditions;
using SeldaTec.MapBasic.Results;
using Sunny.UI;
using SuperMap.Data;
using SuperMap.Mapping;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace SeldaTec.MapBasic.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Counts AfterClose calls, so the test can check that removing the toolbars closes each
        /// one exactly once.
        /// </summary>
        class Strip : BasicToolBar
        {
            public int Closed;

            public override void AfterClose()
            {
                Closed++;
            }
        }

        [Fact]
        public void ToolBarDocksOnTopOfTheMapAndRemovingClosesIt()
        {
            MapEx mapEx = Ui.Main.MapEx;
            Ui.Do(() =>
            {
                Strip strip = new Strip { Height = 40 }, second = new Strip { Height = 30 };
                mapEx.AddToolBar(strip);
                // The layout is forced so that the docked positions checked below are already
                // computed: the strip at the top and the map control starting at its bottom.
                mapEx.PerformLayout();
                Assert.Same(mapEx, strip.Parent);
                Assert.Equal(DockStyle.Top, strip.Dock);
                Assert.Equal(0, strip.Top);
                Assert.Equal(strip.Bottom, mapEx.MapControl.Top);

                mapEx.AddToolBar(second);
                mapEx.RemoveAllToolBar();
                Assert.All(new[] { strip, second }, s => Assert.Equal(1, s.Closed));
                Assert.All(new[] { strip, second }, s => Assert.Null(s.Parent));
            });
        }

        [Fact]
        public void LayerPickerOffersMapLayersAndFollowsTheTicks()
        {
            Ui.Do(() =>
            {
                List<Layer> layers = ComsStatic.MapLayers;
                using (LayerWithDataListPanel boxes = new LayerWithDataListPanel())
                using (LayerWithDataListPanel radios = new LayerWithDataListPanel())
                {
                    // In checkbox mode the picker lists every map layer except LayerGuanXian, each
                    // box named by the layer's caption and tagged with the layer.
                    boxes.LoadToVector(true, false);
                    List<UICheckBox> ticks = boxes.Controls.OfType<UICheckBox>().ToList();
                    Assert.Equal(layers.Where(l => l != ComsStatic.LayerGuanXian).Select(l => l.Caption), ticks.Select(b => b.Text));
                    // Ticking 0, then 2, then unticking 0 must leave only layer 2 in SelectLayers,
                    // so the selection follows every change rather than only the last click.
                    ticks[0].Checked = true;
                    ticks[2].Checked = true;
                    ticks[0].Checked = false;
                    Assert.Equal(new[] { ticks[2].Tag }, boxes.SelectLayers);

                    // In radio mode all layers are offered, and choosing the last one clears the
                    // first, leaving a single selected layer.
                    radios.LoadToVector(false, true);
                    List<UIRadioButton> options = radios.Controls.OfType<UIRadioButton>().ToList();
                    Assert.Equal(layers, options.Select(r => r.Tag));
                    options[0].Checked = true;
                    options.Last().Checked = true;
                    Assert.Equal(new[] { options.Last().Tag }, radios.SelectLayers);
                }
            });
        }

        [Fact]
        public void FlashingAPointCentresTheMapAndBlinksTheMarkThreeTimes()
        {
            // The same instance is used for both flashes, so the second call must centre and blink
            // exactly as the first did.
            DoTrackingPoint flash = new DoTrackingPoint();
            ResultWindowTests.AssertFlashes(12, 34, () => flash.Doing(12, 34));
            // The same instance flashes a second point just as it did the first.
            ResultWindowTests.AssertFlashes(56, 78, () => flash.Doing(56, 78));
        }

        [Fact]
        public void WindowBasesDockWhereTheyMayAndCannotBeClosedOrDragged()
        {
            DocWindowExtend doc = Ui.Do(() => new DocWindowExtend());
            ToolWindowExtend tool = Ui.Do(() => new ToolWindowExtend());
            try
            {
                Ui.Do(() =>
                {
                    DockPanel panel = Ui.Main.DockPanel;
                    doc.Show(panel);
                    Assert.Equal(DockState.Document, doc.DockState);
                    // A document window refuses a side dock state by throwing
                    // InvalidOperationException.
                    Assert.Throws<InvalidOperationException>(() => doc.Show(panel, DockState.DockLeft));
                    tool.Show(panel, DockState.DockRight);
                    Assert.Equal(DockState.DockRight, tool.DockState);
                    foreach (DockContent w in new DockContent[] { doc, tool })
                    {
                        // Neither base shows a close button or lets the user drag it to another
                        // dock position.
                        Assert.False(w.CloseButton || w.CloseButtonVisible || w.AllowEndUserDocking);
                    }
                });
            }
            finally
            {
                Ui.Do(() => { doc.Close(); tool.Close(); });
            }
        }

        [Fact]
        public void TrackingRegionLandsRedAndTagRemovalTakesAllItsMarks()
        {
            SuperMap.UI.MapControl control = ComsStatic.MapControl;
            TrackingLayer tracking = control.Map.TrackingLayer;
            string tag = ComsStatic.ControlToolsTrackingName;
            // The current map action is saved so the finally block can restore it together with an
            // empty tracking layer.
            SuperMap.UI.Action action = Ui.Do(() => control.Action);
            Ui.Do(() =>
            {
                try
                {
                    // A triangle passed to the tracked handler must land as the only tracking
                    // mark, tagged ControlToolsTrackingName, with a red line.
                    GeoRegion drawn = new GeoRegion(new[] { new Point2D(0, 0), new Point2D(50, 0), new Point2D(50, 40) });
                    ComsStatic.MapControl_Tracked_TrackingName(control, new SuperMap.UI.TrackedEventArgs(drawn));
                    Assert.Equal(1, tracking.Count);
                    Assert.Equal(0, tracking.IndexOf(tag));
                    Assert.Equal(drawn.GetPoints(), ((GeoRegion)tracking.Get(0)).GetPoints());
                    Assert.Equal(Color.Red, tracking.Get(0).Style.LineColor);

                    // Removing by tag must take every mark carrying that tag. The "keep" mark then
                    // moves to index 0, which shows nothing else was removed.
                    tracking.Add(new GeoPoint(), tag);
                    tracking.Add(new GeoPoint(), "keep");
                    ComsStatic.TrackingLayerRemove(tag);
                    Assert.Equal(-1, tracking.IndexOf(tag));
                    Assert.Equal(0, tracking.IndexOf("keep"));

                    // A tracked event with no geometry gives the error tip "区域绘制失败".
                    ComsStatic.MapControl_Tracked_TrackingName(control, new SuperMap.UI.TrackedEventArgs(null));
                    Assert.Equal("区域绘制失败", UIMessageTip.LastText);
                    Assert.Equal("Error", UIMessageTip.LastKind);
                }
                finally
                {
                    tracking.Clear();
                    control.Action = action;
                }
            });
        }

        [Fact]
        public void ClosingChildWindowsClosesAllButTheMainOnes()
        {
            // Waits up to 30 × 100 ms for forms left open by earlier tests, that is, any form not
            // tagged "MainControls", to close first.
            for (int i = 0; i < 30 && Ui.Do(() => Application.OpenForms.Cast<Form>().Any(f => f.Tag?.ToString() != "MainControls")); i++)
            {
                Ui.Wait(100);
            }
            List<Form> main = Ui.Do(() => Application.OpenForms.Cast<Form>().ToList());
            RWWithDataGridView first = ResultWindowTests.Show(Ui.Do(() => new RWWithDataGridView()));
            RWWithDataGridView second = ResultWindowTests.Show(Ui.Do(() => new RWWithDataGridView()));
            // A child that refuses to close the first time it is asked.
            int asked = 0;
            Form stubborn = Ui.Do(() => new Form());
            // The handler cancels only the first closing request, so the form stays open after
            // closeFormTagMainControls asks it once.
            stubborn.FormClosing += (s, e) => e.Cancel = ++asked == 1;
            Ui.Do(() => stubborn.Show(Ui.Main));
            try
            {
                Ui.Do(() => ComsStatic.closeFormTagMainControls());
                Assert.True(first.IsDisposed && second.IsDisposed, "a child window stayed open");
                Assert.Equal(1, asked);
                Assert.Equal(main.Concat(new[] { stubborn }), Ui.Do(() => Application.OpenForms.Cast<Form>().ToList()));
            }
            finally
            {
                Ui.Do(() => { first.Close(); second.Close(); stubborn.Close(); });
            }
        }
    }
}
