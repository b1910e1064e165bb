// Stand-in for a DockPanelSuite theme package (such as ThemeVS2015), written for this project:
// a small plain theme so that DockPanelSuite 3.1.1 works without the theme packages, also under Mono.
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DockTheme
{
    /// <summary>Plain docking theme; set <c>dockPanel.Theme = new DockTheme.PlainTheme();</c> before showing content.</summary>
    public class PlainTheme : ThemeBase
    {
        public PlainTheme()
        {
            PlainFactory f = new PlainFactory();
            ColorPalette = new DockPanelColorPalette(f);
            Extender.DockWindowFactory = f;
            Extender.DockPaneCaptionFactory = f;
            Extender.DockPaneStripFactory = f;
            Extender.AutoHideStripFactory = f;
            Extender.AutoHideWindowFactory = f;
            Extender.DockPaneSplitterControlFactory = f;
            Extender.WindowSplitterControlFactory = f;
            Extender.DockOutlineFactory = f;
            Extender.DockIndicatorFactory = f;
            Extender.PaneIndicatorFactory = f;
            Extender.PanelIndicatorFactory = f;
        }
    }

    internal sealed class PlainFactory : IPaletteFactory, DockPanelExtender.IDockWindowFactory,
        DockPanelExtender.IDockPaneCaptionFactory, DockPanelExtender.IDockPaneStripFactory,
        DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
        DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IWindowSplitterControlFactory,
        DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IDockIndicatorFactory,
        DockPanelExtender.IPaneIndicatorFactory, DockPanelExtender.IPanelIndicatorFactory
    {
        public void Initialize(DockPanelColorPalette palette)
        {
            // Only the main window's background is set; every other palette entry keeps its
            // default, unlike the packaged DockPanelSuite themes, which fill the whole palette.
            palette.MainWindowActive.Background = SystemColors.AppWorkspace;
        }

        public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState)
        {
            return new PlainDockWindow(dockPanel, dockState);
        }

        public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane)
        {
            return new PlainCaption(pane);
        }

        public DockPaneStripBase CreateDockPaneStrip(DockPane pane)
        {
            return new PlainStrip(pane);
        }

        public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
        {
            return new PlainAutoHideStrip(panel);
        }

        public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel)
        {
            return new DockPanel.AutoHideWindowControl(panel);
        }

        public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane)
        {
            return new DockPane.SplitterControlBase(pane) { BackColor = SystemColors.Control };
        }

        public SplitterBase CreateSplitterControl(ISplitterHost host)
        {
            return new PlainSplitter(host);
        }

        public DockOutlineBase CreateDockOutline()
        {
            return new PlainOutline();
        }

        public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler)
        {
            return new DockPanel.DockDragHandler.DockIndicator(handler);
        }

        public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme)
        {
            return new PlainIndicator(DockStyle.Fill);
        }

        public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme)
        {
            return new PlainIndicator(style);
        }
    }

    // DockWindow's constructor is protected internal, so the factory needs a subclass.
    internal sealed class PlainDockWindow : DockWindow
    {
        public PlainDockWindow(DockPanel dockPanel, DockState dockState)
            : base(dockPanel, dockState)
        {
        }
    }

    internal sealed class PlainSplitter : SplitterBase
    {
        private readonly ISplitterHost m_host;

        public PlainSplitter(ISplitterHost host)
        {
            m_host = host;
            BackColor = SystemColors.Control;
        }

        protected override int SplitterSize
        {
            get { return m_host.DockPanel.Theme.Measures.SplitterSize; }
        }

        protected override void StartDrag()
        {
            ISplitterDragSource source = m_host as ISplitterDragSource;
            if (source != null && Parent != null)
            {
                m_host.DockPanel.BeginDrag(source, Parent.RectangleToScreen(Bounds));
            }
        }
    }

    // Auto-hide tabs are not drawn. DockPanel sizes this control to its whole client area, where
    // under Mono it would cover the docked windows, so it is kept out of sight at minimal size.
    internal sealed class PlainAutoHideStrip : AutoHideStripBase
    {
        public PlainAutoHideStrip(DockPanel panel)
            : base(panel)
        {
        }

        protected override int MeasureHeight()
        {
            return 0;
        }

        protected override IDockContent HitTest(Point point)
        {
            // No tab is ever hit, so a hidden window cannot be brought back from the strip, unlike
            // the packaged themes.
            return null;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            return Rectangle.Empty;
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(-1, -1, 0, 0, BoundsSpecified.All);
        }
    }
}
