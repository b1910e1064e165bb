/*
 * Hosts a ConditionPanel in a top-most form with an OK/Cancel footer. OK runs the panel's Do
 * against ComsStatic.DockPanel, reports the outcome through ComsStatic.MessageInterface, can open
 * a result window, and closes the form only when the panel reports its conditions valid. Cancel
 * calls AfterCloseWithCancel and closes. Any close then triggers AfterClose. A BasicToolBar panel
 * instead gets an 80-pixel-high form with no footer.
 */
using Sunny.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SeldaTec.MapBasic.Conditions;

namespace SeldaTec.MapBasic
{
    /// <summary>
    /// 条件面板窗体,非模态窗体
    /// </summary>
    public class ConditionForm : UIForm
    {
        private readonly ConditionPanel m_ConditionPanel;
        private UISymbolButton m_BtnOK;
        private UISymbolButton m_BtnCancel;
        private UIPanel uiPanelContainer;
        private UIPanel uiPanelFooter;
        private IContainer components = null;

        public ConditionForm(ConditionPanel conditionPanel)
        {
            InitializeComponent();
            this.Style = ComsStatic.uiStyleCom;
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(10,100);
            // A BasicToolBar gets a strip-height form without buttons, so the resize handler that
            // lays out the buttons is not hooked for it.
            if (conditionPanel is BasicToolBar)
            {
                this.Height = 80;
                this.uiPanelFooter.Visible = false;
            }
            else
            {
                this.SizeChanged += ConditionForm_SizeChanged;
            }

            m_ConditionPanel = conditionPanel;
            m_ConditionPanel.Dock = DockStyle.Fill;
            m_ConditionPanel.Radius = 0;
            m_ConditionPanel.RadiusSides = UICornerRadiusSides.None;
            m_ConditionPanel.Margin = new Padding(0);
            m_ConditionPanel.Padding = new Padding(1);
            m_ConditionPanel.Style = ComsStatic.uiStyleCom;
            uiPanelContainer.Controls.Add(m_ConditionPanel);
            uiPanelContainer.Padding = new Padding(0);
            uiPanelContainer.Style = UIStyle.Gray;
            m_BtnCancel.Style = ComsStatic.uiStyleCom;
            m_BtnOK.Style = ComsStatic.uiStyleCom;
            // A non-toolbar panel can also opt out of the footer; the resize handler stays
            // attached and still repositions the hidden buttons.
            if (!conditionPanel.IsShowPanelFooter)
            {
                this.uiPanelFooter.Enabled = false;
                this.uiPanelFooter.Visible = false;
            }
        }

        private void ConditionForm_Load(object sender, EventArgs e)
        {
            // When the panel requests it, OK runs as soon as the form loads. m_BtnOK is passed as
            // sender because the handler reads DialogResult from the sending button.
            if (m_ConditionPanel.IsLoadBtnOKClick)
            {
                this.BtnOKCancel_Click(m_BtnOK, null);
            }

        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <remarks>
        ///  1、确认按钮:
        ///      执行功能；关闭窗体；
        /// </remarks>
        private void BtnOKCancel_Click(object sender, EventArgs e)
        {
            // Both buttons share this handler and are told apart by their designer-set
            // DialogResult, so sender has to be a UIButton.
            this.DialogResult = ((UIButton)sender).DialogResult;
            if (this.DialogResult == DialogResult.Cancel)
            {
                m_ConditionPanel.AfterCloseWithCancel();
                this.Close();
            }
            else if (this.DialogResult == DialogResult.OK)
            {
                ComsStatic.MessageInterface.ShowInfo("开始执行...");
                // OK is disabled while Do runs to block a second click. The finally block
                // re-enables it even when Do throws, and the exception then leaves the handler.
                m_BtnOK.Enabled = false;
                object obj;
                try
                {
                    obj = m_ConditionPanel.Do(ComsStatic.DockPanel);
                }
                finally
                {
                    m_BtnOK.Enabled = true;
                }
                // Do's result picks the path. False shows an error and keeps the form open. Null
                // reports completion and also keeps it open, with no result window. True or any
                // other object reports completion, optionally shows results, then closes if valid.
                if (obj is bool done)
                {
                    if (!done)
                    {
                        ComsStatic.MessageInterface.ShowError("执行失败。");
                        return;
                    }
                }
                else if (obj == null)
                {
                    ComsStatic.MessageInterface.ShowInfo("执行完成。");
                    return;
                }
                ComsStatic.MessageInterface.ShowInfo("执行完成。");
                if (m_ConditionPanel.IsShowResultWindow)
                {
                    string caption = "执行结果";
                    // For example, ConditionPanelName "Buffer" gives the caption "Buffer-执行结果"; an
                    // empty or null name keeps "执行结果".
                    if (!string.IsNullOrEmpty(m_ConditionPanel.ConditionPanelName))
                    {
                        caption = m_ConditionPanel.ConditionPanelName + "-执行结果";
                    }
                    m_ConditionPanel.ShowResult(obj, ComsStatic.DockPanel, caption);
                }
                // With invalid conditions the form stays open after the results are shown, so the
                // user can change the input and run again.
                if (!m_ConditionPanel.IsConditionValid)
                {
                    return;
                }
                m_ConditionPanel.AfterCloseWithOK();
                this.Close();
            }
        }

        private void ConditionForm_SizeChanged(object sender, EventArgs e)
        {
            // The width left over after both buttons is split into fifths. For example, width 500
            // with 90-pixel buttons leaves 320, which puts OK at 128 and Cancel at 90+192=282.
            int sw = m_BtnOK.Width + m_BtnCancel.Width;
            m_BtnOK.Left = 2 * (this.Width - sw) / 5;
            m_BtnCancel.Left = m_BtnOK.Width + 3 * (this.Width - sw) / 5;
            // Shrinking happens after positioning, so this call places the buttons using their
            // previous widths.
            if (this.Width < 500)
            {
                m_BtnOK.Size = new Size(70, 30);
                m_BtnCancel.Size = new Size(70, 30);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // This runs on every close path, after AfterCloseWithOK or AfterCloseWithCancel where
            // those were called.
            m_ConditionPanel.AfterClose();
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_BtnOK = new Sunny.UI.UISymbolButton();
            this.m_BtnCancel = new Sunny.UI.UISymbolButton();
            this.uiPanelContainer = new Sunny.UI.UIPanel();
            this.uiPanelFooter = new Sunny.UI.UIPanel();
            this.uiPanelFooter.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_BtnOK
            // 
            this.m_BtnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_BtnOK.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.m_BtnOK.Location = new System.Drawing.Point(134, 6);
            this.m_BtnOK.MinimumSize = new System.Drawing.Size(1, 1);
            this.m_BtnOK.Name = "m_BtnOK";
            this.m_BtnOK.Size = new System.Drawing.Size(90, 35);
            this.m_BtnOK.TabIndex = 0;
            this.m_BtnOK.Text = "确 定";
            this.m_BtnOK.Click += new System.EventHandler(this.BtnOKCancel_Click);
            // 
            // m_BtnCancel
            // 
            this.m_BtnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_BtnCancel.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.m_BtnCancel.Location = new System.Drawing.Point(269, 6);
            this.m_BtnCancel.MinimumSize = new System.Drawing.Size(1, 1);
            this.m_BtnCancel.Name = "m_BtnCancel";
            this.m_BtnCancel.Size = new System.Drawing.Size(90, 35);
            this.m_BtnCancel.Symbol = 61453;
            this.m_BtnCancel.TabIndex = 0;
            this.m_BtnCancel.Text = "取 消";
            this.m_BtnCancel.Click += new System.EventHandler(this.BtnOKCancel_Click);
            // 
            // uiPanelContainer
            // 
            this.uiPanelContainer.BackColor = System.Drawing.SystemColors.Control;
            this.uiPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiPanelContainer.Font = new System.Drawing.Font("宋体", 9F);
            this.uiPanelContainer.Location = new System.Drawing.Point(0, 35);
            this.uiPanelContainer.Margin = new System.Windows.Forms.Padding(0);
            this.uiPanelContainer.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiPanelContainer.Name = "uiPanelContainer";
            this.uiPanelContainer.Radius = 0;
            this.uiPanelContainer.RadiusSides = Sunny.UI.UICornerRadiusSides.None;
            this.uiPanelContainer.Size = new System.Drawing.Size(500, 315);
            this.uiPanelContainer.TabIndex = 3;
            this.uiPanelContainer.Text = null;
            this.uiPanelContainer.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiPanelFooter
            // 
            this.uiPanelFooter.Controls.Add(this.m_BtnOK);
            this.uiPanelFooter.Controls.Add(this.m_BtnCancel);
            this.uiPanelFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.uiPanelFooter.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.uiPanelFooter.Location = new System.Drawing.Point(0, 350);
            this.uiPanelFooter.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.uiPanelFooter.MinimumSize = new System.Drawing.Size(2, 2);
            this.uiPanelFooter.Name = "uiPanelFooter";
            this.uiPanelFooter.RadiusSides = Sunny.UI.UICornerRadiusSides.RightBottom | Sunny.UI.UICornerRadiusSides.LeftBottom;
            this.uiPanelFooter.RectSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom | System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.uiPanelFooter.Size = new System.Drawing.Size(500, 50);
            this.uiPanelFooter.TabIndex = 2;
            this.uiPanelFooter.Text = null;
            this.uiPanelFooter.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ConditionForm
            // 
            this.AcceptButton = this.m_BtnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.m_BtnCancel;
            this.ClientSize = new System.Drawing.Size(500, 400);
            this.Controls.Add(this.uiPanelContainer);
            this.Controls.Add(this.uiPanelFooter);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConditionForm";
            this.ShowInTaskbar = false;
            this.Text = "输入条件";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ConditionForm_Load);
            this.uiPanelFooter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
