/*
 * These tests drive ConditionForm on the UI thread through Ui.Do and show it over Ui.Main. They
 * click its buttons by control name and check three things: which ConditionPanel hooks run and in
 * what order, whether the form is disposed, and which result windows end up docked in the main
 * DockPanel. CountPanel exercises a real panel end to end, Probe records the hooks for the outcome
 * cases, and BasicToolBar checks the shrunken toolbar layout. Docked result windows outlive the
 * form, so each test closes them before ending; later tests look them up with Single and would
 * fail on leftovers.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SeldaTec.MapBasic.Conditions;
using SeldaTec.MapBasic.Example;
using SeldaTec.MapBasic.Results;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace SeldaTec.MapBasic.Tests
{
    public class ConditionFormTests
    {
        /// <summary>
        /// Records what ConditionForm calls, and returns the result it is given.
        /// </summary>
        class Probe : ConditionPanel
        {
            public object Result;
            public readonly List<string> Calls = new List<string>();
            public override object Do(DockPanel dockPanel) { Calls.Add("Do"); return Result; }
            /// <summary>
            /// The caption is recorded so tests see the exact caption the form passes. The base
            /// call still runs, so the result window really docks.
            /// </summary>
            public override void ShowResult(object result, DockPanel dockPanel, string caption) { Calls.Add(caption); base.ShowResult(result, dockPanel, caption); }
            public override void AfterCloseWithOK() { Calls.Add("OK"); }
            public override void AfterCloseWithCancel() { Calls.Add("Cancel"); }
            public override void AfterClose() { Calls.Add("Close"); }
        }

        /// <summary>
        /// Show rather than ShowDialog, so the test keeps running and can press buttons on the open
        /// form.
        /// </summary>
        static ConditionForm Open(ConditionPanel panel)
        {
            ConditionForm form = new ConditionForm(panel);
            form.Show(Ui.Main);
            return form;
        }

        /// <summary>
        /// Single throws when no button, or more than one button, has that name. PerformClick
        /// raises Click as a user click would.
        /// </summary>
        static void Press(Form form, string button)
        {
            Ui.All(form).OfType<Button>().Single(b => b.Name == button).PerformClick();
        }

        static void CloseResults()
        {
            // ToList copies the contents first, because closing a window changes
            // DockPanel.Contents while it is being enumerated.
            foreach (ResultWindow rw in Ui.Main.DockPanel.Contents.OfType<ResultWindow>().ToList()) rw.Close();
        }

        [Fact]
        public void OkCountsThePickedFieldAndShowsTheChart()
        {
            Ui.Do(() =>
            {
                // Cleared so the later Skip(2) drops exactly the two messages of the failed first
                // press.
                Ui.Said.Lines.Clear();
                CountPanel panel = new CountPanel();
                ConditionForm form = Open(panel);
                // No layer or field is picked yet, so execution reports an error and the form
                // stays open.
                Press(form, "m_BtnOK");
                Assert.Equal("error:执行失败。", Ui.Said.Lines.Last());
                Assert.False(form.IsDisposed);

                Ui.All(panel.LayerList).OfType<RadioButton>().Single(r => r.Text == ComsStatic.dvGXCaption).Checked = true;
                // Checks the field item whose Key is "cz". Its caption 材质 ends the chart window's
                // caption.
                panel.FieldList.SetItemChecked(panel.FieldList.Items.Cast<DoListItem>().ToList().FindIndex(i => i.Key == "cz"), true);
                Press(form, "m_BtnOK");
                Assert.Equal(new[] { "info:开始执行...", "info:执行完成。" }, Ui.Said.Lines.Skip(2));
                Assert.True(form.IsDisposed);
                RWWithChartBar chart = Ui.Main.DockPanel.Contents.OfType<RWWithChartBar>().Single();
                Assert.Equal("字段统计-执行结果-材质", chart.Text);
                CloseResults();
            });
        }

        [Fact]
        public void OkOutcomesDecideResultWindowAndClosing()
        {
            Ui.Do(() =>
            {
                // A null result runs only Do and keeps the form open: no result window and no
                // close hooks.
                Probe none = new Probe();
                ConditionForm form = Open(none);
                Press(form, "m_BtnOK");
                Assert.Equal(new[] { "Do" }, none.Calls);
                Assert.False(form.IsDisposed);
                form.Close();

                // The two tables are shown in a multi-grid window with one tab each. Because the
                // condition is invalid, the form stays open and neither OK nor Close runs. The
                // caption is ConditionPanelName followed by "-执行结果".
                Probe invalid = new Probe() { Result = new List<DataTable> { new DataTable("甲"), new DataTable("乙") }, IsConditionValid = false, ConditionPanelName = "查询" };
                form = Open(invalid);
                Press(form, "m_BtnOK");
                Assert.Equal(new[] { "Do", "查询-执行结果" }, invalid.Calls);
                Assert.False(form.IsDisposed);
                Assert.Equal(2, Ui.All(Ui.Main.DockPanel.Contents.OfType<RWWithDataGridViewMulti>().Single()).OfType<TabPage>().Count());
                form.Close();
                CloseResults();

                // With no ConditionPanelName, the caption is just "执行结果". The OK and Close hooks
                // follow, the form is disposed, and a true result leaves no result window docked.
                Probe done = new Probe() { Result = true };
                form = Open(done);
                Press(form, "m_BtnOK");
                Assert.Equal(new[] { "Do", "执行结果", "OK", "Close" }, done.Calls);
                Assert.True(form.IsDisposed);
                Assert.Empty(Ui.Main.DockPanel.Contents.OfType<ResultWindow>());
            });
        }

        [Fact]
        public void CancelAutoRunAndToolBarStrip()
        {
            Ui.Do(() =>
            {
                Probe probe = new Probe();
                ConditionForm form = Open(probe);
                // Cancel runs AfterCloseWithCancel and then AfterClose, and never Do.
                Press(form, "m_BtnCancel");
                Assert.Equal(new[] { "Cancel", "Close" }, probe.Calls);
                Assert.True(form.IsDisposed);

                // IsLoadBtnOKClick runs Do as soon as the form is shown. A later close by code
                // fires only AfterClose, not Cancel.
                Probe auto = new Probe() { IsLoadBtnOKClick = true };
                form = Open(auto);
                Assert.Equal(new[] { "Do" }, auto.Calls);
                form.Close();
                Assert.Equal(new[] { "Do", "Close" }, auto.Calls);

                // A BasicToolBar panel shrinks the form to 80 pixels high and hides the footer
                // panel.
                form = Open(new BasicToolBar());
                Assert.Equal(80, form.Height);
                Assert.False(Ui.All(form).Single(c => c.Name == "uiPanelFooter").Visible);
                form.Close();
            });
        }
    }
}
