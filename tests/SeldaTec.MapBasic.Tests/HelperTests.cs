/*
 * These tests cover ComsStatic's static helpers and the MapOperInterface registry. The helpers
 * include message tips with their log lines, number and string conversions, SQL assembly, filters
 * built from checked lists, paper sizes, height interpolation along a pipe, and CSV import.
 * UI-bound calls run through Ui.Do. The log test reads the shared log file at LogHelper.LogPath
 * and tells its own lines apart by a fresh GUID, and the CSV test writes and deletes a temp file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SeldaTec.Commons;
using Sunny.UI;
using SuperMap.Data;
using SuperMap.Layout;
using Xunit;

namespace SeldaTec.MapBasic.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Constructing an Oper registers it in MapOperInterface.AllMapOperInterface under its full
        /// type name, against the main map control.
        /// </summary>
        class Oper : MapOperInterface
        {
            public Oper() : base(Ui.Main.MapEx.MapControl, Ui.Main)
            {
            }
        }

        [Fact]
        public void MapOperationsRegisterByTypeUntilRemoved()
        {
            Dictionary<string, MapOperInterface> all = MapOperInterface.AllMapOperInterface;
            string key = typeof(Oper).FullName;
            try
            {
                // The first construction registers itself, and Assert.Same shows the dictionary
                // holds that very instance.
                Assert.Same(new Oper(), all[key]);
                // A second construction while one is registered throws ArgumentException.
                Assert.Throws<ArgumentException>(() => new Oper());
                MapOperInterface.Remove(typeof(Oper));
                Assert.False(all.ContainsKey(key));
                // Removing a type that is not registered does not throw, and a new instance can
                // then register again.
                MapOperInterface.Remove(typeof(Oper));
                Assert.Same(new Oper(), all[key]);
            }
            finally
            {
                // Removing in finally keeps the registry clear even if an assert fails, so later
                // tests and reruns can construct Oper.
                MapOperInterface.Remove(typeof(Oper));
            }
        }

        [Fact]
        public void MessagesShowTipsAndLogLines()
        {
            string id = Guid.NewGuid().ToString("N");
            Action[] calls =
            {
                () => ComsStatic.ShowErrorLog("错误" + id, "e"),
                () => ComsStatic.ShowOKLog("成功" + id, "o"),
                () => ComsStatic.ShowOK("提示" + id),
                () => ComsStatic.ShowUIMessageTipOKorError(false, "保存" + id, "f"),
                () => ComsStatic.ShowUIMessageTipOKorError(true, "删除" + id),
            };
            // UIMessageTip.LastKind and LastText hold the most recent tip, so each call's tip is
            // read right after that call.
            string[] tips = Ui.Do(() => calls.Select(call =>
            {
                call();
                return UIMessageTip.LastKind + ":" + UIMessageTip.LastText;
            }).ToArray());
            // ShowUIMessageTipOKorError appends "操作失败！" or "操作成功！" to the text, depending on the
            // flag.
            Assert.Equal(new[] { "Error:错误" + id, "Ok:成功" + id, "Ok:提示" + id, "Error:保存" + id + "操作失败！", "Ok:删除" + id + "操作成功！" }, tips);
            // Substring from '[' drops whatever precedes the level tag on each log line.
            IEnumerable<string> log = File.ReadAllLines(LogHelper.LogPath).Where(l => l.Contains(id)).Select(l => l.Substring(l.IndexOf('[')));
            // ShowOK leaves no log line. A log line is the text, a dot and the detail argument, so
            // an omitted detail leaves a trailing dot.
            Assert.Equal(new[] { "[ERROR] 错误" + id + ".e", "[INFO] 成功" + id + ".o", "[ERROR] 保存" + id + "操作失败！.f", "[INFO] 删除" + id + "操作成功！." }, log);
        }

        [Fact]
        public void ConversionsAsTheirCommentsSay()
        {
            // The digits argument rounds: "3.14159" to 2 digits gives 3.14. Null gives 0.
            Assert.Equal(new[] { 3.14, 3.14159, 0 }, new[] { ComsStatic.StringToDouble("3.14159", 2), ComsStatic.StringToDouble(3.14159), ComsStatic.StringToDouble(null) });
            // A long converts directly, while "4.2" is not an integer and gives 0, as null does.
            Assert.Equal(new[] { 42, 0, 0 }, new[] { ComsStatic.StringToInt(42L), ComsStatic.StringToInt("4.2"), ComsStatic.StringToInt(null) });
            Assert.Equal(new short[] { -7, 0 }, new[] { ComsStatic.StringToInt16("-7"), ComsStatic.StringToInt16(null) });
            Assert.Equal(new[] { 1.5f, 0 }, new[] { ComsStatic.StringToFloat("1.5"), ComsStatic.StringToFloat(null) });
            Assert.Equal("'PE'", ComsStatic.GetStrAddChar("PE", '\''));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", ComsStatic.getMd5Hash("ab", "c"));
            Assert.Equal(new Point2D(220, 80.5), ComsStatic.GetPoint2D("220", 80.5));
            Assert.Equal(new[] { 7.0, -1 }, new[] { ComsStatic.getMaxMin(new[] { 3, -1, 7.0 }, true), ComsStatic.getMaxMin(new[] { 3, -1, 7.0 }, false) });
            // The conditions are joined after WHERE with AND, and the group clause comes before
            // the order clause even though it is passed last.
            Assert.Equal("select a from gd where a=1 and b=2 group by a order by a", ComsStatic.GetSql("select a from gd", new List<string>() { "a=1", "b=2" }, " order by a", " group by a"));
            // An empty condition list adds no WHERE at all.
            Assert.Equal("select * from gd", ComsStatic.GetSql("select * from gd", new List<string>()));
            // Each IPv4 address ends with ';'; the anchored pattern expects exactly one here.
            Assert.Matches(@"^(\d{1,3}\.){3}\d{1,3};$", ComsStatic.GetSelfIpv4List());
        }

        [Fact]
        public void CheckedValuesBecomeAFilterWithUnknownAsNull()
        {
            Ui.Do(() =>
            {
                CheckedListBox cz = new CheckedListBox(), gj = new CheckedListBox(), cd = new CheckedListBox();
                // The bound items start with "未知" and "PE" (see QueryTests), so checking the first
                // two selects null and PE.
                ComsStatic.BindDataTableOnCheckedListBox(ComsStatic.gsGuanXian, cz, "cz");
                cz.SetItemChecked(0, true);
                cz.SetItemChecked(1, true);
                gj.Items.AddRange(new object[] { "100", "O'1" });
                // Mode 1 checks every item, including "O'1".
                ComsStatic.CheckListBoxDo(gj, 1);
                // A list with nothing checked adds no clause to the filter.
                cd.Items.Add("60");
                string sql = ComsStatic.getSqlCheckListBox(new Dictionary<string, CheckedListBox>() { { "cz", cz }, { "gj", gj }, { "cd", cd } });
                // Each list becomes an OR group seeded with 1=2, and the groups are ANDed after
                // 1=1. "未知" becomes "is null", and the single quote in O'1 is doubled.
                Assert.Equal(" 1=1  AND (1=2  OR cz is null  OR cz='PE'  )  AND (1=2  OR gj='100'  OR gj='O''1'  ) ", sql);
                Assert.Equal("X1", ComsStatic.QueryDataTable(ComsStatic.gsGuanXian, sql).Rows.Cast<DataRow>().Single()["qsdh"]);
            });
        }

        [Fact]
        public void PaperSizesTableAndKeys()
        {
            DataTable dt = ComsStatic.getPaperSize();
            string[] keys = dt.Rows.Cast<DataRow>().Select(r => (string)r["sizekey"]).ToArray();
            // getPaperSize(key) parses each key into the PaperSize of the same name.
            Assert.Equal(new[] { "A4", "A3", "ISOA2", "ISOA1", "ISOA0" }, keys);
            Assert.Equal(keys, keys.Select(k => ComsStatic.getPaperSize(k).ToString()));
            // An unknown key falls back to A4.
            Assert.Equal(PaperSize.A4, ComsStatic.getPaperSize("B5"));
        }

        [Fact]
        public void HeightOnAPipeIsInterpolatedAndZeroOffIt()
        {
            // The pipe from a to b is 50 long and p lies 10 along it, a fraction of 0.2. That
            // gives 10 + 0.2 × 10 = 12, and 20 − 0.2 × 10 = 18 when the ends are swapped.
            Point2D a = new Point2D(0, 0), b = new Point2D(30, 40), p = new Point2D(6, 8);
            Assert.Equal(12, ComsStatic.getPointHeight(a, 10, b, 20, p));
            Assert.Equal(18, ComsStatic.getPointHeight(a, 20, b, 10, p));
            // Equal end heights of 5.123 give 5.12, so the result is rounded to two decimals.
            Assert.Equal(5.12, ComsStatic.getPointHeight(a, 5.123, b, 5.123, p));
            // (36,48) lies on the pipe's extension, 60 from a, so only the segment itself counts.
            Assert.Equal(0, ComsStatic.getPointHeight(a, 10, b, 20, new Point2D(36, 48)));
        }

        [Fact]
        public void CsvReadAsGb2312WithOrWithoutHeader()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            // Written as GB2312 with a quoted field and a blank line. The expected tables show the
            // quotes stripped and the blank line skipped.
            File.WriteAllText(path, "名称,数量\r\n\"阀门\",3\r\n\r\n水表,5\r\n", Encoding.GetEncoding("gb2312"));
            try
            {
                Func<DataTable, string> text = dt => string.Join(",", dt.Columns.Cast<DataColumn>()) + "|" + string.Join("|", dt.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
                Assert.Equal("名称,数量|阀门,3|水表,5", text(ComsStatic.CSVToDataTable(path, true)));
                // Without a header the columns are named 列0 and 列1, and the header line becomes a
                // data row.
                Assert.Equal("列0,列1|名称,数量|阀门,3|水表,5", text(ComsStatic.CSVToDataTable(path, false)));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
