/*
 * Base document window that can only sit in the dock panel's document area. The user cannot close
 * it or drag it elsewhere.
 */
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms;
using System.ComponentModel;

namespace SeldaTec.MapBasic
{
    public class DocWindowExtend : DockContent
    {
        private IContainer components = null;
        /// <summary>
        /// 文档窗口基类
        /// </summary>
        public DocWindowExtend() 
        {
            AutoScaleMode = AutoScaleMode.Dpi;
            CloseButtonVisible = false;
            CloseButton = false;
            // InitializeComponent runs after the Dpi assignment and sets AutoScaleMode to None, so
            // None is the value the window keeps.
            InitializeComponent();
            DockAreas = DockAreas.Document;
            // Together with DockAreas.Document, this pins the window to the document area.
            AllowEndUserDocking = false;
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
            this.SuspendLayout();
            // 
            // DocWindowExtend
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "DocWindowExtend";
            this.Text = "DocWindowExtend";
            this.ResumeLayout(false);
        }

        #endregion

    }
}
