/*
 * Draws a bar chart from a DataTable in which column 0 labels each row and the other columns hold
 * values. Each row becomes one series with one bar per value column, and the value column names
 * form the x-axis categories. The row's column 0 text becomes its legend entry. Series and legend
 * use the same palette colour for each row index.
 */
using Sunny.UI;
using System.Data;
using System.Drawing;
using SeldaTec.Commons;

namespace SeldaTec.MapBasic.Results
{
    public class RWWithChartBar : RWWithChart
    {
        protected override void AddOptionSeries(DataTable dt)
        {
            foreach (DataRow item in dt.Rows)
            {
                // Colour is picked by row index; past the end of the palette the colours repeat.
                Color color = m_Colors[dt.Rows.IndexOf(item) % m_Colors.Count];
                UIBarSeries series = new UIBarSeries();
                // Starts at 1 to skip column 0, which holds the row label.
                for (int i = 1; i < item.ItemArray.Length; i++)
                {
                    // Values that do not parse, such as DBNull or text, leave x at 0 and are drawn
                    // as zero-height bars; parsing follows the current culture.
                    double.TryParse(item[i].ToString(), out double x);
                    series.AddData(x, color);
                }
                ((UIBarOption)m_UIOption).AddSeries(series);
            }
        }

        protected override void AddXAxis(DataTable dt)
        {
            UIBarOption cOption = m_UIOption as UIBarOption;
            cOption.XAxis.Scale = true;
            cOption.XAxis.MaxAuto = true;
            cOption.XAxis.MinAuto = true;

            int count = 0;
            foreach (DataColumn dc in dt.Columns)
            {
                // Skips column 0, so the categories line up with the values added from index 1.
                if (count++ == 0) continue;

                cOption.XAxis.Data.Add(dc.ColumnName);
            }
            // More than five categories get labels tilted by 45 degrees; for example, six value
            // columns give 45, and five give 0.
            if (cOption.XAxis.Data.Count > 5)
            {
                cOption.XAxis.AxisLabel.Angle = 45;
            }
            else
            {
                cOption.XAxis.AxisLabel.Angle = 0;
            }
        }

        protected override void SetLegendItem(DataTable dt)
        {
            foreach (DataRow item in dt.Rows)
            {
                // Uses the same modulo index as AddOptionSeries, so each legend entry matches its
                // series colour; for example, with 100 colours, row 120 uses colour 20.
                m_UIOption.Legend.AddData(item[0].ToString(), m_Colors[dt.Rows.IndexOf(item) % m_Colors.Count]);
            }
        }

        protected override void CreateChart()
        {
            m_UIChart = new UIBarChart();
            m_UIOption = new UIBarOption();
        }

        /// <summary>
        /// Axis names come from the overridable SetXAxisName and SetYAxisName.
        /// </summary>
        protected override void SetOptionEx()
        {
            ((UIBarOption)m_UIOption).XAxis.Name = SetXAxisName();
            ((UIBarOption)m_UIOption).YAxis.Name = SetYAxisName();
            ((UIBarOption)m_UIOption).Grid.Left = 80;
        }
    }
}
