/*
 * Base for dockable tool windows: DPI-based scaling, with no close button and no end-user docking
 * unless a subclass turns them back on. Scaling is relative to 96 DPI.
 */
using System.ComponentModel;
using WeifenLuo.WinFormsUI.Docking;

namespace SeldaTec.MapBasic
{
    public class ToolWindowExtend : DockContent
    {
        private IContainer components = null;

        public ToolWindowExtend()
        {
            // AutoScaleMode is set both here and in InitializeComponent.
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CloseButtonVisible = false;
            CloseButton = false;
            AllowEndUserDocking = false;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(800, 450);
            Name = "ToolWindowExtend";
            RightToLeftLayout = true;
            ResumeLayout(false);
        }
    }
}
