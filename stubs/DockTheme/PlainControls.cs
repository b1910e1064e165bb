// Stand-in for a DockPanelSuite theme package (such as ThemeVS2015), written for this project:
// plain pane caption, tab strip, dock indicators and drag outline used by DockTheme.PlainTheme.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DockTheme
{
    // Caption of a tool window pane: the pane's text and, if the content may close, a close cross.
    internal sealed class PlainCaption : DockPaneCaptionBase
    {
        public PlainCaption(DockPane pane)
            : base(pane)
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        private bool CanClose
        {
            get
            {
                IDockContent c = DockPane.ActiveContent;
                return c != null && c.DockHandler.CloseButton && c.DockHandler.CloseButtonVisible;
            }
        }

        protected override int MeasureHeight()
        {
            return Font.Height + 8;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color fore = DockPane.IsActivated ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText;
            e.Graphics.Clear(DockPane.IsActivated ? SystemColors.ActiveCaption : SystemColors.InactiveCaption);
            Rectangle r = new Rectangle(4, 0, Width - 8 - (CanClose ? Height : 0), Height);
            TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, r, fore, PlainStrip.TextFlags);
            if (CanClose)
            {
                int d = Height / 3;
                using (Pen pen = new Pen(fore, 2))
                {
                    e.Graphics.DrawLine(pen, Width - Height + d, d, Width - d, Height - d);
                    e.Graphics.DrawLine(pen, Width - Height + d, Height - d, Width - d, d);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && CanClose && e.X >= Width - Height)
            {
                DockPane.CloseActiveContent();
                return;
            }
            base.OnMouseDown(e);
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }

    // Tab strip: a box with the tab text per content; the base class selects a tab on click.
    internal sealed class PlainStrip : DockPaneStripBase
    {
        internal const TextFormatFlags TextFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine
            | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;

        public PlainStrip(DockPane pane)
            : base(pane)
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        protected override int MeasureHeight()
        {
            // A tool window pane with a single content shows no tabs.
            bool show = Appearance == DockPane.AppearanceStyle.Document || Tabs.Count > 1;
            return show ? Font.Height + 8 : 0;
        }

        // Each tab is as wide as its text, but at most an equal share of the strip.
        private void LayoutTabs()
        {
            int x = 0;
            foreach (Tab tab in Tabs)
            {
                int w = TextRenderer.MeasureText(tab.Content.DockHandler.TabText ?? "", Font).Width + 16;
                tab.Rectangle = new Rectangle(x, 0, Math.Min(w, Width / Tabs.Count), Height);
                x += tab.Rectangle.Value.Width;
            }
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            LayoutTabs();
            return tab.Rectangle ?? Rectangle.Empty;
        }

        protected override int HitTest(Point point)
        {
            LayoutTabs();
            for (int i = 0; i < Tabs.Count; i++)
            {
                if (Tabs[i].Rectangle.Value.Contains(point))
                {
                    return i;
                }
            }
            return -1;
        }

        public override GraphicsPath GetOutline(int index)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(RectangleToScreen(GetTabBounds(Tabs[index])));
            return path;
        }

        protected override void EnsureTabVisible(IDockContent content)
        {
            Invalidate();
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(SystemColors.Control);
            LayoutTabs();
            foreach (Tab tab in Tabs)
            {
                Rectangle r = tab.Rectangle.Value;
                bool selected = tab.Content == DockPane.ActiveContent;
                e.Graphics.FillRectangle(selected ? SystemBrushes.Window : SystemBrushes.ControlLight, r);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, r, SystemColors.ControlText,
                    TextFlags | TextFormatFlags.HorizontalCenter);
            }
        }
    }

    // Dock indicator shown while dragging content: a square that docks to its side (Fill: into the pane).
    // DockPanel turns end-user docking off under Mono, so this and the outline matter only on .NET.
    internal sealed class PlainIndicator : Control, DockPanel.IPaneIndicator, DockPanel.IPanelIndicator
    {
        private readonly DockStyle m_dock;

        public PlainIndicator(DockStyle dock)
        {
            m_dock = dock;
            Size = new Size(24, 24);
            BackColor = Color.SteelBlue;
        }

        public DockStyle Status { get; set; }

        public GraphicsPath DisplayingGraphicsPath
        {
            get
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(ClientRectangle);
                return path;
            }
        }

        public DockStyle HitTest(Point pt)
        {
            return Visible && ClientRectangle.Contains(PointToClient(pt)) ? m_dock : DockStyle.None;
        }
    }

    // Drag outline: a translucent form over the area the dragged content would take.
    internal sealed class PlainOutline : DockOutlineBase
    {
        private readonly DragForm m_form = new DragForm { BackColor = SystemColors.Highlight, Opacity = 0.4 };

        protected override void OnShow()
        {
            Rectangle r = FloatWindowBounds;
            if (DockTo != null)
            {
                r = DockTo.RectangleToScreen(DockTo.ClientRectangle);
                int w = DockTo is DockPanel ? r.Width / 4 : r.Width / 2;
                int h = DockTo is DockPanel ? r.Height / 4 : r.Height / 2;
                switch (Dock)
                {
                    case DockStyle.Left: r.Width = w; break;
                    case DockStyle.Right: r.X = r.Right - w; r.Width = w; break;
                    case DockStyle.Top: r.Height = h; break;
                    case DockStyle.Bottom: r.Y = r.Bottom - h; r.Height = h; break;
                }
            }
            m_form.Bounds = r;
            m_form.Visible = r.Width > 0 && r.Height > 0;
        }

        protected override void OnClose()
        {
            // Under Mono, Close() leaves a DragForm on screen; Hide() and Dispose() do not.
            m_form.Hide();
            m_form.Dispose();
        }
    }
}
