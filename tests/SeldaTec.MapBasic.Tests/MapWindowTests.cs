/*
 * This test checks the main window's docking layout and the map's keyboard shortcuts. The layer
 * tree sits on the left at 15 percent width, with the eagle eye nested above it, and
 * ComsStatic.MapControl is the main map's control.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace SeldaTec.MapBasic.Tests
{
    public class MapWindowTests
    {
        [Fact]
        public void MainMapWindowDocksLayerListAndOverviewAndTakesKeys()
        {
            Ui.Do(() =>
            {
                DockPanel panel = Ui.Main.DockPanel;
                SuperMap.UI.MapControl map = Ui.Main.MapEx.MapControl;
                // The main map uses the MapControlover type rather than a plain MapControl.
                Assert.Equal("MapControlover", map.GetType().Name);
                Assert.Same(map, ComsStatic.MapControl);
                LayersTreeEx tree = panel.Contents.OfType<LayersTreeEx>().Single();
                EagleEyeEx eye = panel.Contents.OfType<EagleEyeEx>().Single();
                Assert.Equal(DockState.DockLeft, tree.DockState);
                Assert.Equal(0.15, panel.DockLeftPortion);
                Assert.Same(tree.Pane, eye.Pane.NestedDockingStatus.PreviousPane);
                Assert.Equal(DockAlignment.Top, eye.Pane.NestedDockingStatus.Alignment);

                // OnKeyDown is protected, so reflection calls it to simulate a key press on the
                // map.
                MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
                keyDown.Invoke(map, new object[] { new KeyEventArgs(Keys.A) });
                // A switches to zoom-in, S switches to pan, and F5 refreshes the map, which the
                // Refreshed handler detects.
                Assert.Equal(SuperMap.UI.Action.Zoomin, map.Action);
                keyDown.Invoke(map, new object[] { new KeyEventArgs(Keys.S) });
                Assert.Equal(SuperMap.UI.Action.Pan, map.Action);
                bool refreshed = false;
                map.Map.Refreshed += (s, e) => refreshed = true;
                keyDown.Invoke(map, new object[] { new KeyEventArgs(Keys.F5) });
                Assert.True(refreshed);
            });
        }
    }
}
