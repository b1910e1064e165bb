// Stand-in for the SunnyUI control set, written for this project; not the real library.
using System.Collections.Generic;
using System.Drawing;

namespace Sunny.UI
{
    public class UIOption
    {
        public UITitle Title { get; set; } = new UITitle();
        public UILegend Legend { get; set; } = new UILegend();
    }

    public class UITitle
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// Legend items: Data holds the names, Colors the matching colours (Color.Empty when none was
    /// given; the chart then uses its palette by item index). The chart lays it out one item a
    /// line at the bottom right.
    /// </summary>
    public class UILegend
    {
        public UIOrient Orient { get; set; }
        public UITopAlignment Top { get; set; }
        public UILeftAlignment Left { get; set; }
        public List<string> Data { get; } = new List<string>();
        public List<Color> Colors { get; } = new List<Color>();

        public void AddData(string name)
        {
            AddData(name, Color.Empty);
        }

        public void AddData(string name, Color color)
        {
            Data.Add(name);
            Colors.Add(color);
        }
    }

    public class UIAxis
    {
        public string Name { get; set; }
        public bool Scale { get; set; }
        public bool MaxAuto { get; set; } = true;
        public bool MinAuto { get; set; } = true;
        public List<string> Data { get; } = new List<string>();
        public UIAxisLabel AxisLabel { get; } = new UIAxisLabel();
    }

    public class UIAxisLabel
    {
        public int Angle { get; set; }
    }

    public class UIGrid
    {
        public int Left { get; set; } = 60;
    }

    public class UIBarOption : UIOption
    {
        public UIAxis XAxis { get; } = new UIAxis();
        public UIAxis YAxis { get; } = new UIAxis();
        public UIGrid Grid { get; } = new UIGrid();
        public List<UIBarSeries> Series { get; } = new List<UIBarSeries>();

        public void AddSeries(UIBarSeries series)
        {
            Series.Add(series);
        }
    }

    /// <summary>
    /// One bar per x-axis category: Data[i] is the value, Colors[i] its colour.
    /// </summary>
    public class UIBarSeries
    {
        public List<double> Data { get; } = new List<double>();
        public List<Color> Colors { get; } = new List<Color>();

        public void AddData(double value, Color color)
        {
            Data.Add(value);
            Colors.Add(color);
        }
    }

    public class UIPieOption : UIOption
    {
        public List<UIPieSeries> Series { get; } = new List<UIPieSeries>();

        public void AddSeries(UIPieSeries series)
        {
            Series.Add(series);
        }
    }

    public class UIPieSeries
    {
        public string Name { get; set; }
        public List<UIPieSeriesData> Data { get; } = new List<UIPieSeriesData>();

        public void AddData(string name, double value)
        {
            Data.Add(new UIPieSeriesData { Name = name, Value = value });
        }
    }

    public class UIPieSeriesData
    {
        public string Name { get; set; }
        public double Value { get; set; }
    }
}
