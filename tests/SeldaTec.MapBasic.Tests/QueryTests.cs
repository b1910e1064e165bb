/*
 * These tests check ComsStatic's query, statistics, layer and control-binding helpers against the
 * test workspace's pipe dataset gsGX and point dataset gsGD. Datasets and map objects are reached
 * through Ui.Do. Rows flattens DataTable rows into "a:b" strings so whole results compare in one
 * assert. Tests that change shared state (the current map control, layer flags, the ini file,
 * config records) save it first and restore it in finally, so later tests see the original
 * workspace.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SeldaTec.Commons;
using Sunny.UI;
using SuperMap.Data;
using SuperMap.Mapping;
using Xunit;

namespace SeldaTec.MapBasic.Tests
{
    public class QueryTests
    {
        static DatasetVector Gx => Ui.Do(() => ComsStatic.gsGuanXian);
        static DatasetVector Gd => Ui.Do(() => ComsStatic.gsGuanDian);

        /// <summary>
        /// DBNull renders as an empty string, which is how the all-empty start columns appear in
        /// PipeEndsTakePointsAndHeights.
        /// </summary>
        static IEnumerable<string> Rows(DataTable dt, params string[] cols)
        {
            return dt.Rows.Cast<DataRow>().Select(r => string.Join(":", cols.Select(c => r[c])));
        }

        [Fact]
        public void AttributeQueriesFilterGroupOrderAndPickFields()
        {
            DatasetVector gx = Gx;
            // The filter keeps non-null cz, only CZ and GJ are returned, and the last array orders
            // by GJ. The columns come back named cz and gj, with the field captions as Caption.
            DataTable dt = ComsStatic.QueryDataTable(gx, "cz is not null", new[] { "CZ", "GJ" }, null, new[] { "GJ" });
            Assert.Equal(new[] { "材质", "管径" }, dt.Columns.Cast<DataColumn>().Select(c => c.Caption));
            Assert.Equal(new[] { "PE:150", "PE:200", "铸铁:300" }, Rows(dt, "cz", "gj"));
            // Grouping and ordering by cz gives each distinct value once, with null sorting first.
            Assert.Equal(new object[] { null, "PE", "铸铁" }, ComsStatic.QueryFieldsValueList(gx, null, "cz", new[] { "cz" }, new[] { "cz" }));
            Recordset rs = ComsStatic.QueryRecordsetDynamic(gx, "cz='PE'", new[] { "gj" });
            // The dynamic recordset holds only the requested field, and HasField matches names
            // regardless of case.
            Assert.True(ComsStatic.HasField(rs, "GJ"));
            Assert.False(ComsStatic.HasField(rs, "cz"));
            Assert.Equal(new[] { "200", "150" }, Rows(ComsStatic.RecordsetToDataTable(rs, false), "gj"));
            // Without the flag, the table is named after the dataset, gsGX.
            Assert.Equal("gsGX", ComsStatic.RecordsetToDataTable(rs).TableName);
            // Single values come back as strings, so 11.8 is "11.8".
            Assert.Equal("11.8", ComsStatic.GetOnlyValueByField(Gd, "bsm='F1'", "dmgc"));
        }

        [Fact]
        public void OnlyValueNeedsAValidFilterAndOneRecord()
        {
            // An invalid filter gives null, and so does a filter that does not match exactly one
            // record.
            Assert.Null(ComsStatic.GetOnlyValueByField(Gd, "bsm=", "bsm"));
            Assert.Null(ComsStatic.GetOnlyValueByField(Gd, "fldm='供水节点'", "bsm"));
        }

        [Fact]
        public void FieldCountsOneTableAFieldWithUnknownAndTotal()
        {
            // One table per field that exists, so "nosuch" is skipped, named by the field caption.
            // Its rows are the null count as "未知", each value's count, and a total named caption +
            // "总量": 1 + 2 + 1 = 4.
            List<DataTable> list = ComsStatic.TongJiFieldGroupCount(Gx, new[] { "cz", "nosuch", "fldm" });
            Assert.Equal(new[] { "材质", "分类代码" }, list.Select(t => t.TableName));
            Assert.Equal(new[] { "未知:1", "PE:2", "铸铁:1", "材质总量:4" }, Rows(list[0], "类别", "数量"));

            // A field with no caption names its total row with the bare field name. An empty
            // dataset still gets both the "未知" row and the total row, at 0.
            DatasetVector empty = ComsStatic.Datasource.Datasets.Create(new DatasetVectorInfo() { Name = "QueryTestsEmpty", Type = DatasetType.Tabular });
            empty.FieldInfos.Add(new FieldInfo("cz"));
            list = ComsStatic.TongJiFieldGroupCount(empty, new[] { "cz" });
            Assert.Equal(new[] { "未知:0", "cz总量:0" }, Rows(list.Single(), "类别", "数量"));
        }

        [Fact]
        public void PointTypesSplitIntoTheirOwnLayers()
        {
            // The bsm values expected in each point layer; a layer not listed must be empty.
            Dictionary<string, string> bsms = new Dictionary<string, string>() { { "dvJD", "J1 J2" }, { "dvFM", "F1" }, { "dvXFS", "X1" }, { "dvSB", "S1" } };
            Ui.Do(() =>
            {
                LayerGroup group = (LayerGroup)ComsStatic.MapControl.Map.Layers.FindLayer("LayerGroup");
                // Every point layer has the same six fields, holds only points of its own type,
                // and carries its LayerEx caption in the group.
                foreach (LayerEx lex in ComsStatic.layerExList)
                {
                    DatasetVector dv = (DatasetVector)ComsStatic.Datasource.Datasets[lex.Dataset];
                    Assert.Equal(new[] { "fldm", "bsm", "x", "y", "dmgc", "ms" }, ComsStatic.GetFieldInfos(dv));
                    Assert.Equal(bsms.ContainsKey(lex.Dataset) ? bsms[lex.Dataset] : "", string.Join(" ", ComsStatic.QueryFieldsValueList(dv, null, "bsm")));
                    Assert.Equal(lex.Caption, group.Single(l => l.Dataset == dv).Caption);
                }
            });
        }

        [Fact]
        public void LayerListsAndSwitches()
        {
            Ui.Do(() =>
            {
                List<Layer> layers = ComsStatic.MapLayers;
                // Twelve layers in the test map. Here the used and all lists equal the plain list.
                Assert.Equal(12, layers.Count);
                Assert.Same(ComsStatic.gsGuanXian, ComsStatic.LayerGuanXian.Dataset);
                Assert.Equal(layers, ComsStatic.MapLayersUsed);
                Assert.Equal(layers, ComsStatic.MapLayersAll);
                // A map whose groups hold no layers yet gives empty lists.
                SuperMap.UI.MapControl main = ComsStatic.MapControl, bare = new SuperMap.UI.MapControl();
                bare.Map.Layers.AddGroup("LayerGroup");
                bare.Map.Layers.AddGroup("LayerGroup#1");
                ComsStatic.Instance.SetMapControl(bare);
                try
                {
                    Assert.Empty(ComsStatic.MapLayers);
                    Assert.Empty(ComsStatic.MapLayersUsed);
                }
                finally
                {
                    ComsStatic.Instance.SetMapControl(main);
                }
                // Each layer's flags are saved so the finally can restore them.
                Dictionary<Layer, bool[]> saved = layers.ToDictionary(l => l, l => new[] { l.IsVisible, l.IsSelectable });
                Func<Func<Layer, bool>, string> names = f => string.Join(" ", layers.Where(f).Select(l => l.Dataset.Name));
                try
                {
                    // With true, only the named layer stays selectable, found here by caption.
                    // With false, only the named layer, found by dataset name, is made
                    // unselectable.
                    ComsStatic.SetLayersIsSelectableFalse("供水管线", true);
                    Assert.Equal("gsGX", names(l => l.IsSelectable));
                    ComsStatic.SetLayersIsSelectableFalse("gsGD", false);
                    Assert.Equal("gsGD", names(l => !l.IsSelectable));
                    // A "dataset@datasource" name also matches, leaving only dvFM visible.
                    ComsStatic.SetLayersIsVisibleFalse("dvFM@gsdata", true);
                    Assert.Equal("dvFM", names(l => l.IsVisible));
                }
                finally
                {
                    foreach (Layer l in layers)
                    {
                        l.IsVisible = saved[l][0];
                        l.IsSelectable = saved[l][1];
                    }
                }
            });
        }

        [Fact]
        public void PipeEndsTakePointsAndHeights()
        {
            DataTable dt = ComsStatic.QueryDataTable(Gx, "qsdh='J1' or qsdh='X1'");
            // The added row starts at a nonexistent point "Q'9", which has a quote in it, and ends
            // at J1.
            DataRow odd = dt.Rows.Add();
            odd["qsdh"] = "Q'9";
            odd["zddh"] = "J1";
            // Fills each end's point SmID, x and y, ground height and depth, and the elevation as
            // ground minus depth: 12.5 − 1.2 = 11.3. An unknown start leaves the start columns
            // empty and still fills the end.
            ComsStatic.GetJSLKbyJSJDPT(dt);
            string[] cols = { "qdsmid", "qdsmx", "qdsmy", "qddmgc", "qdgdms", "qdgc", "zdsmid", "zdsmx", "zdsmy", "zddmgc", "zdgdms", "zdgc" };
            Assert.Equal(new[] { "1:0:0:12.5:1.2:11.3:2:100:0:12.1:1.1:11", "4:220:80:11.2:1.0:10.2:5:220:140:10.9:0.8:10.1", "::::::1:0:0:12.5:1.2:11.3" }, Rows(dt, cols));
        }

        [Fact]
        public void ConfigurationFromWwconfigAndIni()
        {
            Dictionary<string, object> pz = Ui.Do(() => ComsStatic.getGuanXianPeiZhi("管线配置"));
            // Keys are material + "_" + setting, and the values are strings in record order.
            Assert.Equal(new[] { "PE_gxyjnx", "PE_gxbznx", "PE_gxms", "铸铁_gxyjnx", "铸铁_gxbznx", "铸铁_gxms" }, pz.Keys);
            Assert.Equal(new object[] { "30", "50", "1.0", "40", "60", "1.2" }, pz.Values);
            // An unknown configuration type, even one with a quote in it, gives an empty
            // dictionary.
            Assert.Empty(ComsStatic.getGuanXianPeiZhi("O'Neil"));
            Assert.Equal("gsdata", ComsStatic.Datasource.Alias);
            byte[] ini = File.ReadAllBytes(IniHelper.IniPath);
            try
            {
                // The ini is replaced by a single line, and WorkspaceMapIndex reads 3 from it. The
                // original bytes are written back in finally.
                File.WriteAllText(IniHelper.IniPath, "WorkspaceMapIndex=3");
                Assert.Equal(3, ComsStatic.WorkspaceMapIndex);
            }
            finally
            {
                File.WriteAllBytes(IniHelper.IniPath, ini);
            }
        }

        [Fact]
        public void LabelStyleFromConfigRowElseDefault()
        {
            DatasetVector config = Ui.Do(() => ComsStatic.dvConfig);
            TextStyle fallback = ComsStatic.textStyle_Brown_6mm_BottomLeft;
            // With no style row in the config, the shared fallback instance itself is returned.
            Assert.Same(fallback, ComsStatic.BiaoZhuFengGe());
            // A snapshot of every config record; Truncate plus Append restores the dataset to it.
            Recordset saved = config.Query((string)null, CursorType.Static);
            Action<string> add = xml => config.AddRecord(new Dictionary<string, object>() { { "pzlx", "标注风格配置" }, { "pzKey", "TextStyleKey" }, { "pzValue", xml } });
            try
            {
                // A parseable TextStyle XML yields a new style instead of the fallback.
                add("<TextStyle><ForeColor>#0000FF</ForeColor><FontHeight>4.5</FontHeight></TextStyle>");
                Assert.NotSame(fallback, ComsStatic.BiaoZhuFengGe());
                config.Truncate();
                config.Append(saved);
                // A root element other than TextStyle fails to parse, so the fallback returns.
                add("<Style/>");
                Assert.Same(fallback, ComsStatic.BiaoZhuFengGe());
            }
            finally
            {
                config.Truncate();
                config.Append(saved);
            }
        }

        [Fact]
        public void MaxAndMinOfAField()
        {
            Assert.Equal(12.5, ComsStatic.GetMaxValue(Gd, "dmgc"));
            Assert.Equal(60, ComsStatic.GetMinValue(Gx, "cd"));
            Assert.Equal(120, ComsStatic.GetMaxValueInt(Gx, "cd"));
        }

        [Fact]
        public void ControlsBindToLayersAndFieldValues()
        {
            Ui.Do(() =>
            {
                UIComboBox layers = new UIComboBox(), noPipes = new UIComboBox(), values = new UIComboBox();
                // All twelve layers are listed and the first, 加压站, is selected. Passing false
                // drops the pipe layer gsGX and keeps the order.
                ComsStatic.BindUICombox(layers);
                ComsStatic.BindUICombox(noPipes, false);
                Assert.Equal(12, layers.Items.Count);
                Assert.Equal("加压站", layers.SelectedItem.ToString());
                Assert.Equal(layers.Items.Cast<DoListItem>().Select(i => i.Key).Where(k => k != "gsGX"), noPipes.Items.Cast<DoListItem>().Select(i => i.Key));
                CheckedListBox clb = new CheckedListBox();
                ComsStatic.BindDataTableOnCheckedListBox(ComsStatic.gsGuanXian, clb, "cz");
                ComsStatic.BindDataTableOnComboBox(ComsStatic.gsGuanXian, values, "cz");
                // The distinct cz values with null shown as "未知" first. The combo box gets the
                // same items and selects the first.
                Assert.Equal(new object[] { "未知", "PE", "铸铁" }, clb.Items.Cast<object>());
                Assert.Equal(clb.Items.Cast<object>(), values.Items.Cast<object>());
                Assert.Equal("未知", values.SelectedItem);
            });
        }

        [Fact]
        public void CheckAllInvertNone()
        {
            Ui.Do(() =>
            {
                CheckedListBox clb = new CheckedListBox();
                clb.Items.AddRange(new object[] { "甲", "乙", "丙" });
                clb.SetItemChecked(1, true);
                // Mode 2 inverts the checks, so only index 1 checked becomes 0 and 2. Mode 1
                // checks all, and mode 3 clears all.
                ComsStatic.CheckListBoxDo(clb, 2);
                Assert.Equal(new[] { 0, 2 }, clb.CheckedIndices.Cast<int>());
                ComsStatic.CheckListBoxDo(clb, 1);
                Assert.Equal(3, clb.CheckedItems.Count);
                ComsStatic.CheckListBoxDo(clb, 3);
                Assert.Empty(clb.CheckedItems);
            });
        }

        [Fact]
        public void NumberBoxTakesDigitsSignAndPointOnly()
        {
            Func<char, bool> passes = c =>
            {
                KeyPressEventArgs e = new KeyPressEventArgs(c);
                // A null sender is accepted. Handled left false means the key is kept.
                ComsStatic.uiTextBox_num_KeyPress(null, e);
                return !e.Handled;
            };
            // Digits, backspace, '.' and '-' pass, and letters are blocked.
            Assert.Equal("0123456789\b.-", new string("0123456789\b.-xan".Where(passes).ToArray()));
        }

        [Fact]
        public void UndoAllEditsRunsEveryStepAndClears()
        {
            List<int> undone = new List<int>();
            EditHistory eh = new EditHistory();
            foreach (int n in new[] { 1, 2, 3 }) eh.Add(() => undone.Add(n));
            // Undo runs the steps in reverse order of adding and leaves nothing to undo.
            ComsStatic.EditHistoryUndo(eh);
            Assert.Equal(new[] { 3, 2, 1 }, undone);
            Assert.False(eh.CanUndo);
        }
    }
}
