// Stand-in for the SunnyUI control set, written for this project; not the real library.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Sunny.UI
{
    /// <summary>
    /// Paints the option's title and legend; subclasses paint the rest in DrawBody.
    /// </summary>
    public class UIChart : Control
    {
        protected static readonly Color[] Palette =
        {
            Color.FromArgb(84, 112, 198), Color.FromArgb(145, 204, 117), Color.FromArgb(250, 200, 88),
            Color.FromArgb(238, 102, 102), Color.FromArgb(115, 192, 222), Color.FromArgb(59, 162, 114),
            Color.FromArgb(252, 132, 82), Color.FromArgb(154, 96, 180), Color.FromArgb(234, 124, 204)
        };

        public UIChart()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public Color FillColor { get; set; } = Color.White;
        /// <summary>
        /// RadiusSides and RectSides are only stored in this stub; OnPaint draws no rounded corners
        /// or frame, unlike SunnyUI, whose controls use them for their outline.
        /// </summary>
        public UICornerRadiusSides RadiusSides { get; set; } = UICornerRadiusSides.All;
        public ToolStripStatusLabelBorderSides RectSides { get; set; } = ToolStripStatusLabelBorderSides.All;
        public UIOption Option { get; private set; }

        public void SetOption(UIOption option)
        {
            Option = option;
            Invalidate();
        }

        protected static Color ItemColor(Color color, int index)
        {
            return color.IsEmpty ? Palette[index % Palette.Length] : color;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(FillColor);
            if (Option == null)
                return;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle body = Rectangle.Inflate(ClientRectangle, -10, -10);
            string title = Option.Title?.Text;
            if (!string.IsNullOrEmpty(title))
            {
                using (Font titleFont = new Font(Font.FontFamily, Font.Size + 2, FontStyle.Bold))
                using (Brush brush = new SolidBrush(ForeColor))
                {
                    SizeF size = g.MeasureString(title, titleFont);
                    g.DrawString(title, titleFont, brush, body.Left + (body.Width - size.Width) / 2, body.Top);
                    body.Y += (int)size.Height + 6;
                    body.Height -= (int)size.Height + 6;
                }
            }
            if (Option.Legend != null && Option.Legend.Data.Count > 0)
                body = DrawLegend(g, Option.Legend, body);
            DrawBody(g, body);
        }

        protected virtual void DrawBody(Graphics g, Rectangle body)
        {
        }

        /// <summary>
        /// Draws the legend one item a line at the bottom right and returns the body left of it.
        /// </summary>
        private Rectangle DrawLegend(Graphics g, UILegend legend, Rectangle body)
        {
            int count = legend.Data.Count;
            int lineHeight = Font.Height + 4;
            int width = 0;
            for (int i = 0; i < count; i++)
                width = Math.Max(width, 22 + (int)g.MeasureString(legend.Data[i] ?? "", Font).Width);
            int x = body.Right - width;
            int y = body.Bottom - lineHeight * count;

            using (Brush textBrush = new SolidBrush(ForeColor))
            {
                for (int i = 0; i < count; i++)
                {
                    using (Brush brush = new SolidBrush(ItemColor(legend.Colors[i], i)))
                        g.FillRectangle(brush, x, y + (lineHeight - 10) / 2, 16, 10);
                    g.DrawString(legend.Data[i], Font, textBrush, x + 20, y + 2);
                    y += lineHeight;
                }
            }

            body.Width -= width + 10;
            return body;
        }
    }

    /// <summary>
    /// Bars of every series side by side for each x-axis category, over a value axis from zero.
    /// </summary>
    public class UIBarChart : UIChart
    {
        protected override void DrawBody(Graphics g, Rectangle body)
        {
            UIBarOption option = Option as UIBarOption;
            if (option == null)
                return;
            int count = option.XAxis.Data.Count;
            double min = 0, max = 0;
            foreach (UIBarSeries series in option.Series)
            {
                count = Math.Max(count, series.Data.Count);
                foreach (double value in series.Data)
                {
                    min = Math.Min(min, value);
                    max = Math.Max(max, value);
                }
            }
            if (count == 0)
                return;
            if (max == min)
                max = min + 1;
            // Rounds the value axis out to a step of 1, 2 or 5 times a power of ten.
            double step = Math.Pow(10, Math.Floor(Math.Log10((max - min) / 5)));
            step *= (max - min) / step <= 10 ? 2 : (max - min) / step <= 25 ? 5 : 10;
            min = Math.Floor(min / step) * step;
            max = Math.Ceiling(max / step) * step;

            int angle = option.XAxis.AxisLabel.Angle;
            float labelHeight = Font.Height + 6;
            if (angle != 0)
            {
                float longest = 0;
                foreach (string label in option.XAxis.Data)
                    longest = Math.Max(longest, g.MeasureString(label ?? "", Font).Width);
                labelHeight = (float)(longest * Math.Sin(Math.Abs(angle) * Math.PI / 180)) + Font.Height + 6;
            }
            int xNameWidth = string.IsNullOrEmpty(option.XAxis.Name) ? 10 : (int)g.MeasureString(option.XAxis.Name, Font).Width + 10;
            int top = body.Top + Font.Height + 8;
            Rectangle plot = new Rectangle(body.Left + option.Grid.Left, top,
                body.Width - option.Grid.Left - xNameWidth, body.Bottom - top - (int)labelHeight);
            if (plot.Width <= 0 || plot.Height <= 0)
                return;
            Func<double, float> toY = v => (float)(plot.Bottom - (v - min) / (max - min) * plot.Height);

            using (Brush textBrush = new SolidBrush(ForeColor))
            using (Pen axisPen = new Pen(ForeColor))
            using (Pen gridPen = new Pen(Color.FromArgb(220, 220, 220)))
            using (StringFormat right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center })
            {
                for (double value = min; value <= max + step / 2; value += step)
                {
                    float y = toY(value);
                    g.DrawLine(gridPen, plot.Left, y, plot.Right, y);
                    g.DrawString(value.ToString("0.##"), Font, textBrush, plot.Left - 4, y, right);
                }

                float cellWidth = plot.Width / (float)count;
                float groupWidth = cellWidth * 0.7f;
                float barWidth = groupWidth / Math.Max(1, option.Series.Count);
                float zero = toY(0);
                for (int j = 0; j < option.Series.Count; j++)
                {
                    UIBarSeries series = option.Series[j];
                    for (int i = 0; i < series.Data.Count; i++)
                    {
                        float x = plot.Left + i * cellWidth + (cellWidth - groupWidth) / 2 + j * barWidth;
                        float y = toY(series.Data[i]);
                        using (Brush brush = new SolidBrush(ItemColor(series.Colors[i], j)))
                            g.FillRectangle(brush, x, Math.Min(y, zero), Math.Max(1, barWidth - 1), Math.Abs(zero - y));
                    }
                }

                g.DrawLine(axisPen, plot.Left, plot.Top, plot.Left, plot.Bottom);
                g.DrawLine(axisPen, plot.Left, zero, plot.Right, zero);

                for (int i = 0; i < option.XAxis.Data.Count; i++)
                {
                    float x = plot.Left + i * cellWidth + cellWidth / 2;
                    if (angle == 0)
                    {
                        g.DrawString(option.XAxis.Data[i], Font, textBrush, x, plot.Bottom + 4, center);
                        continue;
                    }
                    g.TranslateTransform(x, plot.Bottom + 4);
                    g.RotateTransform(-angle);
                    g.DrawString(option.XAxis.Data[i], Font, textBrush, 0, 0, right);
                    g.ResetTransform();
                }

                if (!string.IsNullOrEmpty(option.XAxis.Name))
                    g.DrawString(option.XAxis.Name, Font, textBrush, plot.Right + 6, zero - Font.Height / 2);
                if (!string.IsNullOrEmpty(option.YAxis.Name))
                    g.DrawString(option.YAxis.Name, Font, textBrush, plot.Left, body.Top, center);
            }
        }
    }

    /// <summary>
    /// One pie per series, side by side; slice colours follow the palette by slice index.
    /// </summary>
    public class UIPieChart : UIChart
    {
        protected override void DrawBody(Graphics g, Rectangle body)
        {
            UIPieOption option = Option as UIPieOption;
            if (option == null || option.Series.Count == 0)
                return;
            float cellWidth = body.Width / (float)option.Series.Count;
            float nameHeight = Font.Height + 4;
            float diameter = Math.Min(cellWidth * 0.5f, body.Height - nameHeight - 2 * (Font.Height + 12));
            if (diameter <= 0)
                return;
            float radius = diameter / 2;
            float cy = body.Top + (body.Height - nameHeight) / 2;

            using (Brush textBrush = new SolidBrush(ForeColor))
            using (Pen edgePen = new Pen(FillColor))
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center })
            {
                for (int k = 0; k < option.Series.Count; k++)
                {
                    UIPieSeries series = option.Series[k];
                    float cx = body.Left + k * cellWidth + cellWidth / 2;
                    RectangleF pie = new RectangleF(cx - radius, cy - radius, diameter, diameter);
                    double total = 0;
                    foreach (UIPieSeriesData data in series.Data)
                        total += Math.Max(0, data.Value);
                    if (total <= 0)
                        g.DrawEllipse(Pens.Gray, pie);

                    float start = -90;
                    for (int i = 0; i < series.Data.Count && total > 0; i++)
                    {
                        if (series.Data[i].Value <= 0)
                            continue;
                        float sweep = (float)(series.Data[i].Value / total * 360);
                        using (Brush brush = new SolidBrush(ItemColor(Color.Empty, i)))
                            g.FillPie(brush, pie.X, pie.Y, pie.Width, pie.Height, start, sweep);
                        g.DrawPie(edgePen, pie.X, pie.Y, pie.Width, pie.Height, start, sweep);

                        double middle = (start + sweep / 2) * Math.PI / 180;
                        float lx = cx + (float)Math.Cos(middle) * (radius + 6);
                        float ly = cy + (float)Math.Sin(middle) * (radius + 6);
                        using (StringFormat format = new StringFormat { LineAlignment = StringAlignment.Center })
                        {
                            format.Alignment = Math.Cos(middle) >= 0 ? StringAlignment.Near : StringAlignment.Far;
                            g.DrawString(series.Data[i].Name, Font, textBrush, lx, ly, format);
                        }
                        start += sweep;
                    }
                    g.DrawString(series.Name, Font, textBrush, cx, cy + radius + Font.Height + 12, center);
                }
            }
        }
    }
}
