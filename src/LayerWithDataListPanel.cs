/*
 * Flow panel that turns the map's layers into check boxes (multi-select) or radio buttons (single
 * select). ValueChanged handlers keep m_SelectLayers in step with the user's choices, and the
 * SelectLayers property exposes that list.
 */
using Sunny.UI;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SeldaTec.MapBasic;
using SeldaTec.Commons;

namespace SeldaTec.MapBasic
{
    /// <summary>
    /// 图层列表选择控件
    /// </summary>
    public class LayerWithDataListPanel : UIFlowLayoutPanel
    {
        /// <summary>
        /// This is the live list the property returns, not a copy. In multi-select mode it holds
        /// layers in the order they were checked.
        /// </summary>
        List<SuperMap.Mapping.Layer> m_SelectLayers = new List<SuperMap.Mapping.Layer>();
        public LayerWithDataListPanel()
        {
            InitializeComponent();
            this.Text = "LayerWithDataListPanel";
            this.Dock = DockStyle.Fill;
            this.RectSides = ToolStripStatusLabelBorderSides.None;
            this.RadiusSides = UICornerRadiusSides.None;
            this.Margin = new Padding(2);
        }
        /// <summary>
        /// 所有矢量图层（矢量数据集图层）
        /// </summary>
        /// <param name="multiSelect">多选</param>
        public void LoadToVector(bool multiSelect, bool hasJSLK,bool hasOther=false)
        {
            // The default source is ComsStatic.MapLayers; hasOther switches to
            // ComsStatic.MapLayersUsed.
            List<SuperMap.Mapping.Layer> layers = ComsStatic.MapLayers;
            if (hasOther)
                layers = ComsStatic.MapLayersUsed;
            foreach (SuperMap.Mapping.Layer layer in layers)
            {
                // A layer is skipped when its dataset name equals that of ComsStatic.gsGuanXian,
                // unless hasJSLK is true. The comparison uses names only.
                if (!hasJSLK && layer.Dataset.Name == ComsStatic.gsGuanXian.Name)
                {
                    continue;
                }

                if (multiSelect)
                {
                    // The vertical position grows by 28 pixels for each control already in
                    // Controls, starting at 10.
                    UICheckBox cBtn = new UICheckBox
                    {
                        Name = layer.Name,
                        Text = layer.Caption,
                        Tag = layer,
                        Location = new Point(10, 10 + this.Controls.Count * 28),//圆角位置相差也蛮大的，还是直接控制位置了；
                        Width = 120,
                    };
                    this.Add(cBtn);
                    cBtn.ValueChanged += CBtn_ValueChanged;
                }
                else
                {
                    UIRadioButton rBtn = new UIRadioButton()
                    {
                        Name = layer.Name,
                        Text = layer.Caption,
                        Tag = layer,
                        Location = new Point(10, 10 + this.Controls.Count * 28),//圆角位置相差也蛮大的，还是直接控制位置了；
                        Width = 120
                    };
                    this.Add(rBtn);
                    rBtn.ValueChanged += RBtn_ValueChanged;
                }
            }
        }
        /// <summary>
        /// Checking appends the box's layer and unchecking removes one occurrence of it, so the
        /// list tracks the boxes currently ticked.
        /// </summary>
        private void CBtn_ValueChanged(object sender, bool value)
        {
            UICheckBox cBtn = sender as UICheckBox;
            if (cBtn.Checked)
                m_SelectLayers.Add(cBtn.Tag as SuperMap.Mapping.Layer);
            else
                m_SelectLayers.Remove(cBtn.Tag as SuperMap.Mapping.Layer);
        }

        /// <summary>
        /// Checking a radio button also unchecks another, which raises a second event. Ignoring the
        /// uncheck event and clearing before adding leaves exactly one layer in the list.
        /// </summary>
        private void RBtn_ValueChanged(object sender, bool value)
        {
            UIRadioButton rBtn = sender as UIRadioButton;
            if (!rBtn.Checked)
                return;
            m_SelectLayers.Clear();
            m_SelectLayers.Add(rBtn.Tag as SuperMap.Mapping.Layer);
        }

        /// <summary>
        /// 已选择图层，矢量数据集图层
        /// </summary>
        public List<SuperMap.Mapping.Layer> SelectLayers
        {
            get
            {
                return m_SelectLayers;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LayerWithDataListPanel
            // 
            this.FillColor = System.Drawing.Color.FromArgb(242, 242, 244);
            this.Name = "LayerWithDataListPanel";
            this.RectColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.Size = new System.Drawing.Size(1, 1);
            this.Style = Sunny.UI.UIStyle.Gray;
            this.ResumeLayout(false);
        }
    }
}
