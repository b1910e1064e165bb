/*
 * Builds the example's main window: a docking area, a menu whose one item opens the field-count
 * dialog, and a status bar for messages. The constructor gives ComsStatic.Instance the sample
 * workspace, the dock panel and this form as message sink. OnLoad then shows the map and registers
 * its map control. It fills a layer group with the pipe and pipe-point datasets and calls
 * ComsStatic.SetDatasetVector last, once both layers are on the map.
 */
using System;
using System.Windows.Forms;
using SuperMap.Mapping;
using WeifenLuo.WinFormsUI.Docking;

namespace SeldaTec.MapBasic.Example
{
    /// <summary>
    /// The caller's main window: a DockPanel holding MapEx, with ComsStatic set up the way the
    /// library expects, and a menu that opens the field-count condition dialog.
    /// </summary>
    public class MainForm : Form, IMessageInterface
    {
        public readonly DockPanel DockPanel = new DockPanel() { Dock = DockStyle.Fill, DocumentStyle = DocumentStyle.DockingWindow, Theme = new DockTheme.PlainTheme() };
        public readonly MapEx MapEx = new MapEx();
        private readonly ToolStripStatusLabel m_MessageLabel = new ToolStripStatusLabel();

        public MainForm()
        {
            Text = "SeldaTec.MapBasic 示例";
            Tag = "MainControls";
            Size = new System.Drawing.Size(1200, 800);
            MenuStrip menu = new MenuStrip();
            // Each click builds a new dialog with a new CountPanel, owned by this form.
            menu.Items.Add("字段统计", null, (s, e) => new ConditionForm(new CountPanel()).Show(this));
            StatusStrip status = new StatusStrip();
            status.Items.Add(m_MessageLabel);
            // The fill panel is added before the menu and status strip. WinForms docks those two
            // first, so the panel takes only the space left between them.
            Controls.Add(DockPanel);
            Controls.Add(menu);
            Controls.Add(status);
            ComsStatic.Instance.SetWorkspace(SampleData.CreateWorkspace());
            ComsStatic.Instance.SetDockPanel(DockPanel);
            ComsStatic.Instance.SetIMessageInterface(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            MapEx.Show(DockPanel, DockState.Document);
            ComsStatic.Instance.SetMapControl(MapEx.MapControl);
            LayerGroup group = MapEx.MapControl.Map.Layers.AddGroup("LayerGroup");
            // The pipe layer's caption comes from ComsStatic.dvGXCaption, while the point layer's
            // caption is fixed text.
            Layer pipes = Layer.CreateLayer(ComsStatic.gsGuanXian, null);
            pipes.Caption = ComsStatic.dvGXCaption;
            group.Add(pipes);
            Layer points = Layer.CreateLayer(ComsStatic.gsGuanDian, null);
            points.Caption = "供水管点";
            group.Add(points);
            MapEx.MapControl.Map.Layers.AddGroup("LayerGroup#1");
            // Runs after both layers are in the group, so it sees the map as filled here.
            ComsStatic.SetDatasetVector();
        }

        /// <summary>
        /// Both message methods write the same status label, black for info and red for errors;
        /// each message replaces the previous one.
        /// </summary>
        public void ShowInfo(string msg)
        {
            m_MessageLabel.ForeColor = System.Drawing.Color.Black;
            m_MessageLabel.Text = msg;
        }

        public void ShowError(string msg)
        {
            m_MessageLabel.ForeColor = System.Drawing.Color.Red;
            m_MessageLabel.Text = msg;
        }
    }
}
