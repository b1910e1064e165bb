// Stand-in for the SunnyUI control set, written for this project; not the real library.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIForm : Form
    {
        public UIStyle Style { get; set; }
    }

    public class UIPanel : Panel
    {
        public UIStyle Style { get; set; }
        public int Radius { get; set; } = 5;
        public UICornerRadiusSides RadiusSides { get; set; } = UICornerRadiusSides.All;
        public ToolStripStatusLabelBorderSides RectSides { get; set; } = ToolStripStatusLabelBorderSides.All;
        public ContentAlignment TextAlignment { get; set; }
    }

    /// <summary>
    /// A plain Panel, so children keep the Location their caller gives them.
    /// </summary>
    public class UIFlowLayoutPanel : Panel
    {
        public UIStyle Style { get; set; }
        public UICornerRadiusSides RadiusSides { get; set; } = UICornerRadiusSides.All;
        public ToolStripStatusLabelBorderSides RectSides { get; set; } = ToolStripStatusLabelBorderSides.All;
        public Color FillColor { get; set; }
        public Color RectColor { get; set; }

        public void Add(Control control)
        {
            Controls.Add(control);
        }
    }

    /// <summary>
    /// Paints itself: the face, then the Text centred on one line, so that a caption taller than
    /// the button still shows (Mono's Button leaves out a line that does not fit).
    /// </summary>
    public class UIButton : Button
    {
        public UIStyle Style { get; set; }
        public UICornerRadiusSides RadiusSides { get; set; } = UICornerRadiusSides.All;
        public ToolStripStatusLabelBorderSides RectSides { get; set; } = ToolStripStatusLabelBorderSides.All;

        protected override void OnPaint(PaintEventArgs e)
        {
            ControlPaint.DrawButton(e.Graphics, ClientRectangle, Enabled ? ButtonState.Normal : ButtonState.Inactive);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }
    }

    public class UISymbolButton : UIButton
    {
        public int Symbol { get; set; }
    }

    public class UICheckBox : CheckBox
    {
        public event Action<object, bool> ValueChanged;

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ValueChanged?.Invoke(this, Checked);
        }
    }

    public class UIRadioButton : RadioButton
    {
        public event Action<object, bool> ValueChanged;

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ValueChanged?.Invoke(this, Checked);
        }
    }

    public class UIComboBox : ComboBox
    {
    }

    public class UIListBox : ListBox
    {
    }

    public class UIDataGridView : DataGridView
    {
        public UIStyle Style { get; set; }

        /// <summary>
        /// Mono cannot paint with a cell style that has no font, and paints a selected row blank
        /// when the style has no colours; as on .NET, empty ones come from the grid's defaults.
        /// </summary>
        protected override void OnDefaultCellStyleChanged(EventArgs e)
        {
            DataGridViewCellStyle style = DefaultCellStyle;
            if (style.Font == null) style.Font = Font;
            if (style.ForeColor.IsEmpty) style.ForeColor = ForeColor;
            if (style.BackColor.IsEmpty) style.BackColor = SystemColors.Window;
            if (style.SelectionForeColor.IsEmpty) style.SelectionForeColor = SystemColors.HighlightText;
            if (style.SelectionBackColor.IsEmpty) style.SelectionBackColor = SystemColors.Highlight;
            base.OnDefaultCellStyleChanged(e);
        }
    }

    /// <summary>
    /// A page is a plain container; UITabControl.AddPage puts it in a tab.
    /// </summary>
    public class UIPage : Panel
    {
    }

    public class UITabControl : TabControl
    {
        public UIStyle Style { get; set; }
        public UIMenuStyle MenuStyle { get; set; }
        public Color TabBackColor { get; set; }
        public Color TabSelectedColor { get; set; }
        public Color TabUnSelectedForeColor { get; set; }

        public void AddPage(UIPage page)
        {
            TabPage tab = new TabPage(page.Text);
            page.Dock = DockStyle.Fill;
            tab.Controls.Add(page);
            TabPages.Add(tab);
        }
    }
}
