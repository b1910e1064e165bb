// Stand-in for the SuperMap iObjects .NET GIS engine, written for this project; not the real library.
// Geometry part: points, sizes, geometries (point, line, region), styles and a point-on-line test.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace SuperMap.Data
{
    public struct Point2D
    {
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public struct Size2D
    {
        public Size2D(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public abstract class Geometry
    {
        public GeoStyle Style { get; set; }

        public abstract Point2D InnerPoint { get; }

        /// <summary>
        /// A copy of the same type; the style is shared.
        /// </summary>
        public abstract Geometry Clone();
    }

    public class GeoPoint : Geometry
    {
        public GeoPoint()
        {
        }

        public GeoPoint(Point2D point)
        {
            X = point.X;
            Y = point.Y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public override Point2D InnerPoint => new Point2D(X, Y);

        public override Geometry Clone()
        {
            return new GeoPoint(InnerPoint) { Style = Style };
        }
    }

    public class GeoLine : Geometry
    {
        private readonly Point2D[] points;

        public GeoLine(Point2D[] points)
        {
            this.points = (Point2D[])points.Clone();
        }

        /// <summary>
        /// The point halfway along the line's length.
        /// </summary>
        public override Point2D InnerPoint
        {
            get
            {
                double half = 0;
                for (int i = 1; i < points.Length; i++)
                {
                    half += Distance(points[i - 1], points[i]) / 2;
                }
                for (int i = 1; i < points.Length; i++)
                {
                    Point2D a = points[i - 1], b = points[i];
                    double length = Distance(a, b);
                    if (length > 0 && length >= half)
                    {
                        return new Point2D(a.X + (b.X - a.X) * half / length, a.Y + (b.Y - a.Y) * half / length);
                    }
                    half -= length;
                }
                return points.Length == 0 ? new Point2D() : points[points.Length - 1];
            }
        }

        public override Geometry Clone()
        {
            return new GeoLine(points) { Style = Style };
        }

        private static double Distance(Point2D a, Point2D b)
        {
            return Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
        }
    }

    public class GeoRegion : Geometry
    {
        private readonly Point2D[] points;

        public GeoRegion(Point2D[] points)
        {
            this.points = (Point2D[])points.Clone();
        }

        public Point2D[] GetPoints()
        {
            return (Point2D[])points.Clone();
        }

        public override Point2D InnerPoint
        {
            get
            {
                double x = 0, y = 0;
                foreach (Point2D p in points)
                {
                    x += p.X;
                    y += p.Y;
                }
                return points.Length == 0 ? new Point2D() : new Point2D(x / points.Length, y / points.Length);
            }
        }

        public override Geometry Clone()
        {
            return new GeoRegion(points) { Style = Style };
        }
    }

    public class GeoStyle
    {
        public Color LineColor { get; set; } = Color.Black;

        public double LineWidth { get; set; }

        public Size2D MarkerSize { get; set; }

        public int MarkerSymbolID { get; set; }

        public int FillOpaqueRate { get; set; } = 100;
    }

    public enum TextAlignment
    {
        BottomLeft
    }

    /// <summary>
    /// Label style. XML form: a TextStyle element with optional children ForeColor (HTML color),
    /// IsSizeFixed (true/false), FontHeight (invariant number) and Alignment (TextAlignment name).
    /// </summary>
    public class TextStyle
    {
        public Color ForeColor { get; set; } = Color.Black;

        public bool IsSizeFixed { get; set; }

        public double FontHeight { get; set; }

        public TextAlignment Alignment { get; set; }

        /// <summary>
        /// Reads the XML form; false when it is not valid.
        /// </summary>
        public bool FromXML(string xml)
        {
            try
            {
                XElement root = XElement.Parse(xml);
                if (root.Name != "TextStyle")
                {
                    return false;
                }
                foreach (XElement e in root.Elements())
                {
                    switch (e.Name.LocalName)
                    {
                        case "ForeColor":
                            ForeColor = ColorTranslator.FromHtml(e.Value.Trim());
                            break;
                        case "IsSizeFixed":
                            IsSizeFixed = bool.Parse(e.Value.Trim());
                            break;
                        case "FontHeight":
                            FontHeight = double.Parse(e.Value, CultureInfo.InvariantCulture);
                            break;
                        case "Alignment":
                            Alignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), e.Value.Trim());
                            break;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class Geometrist
    {
        /// <summary>
        /// True when point lies on the segment start-end, or on its whole line when isExtended.
        /// </summary>
        public static bool IsPointOnLine(Point2D point, Point2D start, Point2D end, bool isExtended)
        {
            double dx = end.X - start.X, dy = end.Y - start.Y;
            double px = point.X - start.X, py = point.Y - start.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);
            double scale = new[] { 1, length, start.X, start.Y, end.X, end.Y }.Max(Math.Abs);
            double tolerance = 1e-10 * scale;
            if (length == 0)
            {
                return Math.Sqrt(px * px + py * py) <= tolerance;
            }
            if (Math.Abs(px * dy - py * dx) / length > tolerance)
            {
                return false;
            }
            double along = (px * dx + py * dy) / length;
            return isExtended || (along >= -tolerance && along <= length + tolerance);
        }
    }
}
