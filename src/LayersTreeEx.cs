/*
 * Tool window showing a SuperMap LayersTree bound to a given map control's Map. Label editing,
 * multi-select and node dragging are off, and four interaction types are routed to a handler that
 * only marks key events handled. Its load handler hides and locks the members of "LayerGroup#1",
 * makes the shared map layers read-only, and expands the tree.
 */
using WeifenLuo.WinFormsUI.Docking;
using SuperMap.UI;
using System.Windows.Forms;
using SuperMap.Mapping;


namespace SeldaTec.MapBasic
{
    /// <summary>
    /// 图层列表窗口
    /// </summary>
    public class LayersTreeEx : ToolWindowExtend
    {
        private MapControl m_MapControl;
        private LayersTree m_LayersTree;

        /// <summary>
        /// 图层列表窗口构造函数
        /// </summary>
        public LayersTreeEx(MapControl m)
        {
            this.TabText = "图层列表";
            this.Text = "LayersTreeEx图层列表";
            this.Tag = "MainControls";
            this.m_MapControl = m;
            m_LayersTree = new LayersTree()
            {
                Name = "LayersTreeEx",
                Dock = DockStyle.Fill
            };
            m_LayersTree.LabelEdit = false;
            m_LayersTree.Font = new System.Drawing.Font("微软雅黑", 9F);
            m_LayersTree.ItemHeight = 23;
            m_LayersTree.ShowRootLines = true;
            m_LayersTree.MultiSelect = false;
            m_LayersTree.DragNodeEnabled = false;
            m_LayersTree.ShowVisibleScaleSign = true;
            m_LayersTree.Icons = TreeIconTypes.Dataset | TreeIconTypes.Map;
            // Binding to this Map makes the tree list that map's layers.
            m_LayersTree.Map = this.m_MapControl.Map;
            // The Hover, MouseOver, DataFlash and BoxSelect entries each get a handler whose only
            // effect is setting Handled.
            m_LayersTree.Interactions[InteractionType.Hover] = new KeyEventHandler(KeyEventHandlerNull);
            m_LayersTree.Interactions[InteractionType.MouseOver] = new KeyEventHandler(KeyEventHandlerNull);
            m_LayersTree.Interactions[InteractionType.DataFlash] = new KeyEventHandler(KeyEventHandlerNull);
            m_LayersTree.Interactions[InteractionType.BoxSelect] = new KeyEventHandler(KeyEventHandlerNull);
            this.Controls.Add(m_LayersTree);
        }

        private void LayersTreeEx_Load(object sender, System.EventArgs e)
        {
            // The group is found by its fixed name. Each member is hidden and can be neither
            // edited nor selected.
            LayerGroup layerGroup = m_MapControl.Map.Layers.FindLayer("LayerGroup#1") as LayerGroup;
            foreach (Layer layer in layerGroup)
            {
                layer.IsVisible = false;
                layer.IsEditable = false;
                layer.IsSelectable = false;
            }
            // Every layer in the shared ComsStatic.MapLayers list is made read-only, including
            // layers outside the group above.
            foreach (Layer layer in ComsStatic.MapLayers)
            {
                layer.IsEditable = false;
            }
            // Expanding runs after the layer flags change, so every node is shown.
            this.m_LayersTree.ExpandAll();
        }

        private void KeyEventHandlerNull(object sender = null, KeyEventArgs e = null)
        {
            e.Handled = true;
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LayersTreeEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "LayersTreeEx";
            this.Text = "LayerTreeExText";
            this.Load += new System.EventHandler(LayersTreeEx_Load);
            this.ResumeLayout(false);

        }
    }

}
