/*
 * Main 2D map document window. On first load it builds a wheel-throttled map control in edit mode
 * with keyboard shortcuts. It docks a layer tree on the left at 15% of the dock panel and stacks
 * an eagle-eye map window above the tree in the same pane. Either map control can be supplied
 * beforehand through its property, in which case the load step builds nothing. Condition toolbars
 * dock at the top and are torn down through RemoveAllToolBar.
 */
using WeifenLuo.WinFormsUI.Docking;
using SuperMap.UI;
using System.Windows.Forms;
using System.Threading;
using System;
using SeldaTec.MapBasic.Conditions;
using System.ComponentModel;
using System.Linq;

namespace SeldaTec.MapBasic
{
    /// <summary>
    /// 地图操作窗体
    /// </summary>
    public class MapEx : DockContent
    {
        private MapControl m_MapControl;
        private MapControl m_EagleEyeControl;
        private IContainer components = null;

        /// <summary>
        /// 地图窗体构造函数
        /// </summary>

        public MapEx()
        {
            InitializeComponent();
            this.TabText = "二维场景MapEx";
            this.Tag = "MainControls";
            AutoScaleMode = AutoScaleMode.Dpi;
            this.CloseButtonVisible = false;
            this.CloseButton = false;
            // 设置该窗体停靠及用户是否可以拖拽设置
            this.AllowEndUserDocking = false;
            this.DockAreas = DockAreas.Document;
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ControlBox = false;
        }
        public MapControl MapControl
        {
            get { return this.m_MapControl; }
            set { this.m_MapControl = value; }
        }

        public MapControl MapControlOfEagleEye
        {
            get { return this.m_EagleEyeControl; }
            set { this.m_EagleEyeControl = value; }
        }
        protected override void OnLoad(System.EventArgs e)
        {
            // If a caller has set either control, the whole build is skipped and nothing is
            // replaced or created twice.
            if (this.m_MapControl != null) return;
            if (this.m_EagleEyeControl != null) return;
            this.m_MapControl = new MapControlover()
            {
                Dock = DockStyle.Fill
            };
            m_MapControl.InteractionMode = SuperMap.UI.InteractionMode.EditMap;
            this.m_MapControl.KeyDown += m_MapControl_KeyDown;
            this.m_MapControl.MarginPanEnabled = false;
            this.Controls.Add(m_MapControl);
            LayersTreeEx layerTreeEx = new LayersTreeEx(m_MapControl);
            // The layer tree opens in ComsStatic.DockPanel, so that panel must be set before this
            // window loads.
            layerTreeEx.Show(ComsStatic.DockPanel, DockState.DockLeft);
            // As a value below 1, this is a fraction of the dock panel's width.
            layerTreeEx.DockPanel.DockLeftPortion = 0.15;
            m_EagleEyeControl = new SuperMap.UI.MapControl()
            {
                Dock = DockStyle.Fill
            };
            this.m_EagleEyeControl.MarginPanEnabled = false;
            this.m_EagleEyeControl.IsWaitCursorEnabled = false;
            m_EagleEyeControl.InteractionMode = SuperMap.UI.InteractionMode.Pan;
            // EagleEyeEx adds this control to itself right after, which moves it out of this
            // window.
            this.Controls.Add(m_EagleEyeControl);
            EagleEyeEx eagleEyeEx = new EagleEyeEx(m_EagleEyeControl);
            // The eagle eye splits the layer tree's pane and takes its top 30%.
            eagleEyeEx.Show(layerTreeEx.Pane, DockAlignment.Top, 0.3);
        }

        #region 地图操作窗交互
        private void m_MapControl_KeyDown(object sender, KeyEventArgs e)
        {
            // A switches to zoom-in, S to pan, and F5 refreshes the map; other keys fall through
            // unchanged.
            switch (e.KeyCode)
            {
                case Keys.A:
                    this.m_MapControl.Action = SuperMap.UI.Action.Zoomin;
                    break;
                case Keys.S:
                    this.m_MapControl.Action = SuperMap.UI.Action.Pan;
                    break;
                case Keys.F5:
                    this.m_MapControl.Map.Refresh();
                    break;
            }
        }

        /// <summary>
        /// 地图滚轮缩放限速
        /// </summary>
        protected class MapControlover : MapControl
        {
            protected override void OnMouseWheel(MouseEventArgs e)
            {
                try
                {
                    // Only single-notch deltas of exactly ±120 pass. A delta of 240 from a fast
                    // spin, or a smaller one from a fine-grained wheel, is dropped entirely.
                    if (e.Delta != 120 && e.Delta != -120) return;
                    base.OnMouseWheel(e);
                    // After each accepted notch the UI thread sleeps 500 ms, which limits zooming
                    // to about two notches per second.
                    Thread.Sleep(500);
                }
                catch (Exception ex)
                {
                    // Exceptions from the base handler are logged as fatal and not rethrown.
                    SeldaTec.Commons.LogHelper.Fatal(ex);
                }
            }
        }
        #endregion

        /// <summary>
        /// 移除基础面板
        /// </summary>
        public void RemoveAllToolBar()
        {
            // Every BasicToolBar is closed and removed; the loop runs over a copy of Controls,
            // since each removal changes it.
            foreach (Control child in this.Controls.Cast<Control>().ToList())
            {
                if (child is BasicToolBar)
                {
                    (child as BasicToolBar).AfterClose();
                    // AfterClose runs before removal, while the toolbar is still a child of this
                    // window.
                    this.Controls.Remove(child);
                }
            }
        }
        /// <summary>
        /// 添加条件面板
        /// </summary>
        /// <param name="basicToolBar"></param>
        public void AddToolBar(BasicToolBar basicToolBar)
        {
            // Each toolbar added this way is docked to the top edge of the map window.
            basicToolBar.Dock = DockStyle.Top;
            this.Controls.Add(basicToolBar);
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MapEx
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "MapEx";
            this.Tag = "MapEx";
            this.Text = "MapEx";
            this.ResumeLayout(false);
        }

        #endregion
    }

}
