/*
 * Base class for dockable result windows. It enables the close button and allows docking on every
 * side, as a document or floating. It gives subclasses helpers that build export buttons docked at
 * the bottom, and it exports a grid to Excel or any control to a JPEG file. ShowData is the entry
 * point each result window overrides; the base version throws. Subclass constructors call one of
 * the Create methods and then attach their own Click handlers, as the buttons do not exist before
 * that call.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Sunny.UI;
using SeldaTec.Commons;

namespace SeldaTec.MapBasic.Results
{
    public class ResultWindow : ToolWindowExtend
    {
        /// <summary>
        /// Null until CreateExportExcelButton or CreateExportImageAndExcelButton runs; the image
        /// button is created only by the second.
        /// </summary>
        protected UISymbolButton uiSymbolButtonExportToExcel;
        protected UISymbolButton uiSymbolButtonExportToImage;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The base constructor turns the close button off, and this constructor turns it back on.
        /// AllowEndUserDocking stays false as the base set it.
        /// </summary>
        public ResultWindow()
        {
            InitializeComponent();
            CloseButtonVisible = true;
            CloseButton = true;
            DockAreas = DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom | DockAreas.Document | DockAreas.Float;
        }

        public void ExportToExcel(System.Windows.Forms.DataGridView dg)
        {
            // A window without a grid, such as a chart shown without its table, exports nothing.
            if (dg == null)
                return;

            // The exporter returns an empty string on success, its cancel marker when the user
            // cancels, and otherwise an error message.
            string strMsg = ExportDgvToExcel.ExportExcel(dg);
            if (string.IsNullOrEmpty(strMsg))
            {
                ComsStatic.ShowOKLog("导出Excel文件成功", "");
                return;
            }
            else if (strMsg == ExportDgvToExcel.CANCELRESULTSTRING) return;

            ComsStatic.ShowErrorLog("导出Excel文件失败，原因是" + strMsg, "");
        }

        /// <summary>
        /// Nothing is saved if the dialog is cancelled.
        /// </summary>
        public void ExportToImage(System.Windows.Forms.Control ctrl)
        {
            using (SaveFileDialog sfd = new SaveFileDialog() { DefaultExt = "jpg", Filter = "图片文件(*.jpg)|*.jpg", RestoreDirectory = true, Title = "图片文件保存路径" })
            {
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The bitmap has the control's full size and is disposed once saved.
                    using (var bmp = new System.Drawing.Bitmap(ctrl.Width, ctrl.Height))
                    {
                        ctrl.DrawToBitmap(bmp, ctrl.ClientRectangle);
                        // Saved as JPEG, as the dialog's filter and extension say.
                        bmp.Save(sfd.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
            }
        }

        /// <summary>
        /// Every result window must override this; the base always throws.
        /// </summary>
        public virtual void ShowData(object data)
        {
            throw new Exception("未实现SeldaTec.MapTools.Results.ResultWindow.ShowData");
        }

        /// <summary>
        /// One full-width button docked at the bottom; the caller attaches the Click handler
        /// afterwards.
        /// </summary>
        protected void CreateExportExcelButton()
        {
            uiSymbolButtonExportToExcel = new UISymbolButton()
            {
                Cursor = System.Windows.Forms.Cursors.Hand,
                Dock = System.Windows.Forms.DockStyle.Bottom,
                Font = new System.Drawing.Font("微软雅黑", 12F),
                Location = new System.Drawing.Point(0, 415),
                MinimumSize = new System.Drawing.Size(1, 1),
                Name = "uiSymbolButtonExportToExcel",
                Size = new System.Drawing.Size(800, 20),
                Symbol = 61582,
                TabIndex = 0,
                Style = Sunny.UI.UIStyle.Gray,
                Text = "导出到Excel"
            };

            Controls.Add(uiSymbolButtonExportToExcel);
        }

        /// <summary>
        /// A 20-pixel panel docked at the bottom holds both buttons, with the image button docked
        /// left and the Excel button filling the rest.
        /// </summary>
        protected void CreateExportImageAndExcelButton()
        {
            UIPanel toolpanel = new UIPanel() { Dock = System.Windows.Forms.DockStyle.Bottom, Height = 20 };
            Controls.Add(toolpanel);

            uiSymbolButtonExportToExcel = new UISymbolButton()
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                Cursor = System.Windows.Forms.Cursors.Hand,
                Font = new System.Drawing.Font("微软雅黑", 12F),
                Location = new System.Drawing.Point(0, 415),
                MinimumSize = new System.Drawing.Size(1, 1),
                Name = "uiSymbolButtonExportToExcel",
                Size = new System.Drawing.Size(800, 20),
                Symbol = 61582,
                TabIndex = 0,
                Style = Sunny.UI.UIStyle.Gray,
                Text = "导出到Excel",
                RectSides = ToolStripStatusLabelBorderSides.None,
                RadiusSides = UICornerRadiusSides.None
            };
            toolpanel.Controls.Add(uiSymbolButtonExportToExcel);

            uiSymbolButtonExportToImage = new UISymbolButton()
            {
                Dock = System.Windows.Forms.DockStyle.Left,
                Cursor = System.Windows.Forms.Cursors.Hand,
                Font = new System.Drawing.Font("微软雅黑", 12F),
                Location = new System.Drawing.Point(0, 415),
                MinimumSize = new System.Drawing.Size(1, 1),
                Name = "uiSymbolButtonExportToImage",
                Size = new System.Drawing.Size(800, 20),
                Symbol = 61893,
                TabIndex = 1,
                Style = Sunny.UI.UIStyle.Gray,
                Text = "导出图片",
                RectSides = ToolStripStatusLabelBorderSides.None,
                RadiusSides = UICornerRadiusSides.None
            };
            toolpanel.Controls.Add(uiSymbolButtonExportToImage);

            // Attached only here, because the handler sets both buttons' widths and would fail
            // where the image button does not exist.
            this.SizeChanged += ResultWindow_SizeChanged;
        }

        private void ResultWindow_SizeChanged(object sender, EventArgs e)
        {
            // Each button gets half the window width; for example, 801 gives 400.
            uiSymbolButtonExportToExcel.Width = Width / 2;
            uiSymbolButtonExportToImage.Width = Width / 2;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Name = "ResultWindow";
            ShowIcon = false;
            Text = "ResultWindows";
            ResumeLayout(false);
        }
    }
}
