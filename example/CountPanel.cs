/*
 * Lets the user pick one vector layer and some of its fields, counts that layer's records grouped
 * by the checked fields, and opens one bar-chart window per returned table. Picking a layer
 * refills the field list from that layer's dataset. Do reads the first selected layer and the
 * checked items when it runs. ShowResult takes Do's result as a List<DataTable>.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SeldaTec.MapBasic.Conditions;
using SeldaTec.MapBasic.Results;
using Sunny.UI;
using SuperMap.Data;
using WeifenLuo.WinFormsUI.Docking;

namespace SeldaTec.MapBasic.Example
{
    /// <summary>
    /// Counts the picked layer's records by the picked fields and shows each field's counts as a
    /// bar chart with its table.
    /// </summary>
    public class CountPanel : ConditionPanel
    {
        public readonly LayerWithDataListPanel LayerList = new LayerWithDataListPanel();
        public readonly CheckedListBox FieldList = new CheckedListBox() { Dock = DockStyle.Right, Width = 200, CheckOnClick = true };

        public CountPanel()
        {
            ConditionPanelName = "字段统计";
            Controls.Add(LayerList);
            Controls.Add(FieldList);
            LayerList.LoadToVector(false, true);
            // The foreach casts every child of LayerList to UIRadioButton, so any other control
            // there would throw. Only buttons that exist once LoadToVector has run get the
            // handler.
            foreach (UIRadioButton radio in LayerList.Controls)
            {
                radio.ValueChanged += Layer_ValueChanged;
            }
        }

        private void Layer_ValueChanged(object sender, bool value)
        {
            // ValueChanged also fires for the button being cleared; only the newly picked one
            // refills the list.
            if (!value) return;
            // Each radio button carries its SuperMap layer in Tag.
            DatasetVector dv = ((SuperMap.Mapping.Layer)((Control)sender).Tag).Dataset as DatasetVector;
            FieldList.Items.Clear();
            foreach (string field in ComsStatic.GetFieldInfos(dv))
            {
                // Do later reads each checked item's Key, so the key must be the field name, not
                // the caption.
                FieldList.Items.Add(new DoListItem(field, dv.FieldInfos[field].Caption));
            }
        }

        public override object Do(DockPanel dockPanel)
        {
            // With no layer or no checked field, Do returns false instead of a table list.
            if (LayerList.SelectLayers.Count == 0 || FieldList.CheckedItems.Count == 0) return false;
            string[] fields = FieldList.CheckedItems.Cast<DoListItem>().Select(item => item.Key).ToArray();
            // Only the first selected layer is counted.
            return ComsStatic.TongJiFieldGroupCount(LayerList.SelectLayers[0].Dataset as DatasetVector, fields);
        }

        public override void ShowResult(object result, DockPanel dockPanel, string caption)
        {
            foreach (DataTable table in (List<DataTable>)result)
            {
                // Each table gets its own document window titled caption-tableName; caption
                // "Count" and table "cz" give "Count-cz".
                RWWithChartBar chart = new RWWithChartBar() { Text = caption + "-" + table.TableName };
                chart.TabText = chart.Text;
                chart.Show(dockPanel, DockState.Document);
                chart.ShowData(table);
            }
        }
    }
}
