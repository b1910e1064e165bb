/*
 * Shows a DataTable as a chart in a dockable result window, optionally with the same table in a
 * read-only grid beneath it. Subclasses choose the chart kind by creating m_UIChart and m_UIOption
 * in CreateChart, which the constructor calls before InitializeComponent styles that chart.
 * ShowData runs a fixed sequence of overridable hooks against the shared option object: grid,
 * chart placement, title, series, x axis, legend, legend items and extra options. It then hands
 * the finished option to the chart. A static colour palette, built once per process, is indexed by
 * row so that series and legend entries of the same row get the same colour.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SuperMap.Data;
using SuperMap.Mapping;
using Sunny.UI;
using SeldaTec.Commons;

namespace SeldaTec.MapBasic.Results
{
    public class RWWithChart : ResultWindow
    {
        public enum UIChartType
        {
            Bar,
            Line,
            Pie,
            BarEx,
            Doughnut
        }

        protected UIChartType m_ChartType = UIChartType.Bar;
        protected string m_ChartTitle = "统计结果";

        /// <summary>
        /// Created on the first ShowData only when ShowDataGridView is true; while it stays null
        /// the Excel export button does nothing, because ExportToExcel returns on null.
        /// </summary>
        protected UIDataGridView m_DataGridView;
        protected UIChart m_UIChart;
        protected UIOption m_UIOption;
        /// <summary>
        /// Decides both whether the grid is built and how the chart docks: Top above the grid, or
        /// Fill when there is no grid.
        /// </summary>
        protected bool ShowDataGridView = true;

        protected virtual string ChartTitle
        {
            get => m_ChartTitle;
            set => m_ChartTitle = value;
        }

        /// <summary>
        /// The three hooks below are called by ShowData in the order series, x axis, legend items;
        /// the defaults add nothing.
        /// </summary>
        protected virtual void AddOptionSeries(DataTable dt) { }

        protected virtual void AddXAxis(DataTable dt) { }

        protected virtual void SetLegendItem(DataTable dt) { }

        #region 虚拟方法 - 子类重写

        /// <summary>
        /// Runs last, just before the option is applied, so it can override anything the earlier
        /// hooks set.
        /// </summary>
        protected virtual void SetOptionEx() { }

        #endregion 虚拟方法 - 子类重写

        #region 实现接口

        public override void ShowData(object data)
        {
            // Any other type, including null, only shows a warning tip and leaves the window as it
            // was.
            if (!(data is DataTable dt))
            {
                UIMessageTip.ShowWarning("数据错误，未能显示图表");
                return;
            }

            if (ShowDataGridView)
            {
                CreateDataGridView(dt);
            }

            AddChart();

            // The title is set before the hooks, so SetOptionEx can still replace it.
            m_UIOption.Title = new UITitle() { Text = ChartTitle };
            AddOptionSeries(dt);
            AddXAxis(dt);

            // SetLegend replaces the Legend object, so it must run before SetLegendItem adds
            // entries; in the opposite order the entries would be lost.
            SetLegend();
            SetLegendItem(dt);

            SetOptionEx();

            m_UIChart.SetOption(m_UIOption);
        }

        protected virtual void CreateDataGridView(DataTable dt)
        {
            // The grid is built once and reused; later calls only swap its DataSource.
            if (m_DataGridView == null)
            {
                m_DataGridView = new UIDataGridView()
                {
                    Dock = System.Windows.Forms.DockStyle.Fill,
                    AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill,
                    SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect,
                    DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle()
                    { ForeColor = System.Drawing.Color.Black, Alignment = DataGridViewContentAlignment.MiddleCenter },
                    ShowEditingIcon = false,
                    ShowCellToolTips = false,
                    AllowUserToAddRows = false,
                    AllowUserToResizeRows = false,
                    AllowUserToDeleteRows = false,
                    AllowUserToOrderColumns = false,
                    ReadOnly = true,
                    MultiSelect = false,
                    BorderStyle = BorderStyle.None,
                    CellBorderStyle = DataGridViewCellBorderStyle.None,
                    RowHeadersVisible = false
                };
                Controls.Add(m_DataGridView);
            }
            m_DataGridView.DataSource = dt;
            if (Regex.IsMatch(dt.TableName, "[\u4e00-\u9fa5]")) m_DataGridView.Tag = dt.TableName;
            // Indexing dt.Columns by the grid column index relies on the grid's columns being
            // generated from the table in the same order. Caption defaults to ColumnName when no
            // caption was set.
            for (int i = 0; i < m_DataGridView.Columns.Count; i++)
            {
                m_DataGridView.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                m_DataGridView.Columns[i].HeaderText = dt.Columns[i].Caption;
            }
        }

        protected virtual void AddChart()
        {
            // Called on every ShowData.
            m_UIChart.RadiusSides = UICornerRadiusSides.None;
            m_UIChart.RectSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.None;
            Controls.Add(m_UIChart);
            // With the grid, the chart docks Top and OnSizeChanged keeps it at two thirds of the
            // window height, leaving the rest for the grid.
            if (ShowDataGridView)
                m_UIChart.Dock = System.Windows.Forms.DockStyle.Top;
            else
                m_UIChart.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        #endregion 实现接口

        #region 按钮事件

        private void UiSymbolButtonExportToImage_Click(object sender, EventArgs e)
        {
            ExportToImage(m_UIChart);
        }

        private void UiSymbolButtonExportToExcel_Click(object sender, EventArgs e)
        {
            ExportToExcel(m_DataGridView);
        }

        #endregion 按钮事件

        #region 设置
        /// <summary>
        /// Must assign m_UIChart and m_UIOption, because the constructor calls InitializeComponent
        /// right after it and that method dereferences m_UIChart. As it runs from the base
        /// constructor, a subclass's constructor body has not run yet.
        /// </summary>
        protected virtual void CreateChart() { }

        /// <summary>
        /// Default axis names, read by the bar subclass in SetOptionEx.
        /// </summary>
        protected virtual string SetXAxisName()
        {
            return "系列";
        }

        protected virtual string SetYAxisName()
        {
            return "值";
        }

        protected virtual void SetLegend()
        {
            m_UIOption.Legend = new UILegend()
            {
                Orient = UIOrient.Vertical,
                Top = UITopAlignment.Bottom,
                Left = UILeftAlignment.Right
            };
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Size changes already happen inside base constructors, which set ClientSize before
            // CreateChart has made the chart. Example: a height of 450 gives a chart 2 * 450 / 3 =
            // 300 high.
            if (m_UIChart == null) return;
            m_UIChart.Height = 2 * Height / 3;
        }
        #endregion 设置

        /// <summary>
        /// The order matters: the buttons exist before their handlers are attached, and the chart
        /// exists before InitializeComponent styles it.
        /// </summary>
        public RWWithChart()
        {
            CreateExportImageAndExcelButton();
            uiSymbolButtonExportToExcel.Click += UiSymbolButtonExportToExcel_Click;
            uiSymbolButtonExportToImage.Click += UiSymbolButtonExportToImage_Click;
            CreateChart();
            InitializeComponent();
            SetColors();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // uiChart
            // 
            m_UIChart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_UIChart.FillColor = Color.FromArgb(244, 244, 244);
            m_UIChart.Font = new Font("微软雅黑", 12F);
            m_UIChart.ForeColor = Color.FromArgb(54, 54, 54);
            m_UIChart.Location = new System.Drawing.Point(0, 0);
            m_UIChart.MinimumSize = new System.Drawing.Size(1, 1);
            m_UIChart.Name = "uiChart";
            m_UIChart.Size = new Size(800, 450);
            m_UIChart.TabIndex = 0;
            m_UIChart.Text = "uiChart";

            AutoScaleDimensions = new SizeF(6F, 12F);
            ClientSize = new Size(800, 450);
            Name = "ResultWindowWithChart";
            ResumeLayout(false);
        }

        /// <summary>
        /// Static, so every chart window shares one palette and the same row index gives the same
        /// colour in every window.
        /// </summary>
        protected static List<Color> m_Colors = new List<Color>();

        /// <summary>
        /// Only the first call fills the palette; later calls return at once. The seed mixes the
        /// low and high halves of the tick count, and a second generator seeded from the first
        /// supplies green. Red and green fall in 0–254. Blue is 222 unless red + green exceeds 400;
        /// for example, red 250 and green 200 give 450, so blue is 50.
        /// </summary>
        private static void SetColors(int count = 100)
        {
            if (m_Colors.Count > 0) return;
            long tick = DateTime.Now.Ticks;
            Random ran = new Random((int)(tick & 0xffffffffL) | (int)(tick >> 32));
            Random random = new Random(ran.Next());
            for (int i = 0; i < count; i++)
            {
                int red = ran.Next(255);
                int green = random.Next(255);
                int blue = 222;
                blue = ((red + green) > 400) ? ((red + green) - 400) : blue;
                blue = (blue > 255) ? 255 : blue;
                m_Colors.Add(Color.FromArgb(red, green, blue));
            }
        }
    }
}
