using System.Collections.Generic;
using System.Data;
using Sunny.UI;
using WeifenLuo.WinFormsUI.Docking;
using SeldaTec.MapBasic.Results;

namespace SeldaTec.MapBasic.Conditions
{
    /// <summary>
    /// 条件面板基类: ConditionForm hosts it, runs Do on OK and hands the result to ShowResult.
    /// </summary>
    public class ConditionPanel : UIPanel
    {
        public bool IsShowPanelFooter { get; set; } = true;
        public bool IsLoadBtnOKClick { get; set; } = false;
        public bool IsShowResultWindow { get; set; } = true;
        public bool IsConditionValid { get; set; } = true;
        public string ConditionPanelName { get; set; }

        /// <summary>
        /// The caller's panel computes here: false is a failure, null is nothing to show.
        /// </summary>
        public virtual object Do(DockPanel dockPanel)
        {
            return null;
        }

        /// <summary>
        /// A List&lt;DataTable&gt; shows in tabs, anything else but true in one table, docked at
        /// the bottom; true shows nothing.
        /// </summary>
        public virtual void ShowResult(object result, DockPanel dockPanel, string caption)
        {
            if (result is bool) return;
            ResultWindow rw = result is List<DataTable> ? new RWWithDataGridViewMulti() : new RWWithDataGridView();
            rw.Text = caption;
            rw.TabText = caption;
            rw.Show(dockPanel, DockState.DockBottom);
            rw.ShowData(result);
        }

        public virtual void AfterCloseWithOK() { }

        public virtual void AfterCloseWithCancel() { }

        public virtual void AfterClose() { }
    }

    /// <summary>
    /// 工具条: a condition panel shown as a strip on the map or in an 80-pixel ConditionForm.
    /// </summary>
    public class BasicToolBar : ConditionPanel
    {
    }
}
