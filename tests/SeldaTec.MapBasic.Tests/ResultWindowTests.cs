/*
 * Exercises the result windows (a plain table, tabbed tables, a bar chart and a pie chart) by
 * docking each one at the bottom of the main dock panel and driving it on the UI thread through
 * Ui.Do. Each test loads records from the open data source with Records and runs its checks inside
 * In, which always closes the window again. Shown reads a grid the way a user sees it, and Rows
 * reads an exported sheet in the same shape, so a grid and its export compare directly.
 * AssertFlashes is also used by WindowTests to check the map's centring and blinking.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using SeldaTec.Commons;
using SeldaTec.MapBasic.Results;
using Sunny.UI;
using SuperMap.Data;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace SeldaTec.MapBasic.Tests
{
    public class ResultWindowTests
    {
        /// <summary>
        /// Returns the window it was given, so a caller can build, dock and keep it in one
        /// expression.
        /// </summary>
        internal static T Show<T>(T window) where T : DockContent
        {
            Ui.Do(() => window.Show(Ui.Main.DockPanel, DockState.DockBottom));
            return window;
        }

        /// <summary>
        /// The finally block closes the window even when an assertion throws, so a failed test
        /// leaves no docked window behind for the next one.
        /// </summary>
        static void In(DockContent window, Action test)
        {
            Show(window);
            try
            {
                test();
            }
            finally
            {
                Ui.Do(() => window.Close());
            }
        }

        static DataTable Records(string dataset)
        {
            // The as-cast turns a dataset that is not a DatasetVector into null before the query
            // runs.
            return Ui.Do(() => ComsStatic.QueryDataTable(ComsStatic.Datasource.Datasets[dataset] as DatasetVector, null));
        }

        // start should centre the map on (x, y) and blink the mark three times, each staying on
        // between ticks.
        internal static void AssertFlashes(double x, double y, Action start)
        {
            SuperMap.Mapping.Map map = ComsStatic.MapControl.Map;
            List<bool> marks = new List<bool>();
            // On every map refresh, records whether the mark tagged "DoInterestPoint" is on the
            // tracking layer, so marks holds the on/off sequence of the blink.
            EventHandler seen = (s, e) => marks.Add(map.TrackingLayer.IndexOf("DoInterestPoint") > -1);
            Point2D center = Ui.Do(() => map.Center);
            // The handler is attached in the same UI call, just before start, so that the first
            // refresh is not missed. The centre is read straight after start, so the centring must
            // happen synchronously.
            Point2D centred = Ui.Do(() => { map.Refreshed += seen; start(); return map.Center; });
            int on = 0;
            // 22 polls of 100 ms cover about 2.2 s. A poll counts when the mark is present between
            // refreshes, which shows that it stays visible for a while rather than blinking for a
            // single frame.
            for (int i = 0; i < 22; i++)
            {
                Ui.Wait(100);
                on += Ui.Do(() => map.TrackingLayer.IndexOf("DoInterestPoint") > -1) ? 1 : 0;
            }
            Ui.Do(() => { map.Refreshed -= seen; map.Center = center; });
            Assert.Equal(new Point2D(x, y), centred);
            // Seven refreshes are expected: the first one without the mark, then three on/off
            // pairs.
            Assert.Equal(new[] { false, true, false, true, false, true, false }, marks);
            Assert.True(on > 0, "the mark never stayed on between ticks");
        }

        /// <summary>
        /// Raises the grid's double-click through its protected OnCellMouseDoubleClick, just as a
        /// left double click at (5, 5) in column 0 would. Only the target row is selected first, so
        /// that the selection and the event's row agree.
        /// </summary>
        static void DoubleClickRow(DataGridView grid, int row)
        {
            grid.ClearSelection();
            grid.Rows[row].Selected = true;
            typeof(DataGridView).GetMethod("OnCellMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[]
            {
                new DataGridViewCellMouseEventArgs(0, row, 5, 5, new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0))
            });
        }

        static List<ISheet> Sheets(string file)
        {
            using (FileStream fs = File.OpenRead(file))
            {
                // The .xls file is read through HSSF. The stream is opened only to build the
                // workbook and is closed again by the using block.
                HSSFWorkbook book = new HSSFWorkbook(fs);
                return Enumerable.Range(0, book.NumberOfSheets).Select(book.GetSheetAt).ToList();
            }
        }

        static string[][] Rows(ISheet sheet)
        {
            // Reads every row from 0 to LastRowNum as string cell values, so the export must write
            // each cell as text for the comparison to hold.
            return Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r).Cells.Select(c => c.StringCellValue).ToArray()).ToArray();
        }

        static string[][] Shown(DataGridView grid)
        {
            // Only visible columns are kept, ordered by DisplayIndex, so hidden columns drop out
            // and reordered ones appear as the user sees them.
            List<DataGridViewColumn> columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            // The header row comes first, then one string array per grid row, matching the layout
            // that Rows reads back from a sheet.
            return new[] { columns.Select(c => c.HeaderText).ToArray() }
                .Concat(grid.Rows.Cast<DataGridViewRow>().Select(r => columns.Select(c => r.Cells[c.Index].Value.ToString()).ToArray())).ToArray();
        }

        // Clicks the button, then cancels the save dialog it opens; true when one opened.
        static bool ClickAndCancel(Control window, string button, string title)
        {
            // The click is posted with BeginInvoke so that the modal save dialog it opens does not
            // block this thread. The loop then polls for a form with the given title, up to 50 ×
            // 100 ms = 5 s.
            Button b = Ui.Do(() => Ui.All(window).OfType<Button>().Single(c => c.Name == button));
            Ui.Main.BeginInvoke(new Action(b.PerformClick));
            Form dialog = null;
            for (int i = 0; i < 50 && dialog == null; i++)
            {
                Ui.Wait(100);
                dialog = Ui.Do(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title));
            }
            if (dialog != null) Ui.Do(() => dialog.Close());
            // The pause after cancelling gives the click handler time to finish, so the log and
            // tip checks that follow see its final effect.
            Ui.Wait(300);
            return dialog != null;
        }

        static long LogLength()
        {
            // A missing log file counts as length 0, so a before/after comparison still works when
            // nothing has been logged yet.
            return File.Exists(LogHelper.LogPath) ? new FileInfo(LogHelper.LogPath).Length : 0;
        }

        [Fact]
        public void TableResultHidesSmColumnsLocatesRowOnMapAndExportsRows()
        {
            RWWithDataGridView rw = Ui.Do(() => new RWWithDataGridView{ Text = "查询结果" });
            string file = Path.GetTempFileName();
            In(rw, () =>
            {
                Ui.Do(() => rw.ShowData(Records("gsGX")));
                UIDataGridView grid = Ui.Do(() => Ui.Find<UIDataGridView>(rw));
                string[][] shown = Ui.Do(() => Shown(grid));
                Assert.Equal(new[] { "分类代码", "材质", "管径", "长度" }, shown[0]);
                // Row 2 of shown is the second data row, because row 0 is the header.
                Assert.Equal(new[] { "供水管线", "PE", "150", "80" }, shown[2]);

                // The pipe from J2 (100, 0) to F1 (100, 80) is located at its middle.
                AssertFlashes(100, 40, () => DoubleClickRow(grid, 1));

                // An empty string returned from ExportExcel means the export succeeded.
                Assert.Equal("", Ui.Do(() => ExportDgvToExcel.ExportExcel(grid, file)));
                ISheet sheet = Sheets(file).Single();
                Assert.Equal("查询结果", sheet.SheetName);
                Assert.Equal(shown, Rows(sheet));
            });
            // The temp file is deleted only after In has closed the window.
            File.Delete(file);
        }

        [Fact]
        public void TableResultShowsNoResultForNullAndRejectsOtherTypesWithALoggedError()
        {
            RWWithDataGridView rw = Ui.Do(() => new RWWithDataGridView());
            In(rw, () =>
            {
                Ui.Do(() => rw.ShowData(null));
                // A null input gives a one-column grid headed "执行结果" that holds the single row
                // "查询无结果".
                Assert.Equal(new[] { new[] { "执行结果" }, new[] { "查询无结果" } }, Ui.Do(() => Shown(Ui.Find<UIDataGridView>(rw))));

                // The throw is asserted inside Ui.Do, so the exception is caught on the UI thread
                // where ShowData runs.
                Ui.Do(() => Assert.Throws<ArgumentException>(() => rw.ShowData(5)));
                Assert.Equal("Error", UIMessageTip.LastKind);
                Assert.Contains("[ERROR] 需要的参数为DataTable.RWWithDataGridView中data的数据类型是System.Int32", File.ReadAllText(LogHelper.LogPath));
            });
        }

        [Fact]
        public void TabbedTablesShowOneTabEachLocateRowsAndExportOneSheetPerTab()
        {
            RWWithDataGridViewMulti rw = Ui.Do(() => new RWWithDataGridViewMulti());
            string file = Path.GetTempFileName();
            In(rw, () =>
            {
                Ui.Do(() => rw.ShowData(new List<DataTable> { Records("dvJD"), Records("dvFM"), Records("wwconfig") }));
                TabControl tabs = Ui.Do(() => Ui.Find<TabControl>(rw));
                Assert.Equal(new[] { "dvJD", "dvFM", "wwconfig" }, Ui.Do(() => tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray()));
                // Every grid named "dgv" is found in tab order, so grids[i] belongs to tab i.
                List<DataGridView> grids = Ui.Do(() => rw.Controls.Find("dgv", true).Cast<DataGridView>().ToList());
                Ui.Do(() => tabs.SelectedIndex = 1);
                Assert.Equal(new[] { "分类代码", "地面高程", "埋深" }, Ui.Do(() => Shown(grids[1])[0]));

                SuperMap.Mapping.Map map = ComsStatic.MapControl.Map;
                Point2D center = Ui.Do(() => map.Center);
                // Double-clicking the first dvFM row centres the map on (100, 80).
                Assert.Equal(new Point2D(100, 80), Ui.Do(() => { DoubleClickRow(grids[1], 0); return map.Center; }));
                // The centre is reset first, so that any move caused by the wwconfig row would
                // show up; the assertion requires that row to leave the map where it was.
                Assert.Equal(center, Ui.Do(() => { map.Center = center; DoubleClickRow(grids[2], 0); return map.Center; }));
                Ui.Wait(2200); // the flash ends before the next test

                Assert.Equal("", Ui.Do(() => ExportDgvToExcel.ExportExcel(grids, file)));
                List<ISheet> sheets = Sheets(file);
                Assert.Equal(new[] { "dvJD", "dvFM", "wwconfig" }, sheets.Select(x => x.SheetName));
                // Each grid becomes one sheet, in tab order, with the same cells as the grid
                // shows.
                Assert.Equal(Ui.Do(() => grids.Select(Shown)), sheets.Select(Rows));
            });
            File.Delete(file);
        }

        [Fact]
        public void BarChartHasASeriesAndLegendPerRowAxisFromColumnsTableBelowAndExports()
        {
            // Takes the first table returned when gsGuanXian is grouped and counted by the "cz"
            // field.
            DataTable table = Ui.Do(() => ComsStatic.TongJiFieldGroupCount(ComsStatic.gsGuanXian, new[] { "cz" })[0]);
            RWWithChartBar rw = Ui.Do(() => new RWWithChartBar{ Text = "字段统计" });
            In(rw, () =>
            {
                Ui.Do(() => rw.ShowData(table));
                UIChart chart = Ui.Do(() => Ui.Find<UIChart>(rw));
                UIBarOption option = (UIBarOption)chart.Option;
                // Each table row becomes one series and one legend entry, named by its first
                // column.
                string[] names = table.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
                Assert.Equal(names, option.Legend.Data);
                Assert.Equal(new[] { "数量" }, option.XAxis.Data);
                // Each series carries a single value parsed from the row's second column, placed
                // on the single x category "数量".
                Assert.Equal(table.Rows.Cast<DataRow>().Select(r => new[] { double.Parse(r[1].ToString()) }), option.Series.Select(x => x.Data.ToArray()));
                Assert.Equal(DockStyle.Top, chart.Dock);
                // Skip(1) drops the header, leaving the first column of the grid docked under the
                // chart.
                Assert.Equal(names, Ui.Do(() => Shown(Ui.Find<UIDataGridView>(rw)).Skip(1).Select(r => r[0]).ToArray()));

                // The log length and the last tip are captured so the test can show that
                // cancelling either save dialog neither logs anything nor shows a tip.
                long log = LogLength();
                string tip = UIMessageTip.LastText;
                Assert.True(ClickAndCancel(rw, "uiSymbolButtonExportToImage", "图片文件保存路径"));
                Assert.True(ClickAndCancel(rw, "uiSymbolButtonExportToExcel", "Excel文件保存路径"));
                Assert.Equal(log, LogLength());
                Assert.Equal(tip, UIMessageTip.LastText);
            });
        }

        [Fact]
        public void BarChartRefusesNonTablesTiltsManyLabelsAndZeroesText()
        {
            DataTable table = new DataTable();
            foreach (string c in "name,a,b,c,d,e,f".Split(',')) table.Columns.Add(c);
            table.Rows.Add("r", "1", "x", "3", "4", "5", "6");
            // More rows than the palette has colours.
            for (int i = 0; i < 100; i++) table.Rows.Add("r" + i, "1", "2", "3", "4", "5", "6");
            RWWithChartBar rw = Ui.Do(() => new RWWithChartBar());
            In(rw, () =>
            {
                // A list of tables is refused with a warning tip, and no chart option is set.
                Ui.Do(() => rw.ShowData(new List<DataTable> { table }));
                Assert.Equal("Warning", UIMessageTip.LastKind);
                Assert.Equal("数据错误，未能显示图表", UIMessageTip.LastText);
                Assert.Null(Ui.Do(() => Ui.Find<UIChart>(rw)?.Option));

                Ui.Do(() => rw.ShowData(table));
                UIBarOption option = (UIBarOption)Ui.Do(() => Ui.Find<UIChart>(rw)).Option;
                // With six value columns as x labels, the labels are tilted to 45 degrees.
                Assert.Equal(45, option.XAxis.AxisLabel.Angle);
                Assert.Equal(new double[] { 1, 0, 3, 4, 5, 6 }, option.Series[0].Data);
                // 101 rows give 101 legend entries, one per row, even though there are more rows
                // than palette colours.
                Assert.Equal(101, option.Legend.Data.Count);
            });
        }

        [Fact]
        public void PieChartHasAPiePerRowWithSlicesNamedByColumnCaptions()
        {
            DataTable table = new DataTable("管径");
            table.Columns.Add("lb").Caption = "类别";
            table.Columns.Add("pe").Caption = "PE管";
            table.Columns.Add("zt").Caption = "铸铁管";
            table.Rows.Add("北区", "2", "1");
            table.Rows.Add("南区", "0", "3");
            RWWithChartPie rw = Ui.Do(() => new RWWithChartPie());
            In(rw, () =>
            {
                Ui.Do(() => rw.ShowData(table));
                UIPieOption option = (UIPieOption)Ui.Do(() => Ui.Find<UIChart>(rw)).Option;
                // Each row becomes one pie, named by the value in its first column.
                Assert.Equal(new[] { "北区", "南区" }, option.Series.Select(x => x.Name));
                // Slices take the captions of the remaining columns, not their names "pe" and
                // "zt".
                Assert.All(option.Series, x => Assert.Equal(new[] { "PE管", "铸铁管" }, x.Data.Select(d => d.Name)));
                // The south row's "0" and "3" are parsed into slice values 0 and 3.
                Assert.Equal(new double[] { 0, 3 }, option.Series[1].Data.Select(d => d.Value));
                Assert.Equal(new[] { "PE管", "铸铁管" }, option.Legend.Data);
            });
        }

        [Fact]
        public void GridSetUpOrdersShowListHidesHideListAndPaintsRowNumbers()
        {
            UIDataGridView grid = Ui.Do(() => new UIDataGridView());
            DockContent window = Ui.Do(() => new DockContent { Controls = { grid } });
            In(window, () =>
            {
                // The show list "DMGC,fldm,bsm" shows exactly these three fields, in that order,
                // under their captions.
                Ui.Do(() => ComsStatic.setUIDataGridView(grid, Records("dvJD"), "DMGC,fldm,bsm", null));
                Assert.Equal(new[] { "地面高程", "分类代码", "标识码" }, Ui.Do(() => Shown(grid)[0]));

                // The hide list ",fldm," still hides fldm despite the empty entries around it, and
                // leaves the other fields visible.
                Ui.Do(() => ComsStatic.setUIDataGridView(grid, Records("dvJD"), null, ",fldm,"));
                Assert.Equal(new[] { "地面高程", "埋深" }, Ui.Do(() => Shown(grid)[0]));

                int dark = Ui.Do(() =>
                {
                    Bitmap bmp = new Bitmap(grid.Width, grid.Height);
                    grid.DrawToBitmap(bmp, new Rectangle(Point.Empty, grid.Size));
                    Rectangle row = grid.GetRowDisplayRectangle(1, false);
                    int n = 0;
                    // Counts dark pixels in the right half of the second row's header, skipping a
                    // 3-pixel border at the top and bottom. More than five dark pixels is taken to
                    // mean a row number was painted there.
                    for (int x = grid.RowHeadersWidth / 2; x < grid.RowHeadersWidth - 2; x++)
                        for (int y = row.Top + 3; y < row.Bottom - 3; y++)
                            if (bmp.GetPixel(x, y).GetBrightness() < 0.4) n++;
                    return n;
                });
                Assert.True(dark > 5, "no row number in the row header");
            });
        }
    }
}
