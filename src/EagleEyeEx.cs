/*
 * Tool window that displays the overview (eagle-eye) map. It wraps a MapControl that the caller
 * creates and configures, and is tagged "MainControls" like the other main windows.
 */
using WeifenLuo.WinFormsUI.Docking;
using SuperMap.UI;
using System.Windows.Forms;
using System.ComponentModel;

namespace SeldaTec.MapBasic
{
    /// <summary>
    /// 鹰眼窗口
    /// </summary>
    public class EagleEyeEx : ToolWindowExtend
    {
        private IContainer components = null;

        #region Construction Function

        public EagleEyeEx(MapControl _mapControl)
        {
            // A WinForms control has one parent, so adding the caller's control here moves it out
            // of any container that held it before.
            Controls.Add(_mapControl);
            TabText = "鹰眼";
            Text = "EagleEyeEx鹰眼";
            Tag = "MainControls";
        }
        #endregion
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
            this.SuspendLayout();
            // 
            // EagleEyeEx
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "EagleEyeEx";
            this.Text = "EagleEyeEx";
            this.ResumeLayout(false);

        }

        #endregion
    }

}
