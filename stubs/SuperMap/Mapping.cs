// Stand-in for the SuperMap iObjects .NET GIS engine, written for this project; not the real library.
// Mapping part: map, layers, groups, selection, tracking layer; also the layout's paper sizes.
using System;
using System.Collections;
using System.Collections.Generic;
using SuperMap.Data;

namespace SuperMap.Mapping
{
    /// <summary>
    /// Layers, a tracking layer and a centre. Refresh calls only tell the controls to repaint.
    /// </summary>
    public class Map
    {
        public Layers Layers { get; } = new Layers();

        public TrackingLayer TrackingLayer { get; } = new TrackingLayer();

        public Point2D Center { get; set; }

        /// <summary>
        /// Raised by Refresh and RefreshTrackingLayer.
        /// </summary>
        public event EventHandler Refreshed;

        public void Refresh()
        {
            Refreshed?.Invoke(this, EventArgs.Empty);
        }

        public void RefreshTrackingLayer()
        {
            Refreshed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Layers : IEnumerable<Layer>
    {
        private readonly List<Layer> items = new List<Layer>();

        /// <summary>
        /// Raised when a layer or group is added anywhere in the map.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// The top-level layer with this name, or null.
        /// </summary>
        public Layer FindLayer(string name)
        {
            return items.Find(l => l.Name == name);
        }

        public LayerGroup AddGroup(string name)
        {
            var group = new LayerGroup(name) { Owner = this };
            items.Add(group);
            OnChanged();
            return group;
        }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<Layer> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Layer
    {
        protected Layer(string name, string caption, Dataset dataset)
        {
            Name = name;
            Caption = caption;
            Dataset = dataset;
        }

        /// <summary>
        /// "datasetName@datasourceAlias" for a dataset layer, the group's name for a group.
        /// </summary>
        public string Name { get; }

        public string Caption { get; set; }

        /// <summary>
        /// The shown dataset; null for a group.
        /// </summary>
        public Dataset Dataset { get; }

        public bool IsVisible { get; set; } = true;

        public bool IsEditable { get; set; }

        public bool IsSelectable { get; set; } = true;

        public Selection Selection { get; } = new Selection();

        internal LayerGroup Parent { get; set; }

        /// <summary>
        /// A layer showing the dataset, captioned with the dataset's name.
        /// </summary>
        public static Layer CreateLayer(Dataset dataset, LayerSetting setting)
        {
            return new Layer(dataset.Name + "@" + dataset.Datasource.Alias, dataset.Name, dataset);
        }
    }

    public class LayerGroup : Layer, IEnumerable<Layer>
    {
        private readonly List<Layer> items = new List<Layer>();

        public LayerGroup(string name)
            : base(name, name, null)
        {
        }

        public int Count => items.Count;

        public IEnumerable<Layer> Layers => items.AsReadOnly();

        internal Layers Owner { get; set; }

        public void Add(Layer layer)
        {
            Insert(items.Count, layer);
        }

        public void Insert(int index, Layer layer)
        {
            layer.Parent = this;
            items.Insert(index, layer);
            LayerGroup top = this;
            while (top.Parent != null)
            {
                top = top.Parent;
            }
            top.Owner?.OnChanged();
        }

        public IEnumerator<Layer> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract class LayerSetting
    {
    }

    public class LayerSettingVector : LayerSetting
    {
        public GeoStyle Style { get; set; }
    }

    [Flags]
    public enum StyleOptions
    {
        LineColor = 1
    }

    public class Selection
    {
        public bool IsDefaultStyleEnabled { get; set; } = true;

        public GeoStyle Style { get; set; }

        /// <summary>
        /// Nothing draws a selection here, so the options are not kept.
        /// </summary>
        public void SetStyleOptions(StyleOptions option, bool enabled)
        {
        }
    }

    /// <summary>
    /// Temporary geometries drawn over the map, each with a tag.
    /// </summary>
    public class TrackingLayer
    {
        private readonly List<(Geometry Geometry, string Tag)> items = new List<(Geometry, string)>();

        public int Count => items.Count;

        public int Add(Geometry geometry, string tag)
        {
            items.Add((geometry, tag));
            return items.Count - 1;
        }

        /// <summary>
        /// Index of the first entry with this tag, or -1.
        /// </summary>
        public int IndexOf(string tag)
        {
            return items.FindIndex(i => i.Tag == tag);
        }

        public Geometry Get(int index)
        {
            return items[index].Geometry;
        }

        public bool Remove(int index)
        {
            items.RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}

namespace SuperMap.Layout
{
    public enum PaperSize
    {
        A4,
        A3,
        ISOA2,
        ISOA1,
        ISOA0
    }
}
