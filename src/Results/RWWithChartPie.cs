/*
 * Draws each DataTable row as a pie series named by its column 0 value. Each remaining column
 * gives one slice, labelled by that column's caption. The legend lists the captions, and the
 * base's empty AddXAxis leaves the chart without an x axis.
 */
using System.Data;
using Sunny.UI;

namespace SeldaTec.MapBasic.Results
{
    public class RWWithChartPie : RWWithChart
    {
        protected override void AddOptionSeries(DataTable dt)
        {
            foreach (DataRow item in dt.Rows)
            {
                UIPieSeries series = new UIPieSeries
                {
                    Name = item[0].ToString()
                };
                for (int i = 1; i < item.ItemArray.Length; i++)
                {
                    // Values that do not parse become 0, which gives a slice of zero size.
                    double.TryParse(item[i].ToString(), out double x);
                    series.AddData(dt.Columns[i].Caption, x);
                }
                ((UIPieOption)m_UIOption).AddSeries(series);
            }
        }

        protected override void SetLegendItem(DataTable dt)
        {
            foreach (DataColumn item in dt.Columns)
            {
                // Column 0 holds the series names, so it is left out of the legend.
                if (dt.Columns.IndexOf(item) == 0) continue;

                m_UIOption.Legend.AddData(item.Caption);
            }
        }

        protected override void CreateChart()
        {
            m_UIChart = new UIPieChart();
            m_UIOption = new UIPieOption();
        }
    }
}
