/*
 * Shows a list of DataTables as tabs, each page holding a grid named "dgv" and tagged with its
 * table name. The Excel button finds every control named "dgv" and exports all of them in one
 * call. Double-clicking a row finds the layer among ComsStatic.MapLayersUsed whose name or caption
 * contains the grid's tag. That layer is cached until a grid with a different tag is clicked. The
 * map is then centred on the feature whose id is in the row's smid cell, and that point is passed
 * to DoTrackingPoint.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SeldaTec.Commons;
using Sunny.UI;

using SuperMap.Mapping;
using SuperMap.Data;

namespace SeldaTec.MapBasic.Results
{
    public class RWWithDataGridViewMulti : ResultWindow
    {
        private UITabControl tabControl = new UITabControl()
        {
            Dock = System.Windows.Forms.DockStyle.Fill,
            MenuStyle = Sunny.UI.UIMenuStyle.Custom,
            Style = Sunny.UI.UIStyle.Custom,
            TabBackColor = System.Drawing.Color.White,
            TabSelectedColor = System.Drawing.Color.White,
            TabUnSelectedForeColor = System.Drawing.Color.Black
        };

        /// <summary>
        /// Cached layer together with the grid tag it was found for; both change only in
        /// Dgv_CellMouseDoubleClick.
        /// </summary>
        private Layer m_LayerSelect = null;
        private string dgvTag = string.Empty;

        private void UiSymbolButtonExportToExcel_Click(object sender, EventArgs e)
        {

            List<DataGridView> dgvs = new List<DataGridView>();
            // Searching children matches by Name at any depth, so it reaches the grids inside tab
            // pages; this works only because every grid is named "dgv".
            foreach (Control ctrl in Controls.Find("dgv", true))
            {
                DataGridView dgv = ctrl as DataGridView;
                if (dgv == null)
                {
                    continue;
                }
                dgvs.Add(dgv);
            }

            // An empty message means success, the cancel marker means the user cancelled and
            // nothing is reported, and any other text is shown as the failure reason.
            string strMsg = ExportDgvToExcel.ExportExcel(dgvs);
            if (string.IsNullOrEmpty(strMsg))
            {
                ComsStatic.ShowOKLog("导出Excel文件成功", "");
                return;
            }
            else if (strMsg == ExportDgvToExcel.CANCELRESULTSTRING) return;

            ComsStatic.ShowErrorLog("导出Excel文件失败，原因是" + strMsg, "");
        }

        public RWWithDataGridViewMulti()
        {
            Controls.Add(tabControl);

            CreateExportExcelButton();
            uiSymbolButtonExportToExcel.Click += UiSymbolButtonExportToExcel_Click;
        }

        public override void ShowData(object data)
        {
            // data must be a non-null List<DataTable>; each call appends new pages after any
            // existing ones.
            List<DataTable> dataTables = data as List<DataTable>; //需要显示的数据

            for (int i = 0; i < dataTables.Count; i++)
            {
                UIPage page = new UIPage { Text = dataTables[i].TableName };
                UIDataGridView dgv = new UIDataGridView() { Name = "dgv", Tag = dataTables[i].TableName };
                page.Controls.Add(dgv);
                dgv.CellMouseDoubleClick += Dgv_CellMouseDoubleClick;
                tabControl.AddPage(page);
                // A grid first shown later rebuilds its columns and loses this set-up, so its
                // tab is current while it is set up.
                tabControl.SelectedIndex = i;

                ComsStatic.setUIDataGridView(dgv, dataTables[i], null, null);
            }
            // After every grid has been set up, the first tab is shown.
            tabControl.SelectedIndex = 0;
        }

        private void Dgv_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridView dg = sender as DataGridView;
            if (dg == null) return;
            // The search runs only when the clicked grid's tag differs from the cached one. For
            // example, clicking grid A twice searches once, and clicking grid B then searches
            // again.
            if (dgvTag == string.Empty || dgvTag != dg.Tag?.ToString())
            {
                dgvTag = dg.Tag?.ToString();
                // Cleared before searching, so a tag with no matching layer cannot reuse the
                // previous grid's layer.
                m_LayerSelect = null;
                foreach (Layer layer in ComsStatic.MapLayersUsed)
                {
                    if (layer.Name.Contains(dg.Tag.ToString()) || layer.Caption.Contains(dg.Tag.ToString()))
                    {
                        m_LayerSelect = layer;
                        break;
                    }
                }
            }

            // Needs exactly one selected row and a matching layer.
            if (!(dg.SelectedRows != null && dg.SelectedRows.Count == 1) || m_LayerSelect == null) return;
            // The grid must have a smid column; an id of 0 is treated as no feature.
            int id = ComsStatic.StringToInt(dg.SelectedRows[0].Cells["smid"].Value);
            if (id == 0) return;
            var dataset = m_LayerSelect.Dataset as DatasetVector;
            var features = dataset.GetAllFeatures();
            if (!features.ContainsKey(id)) return;
            SuperMap.Data.Geometry geo = features[id].GetGeometry();
            ComsStatic.MapControl.Map.Center = geo.InnerPoint;

            // Only the coordinates of the geometry's InnerPoint are passed on.
            new DoTrackingPoint().Doing(geo.InnerPoint.X, geo.InnerPoint.Y);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RWWithDataGridViewMulti
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "RWWithDataGridViewMulti";
            this.ResumeLayout(false);
        }
    }
}
