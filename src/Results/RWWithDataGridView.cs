/*
 * Shows one DataTable in a grid inside a dockable result window, with an Excel export button.
 * ShowData records the first map layer whose name or caption contains the table name.
 * Double-clicking a row reads its smid cell, looks that id up in the layer's vector dataset,
 * centres the map on the feature and starts a timer. The timer blinks a marked point on the
 * tracking layer under the tag "DoInterestPoint" and then removes it.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SeldaTec.Commons;
using Sunny.UI;

using SuperMap.Mapping;
using SuperMap.Data;
using System.Collections.Generic;

namespace SeldaTec.MapBasic.Results
{
    //需要显示属性表
    public class RWWithDataGridView : ResultWindow
    {
        private UIDataGridView m_DataGridView;
        /// <summary>
        /// Set only when ShowData finds a matching layer; if a later table matches none, the layer
        /// from the earlier call is kept.
        /// </summary>
        private Layer m_LayerSelect = null;
        private GeoPoint markPoint = null;
        /// <summary>
        /// Tick counter running from 1 to 6: odd ticks add the mark and even ticks remove it, so at
        /// 300 ms per tick the mark shows three times and is gone after about 1.8 seconds.
        /// </summary>
        private int Timertag = 1;
        private Timer TimerM = new Timer();

        public RWWithDataGridView()
        {
            m_DataGridView = new UIDataGridView();
            Controls.Add(m_DataGridView);
            m_DataGridView.CellMouseDoubleClick += DataGridView_CellMouseDoubleClick;

            CreateExportExcelButton();
            uiSymbolButtonExportToExcel.Click += UiSymbolButtonExportToExcel_Click;

            TimerM.Interval = 300;
            TimerM.Tick += new EventHandler(TimerM_Tick);
        }
        private void TimerM_Tick(object sender, EventArgs e)
        {
            if (Timertag == 6)
            {
                TimerM.Stop();
                TimerM.Enabled = false;
                Timertag = 1;
                // On the sixth tick the timer stops, the counter is reset for the next
                // double-click and any mark left on the tracking layer is removed.
                int index = ComsStatic.MapControl.Map.TrackingLayer.IndexOf("DoInterestPoint");
                if (index > -1) ComsStatic.MapControl.Map.TrackingLayer.Remove(index);
                ComsStatic.MapControl.Map.RefreshTrackingLayer();
                return;
            }

            // With no mark point, odd ticks fall through to removal as well.
            if (Timertag % 2 == 1 && markPoint != null)
            {
                ComsStatic.MapControl.Map.TrackingLayer.Add(markPoint, "DoInterestPoint");
            }
            else
            {
                int index = ComsStatic.MapControl.Map.TrackingLayer.IndexOf("DoInterestPoint");
                if (index > -1) ComsStatic.MapControl.Map.TrackingLayer.Remove(index);
            }
            Timertag++;
            ComsStatic.MapControl.Map.RefreshTrackingLayer();
        }

        private void UiSymbolButtonExportToExcel_Click(object sender, EventArgs e)
        {
            ExportToExcel(m_DataGridView);
        }

        protected void DataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (m_LayerSelect == null) return;
            // Acts only when exactly one row is selected.
            if (!(m_DataGridView.SelectedRows != null && m_DataGridView.SelectedRows.Count == 1)) return;
            // The grid must have a column named smid; a result of 0 is treated as no feature.
            int id = ComsStatic.StringToInt(m_DataGridView.SelectedRows[0].Cells["smid"].Value);
            if (id == 0) return;
            var dataset = m_LayerSelect.Dataset as DatasetVector;
            // Every feature of the dataset is fetched on each double-click and then looked up by
            // id.
            var features = dataset.GetAllFeatures();
            if (!features.ContainsKey(id)) return;
            SuperMap.Data.Geometry geo = features[id].GetGeometry();
            ComsStatic.MapControl.Map.Center = geo.InnerPoint;

            // The mark is a new point at the geometry's InnerPoint coordinates, drawn with the red
            // mark style.
            markPoint = new GeoPoint() { X = geo.InnerPoint.X, Y = geo.InnerPoint.Y };
            markPoint.Style = ComsStatic.geoStyle_Red_Mark5mm;
            TimerM.Enabled = true;
            TimerM.Start();

            ComsStatic.MapControl.Map.Refresh();
        }

        public override void ShowData(object data)        //用于显示属性Datagridview
        {
            // A null result is shown as a one-column table holding a single no-result message row.
            if (data == null)
            {
                DataTable table = new DataTable();
                table.Columns.Add("执行结果");
                DataRow row = table.NewRow();
                row[0] = "查询无结果";
                table.Rows.Add(row);
                ComsStatic.setUIDataGridView(m_DataGridView, table, null, null);
                return;
            }
            if (data is DataTable dataTable) //需要显示的数据
            {
                foreach (Layer layer in ComsStatic.MapLayers)
                {
                    // Substring match and first hit wins. For example, a table named "road" would
                    // pick a layer named "main_road" if that layer comes first.
                    if (layer.Name.Contains(dataTable.TableName) 
                        || layer.Caption.Contains(dataTable.TableName))
                    {
                        m_LayerSelect = layer;
                        break;
                    }
                }

                // A table name with characters in the CJK range becomes the Tag; otherwise the
                // window's Text is used.
                if (Regex.IsMatch(dataTable.TableName, "[\u4e00-\u9fa5]")) m_DataGridView.Tag = dataTable.TableName;
                else m_DataGridView.Tag = this.Text;

                ComsStatic.setUIDataGridView(m_DataGridView, dataTable, null, null);
            }
            else
            {
                // Any other type is logged and then thrown back to the caller as an
                // ArgumentException.
                ComsStatic.ShowErrorLog("需要的参数为DataTable", string.Format("RWWithDataGridView中data的数据类型是{0}", data.GetType()));
                throw new ArgumentException("需要的参数为DataTable");
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RWWithDataGridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "RWWithDataGridView";
            this.ResumeLayout(false);
        }
    }
}
