// Stand-in for the SuperMap iObjects .NET GIS engine, written for this project; not the real library.
// UI part: a map control that draws the tracking layer and a layer tree.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SuperMap.Data;
using SuperMap.Mapping;
using SuperMap.UI.Controls;

namespace SuperMap.UI
{
    public enum Action
    {
        Select,
        Pan,
        Zoomin,
        SelectByPolygon
    }

    public enum InteractionMode
    {
        EditMap,
        Pan
    }

    public delegate void TrackedEventHandler(object sender, TrackedEventArgs e);

    public class TrackedEventArgs : EventArgs
    {
        public TrackedEventArgs(Geometry geometry)
        {
            Geometry = geometry;
        }

        /// <summary>
        /// The drawn geometry; null when drawing failed.
        /// </summary>
        public Geometry Geometry { get; }
    }

    /// <summary>
    /// Shows the map's tracking layer, one map unit a pixel, the screen centre at Map.Center and
    /// y up. With Action SelectByPolygon clicks add vertices and a double click raises Tracked.
    /// </summary>
    public class MapControl : Control
    {
        private readonly List<Point2D> vertices = new List<Point2D>();
        private Action action;

        public MapControl()
        {
            DoubleBuffered = true;
            Map.Refreshed += (sender, e) => Invalidate();
        }

        public Map Map { get; } = new Map();

        public Action Action
        {
            get { return action; }
            set
            {
                action = value;
                vertices.Clear();
            }
        }

        public InteractionMode InteractionMode { get; set; }

        public bool MarginPanEnabled { get; set; } = true;

        public bool IsWaitCursorEnabled { get; set; } = true;

        public event TrackedEventHandler Tracked;

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (Action == Action.SelectByPolygon && e.Clicks == 1)
            {
                vertices.Add(new Point2D(Map.Center.X + e.X - Width / 2.0, Map.Center.Y - (e.Y - Height / 2.0)));
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (Action == Action.SelectByPolygon)
            {
                GeoRegion region = vertices.Count < 3 ? null : new GeoRegion(vertices.ToArray());
                vertices.Clear();
                Tracked?.Invoke(this, new TrackedEventArgs(region));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TrackingLayer tracking = Map.TrackingLayer;
            for (int i = 0; i < tracking.Count; i++)
            {
                Geometry geometry = tracking.Get(i);
                Color color = geometry.Style?.LineColor ?? Color.Black;
                if (geometry is GeoPoint point)
                {
                    PointF p = ToScreen(point.InnerPoint);
                    using (var brush = new SolidBrush(color))
                    {
                        e.Graphics.FillRectangle(brush, p.X - 2, p.Y - 2, 5, 5);
                    }
                }
                else if (geometry is GeoRegion region)
                {
                    Point2D[] points = region.GetPoints();
                    if (points.Length < 2)
                    {
                        continue;
                    }
                    using (var pen = new Pen(color))
                    {
                        e.Graphics.DrawPolygon(pen, Array.ConvertAll(points, ToScreen));
                    }
                }
            }
        }

        private PointF ToScreen(Point2D point)
        {
            return new PointF((float)(Width / 2.0 + point.X - Map.Center.X), (float)(Height / 2.0 - (point.Y - Map.Center.Y)));
        }
    }

    public enum InteractionType
    {
        Hover,
        MouseOver,
        DataFlash,
        BoxSelect
    }

    [Flags]
    public enum TreeIconTypes
    {
        Dataset = 1,
        Map = 2
    }

    /// <summary>
    /// Tree of the map's layers: a node per top-level layer, children for a group's layers, text
    /// the caption and Tag the layer. It follows the map's layer changes.
    /// </summary>
    public class LayersTree : TreeView
    {
        private Map map;

        public Map Map
        {
            get { return map; }
            set
            {
                if (map != null)
                {
                    map.Layers.Changed -= OnLayersChanged;
                }
                map = value;
                if (map != null)
                {
                    map.Layers.Changed += OnLayersChanged;
                }
                BuildNodes();
            }
        }

        public TreeInteractions Interactions { get; } = new TreeInteractions();

        public TreeIconTypes Icons { get; set; }

        public bool MultiSelect { get; set; }

        public bool DragNodeEnabled { get; set; }

        public bool ShowVisibleScaleSign { get; set; }

        private void OnLayersChanged(object sender, EventArgs e)
        {
            BuildNodes();
        }

        private void BuildNodes()
        {
            BeginUpdate();
            Nodes.Clear();
            if (map != null)
            {
                foreach (Layer layer in map.Layers)
                {
                    Nodes.Add(CreateNode(layer));
                }
            }
            EndUpdate();
        }

        private static TreeNode CreateNode(Layer layer)
        {
            var node = new TreeNode(layer.Caption) { Tag = layer };
            if (layer is LayerGroup group)
            {
                foreach (Layer child in group)
                {
                    node.Nodes.Add(CreateNode(child));
                }
            }
            return node;
        }
    }
}

namespace SuperMap.UI.Controls
{
    /// <summary>
    /// Key handlers of a layer tree, by interaction. Nothing here raises the interactions, so the
    /// handlers are not kept.
    /// </summary>
    public class TreeInteractions
    {
        public KeyEventHandler this[InteractionType type]
        {
            set { }
        }
    }
}
