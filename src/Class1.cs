using System;
using SuperMap.Mapping;

namespace SeldaTec.MapBasic
{
    /// <summary>
    /// Key/value pair for list controls. Only Value is shown, because ToString returns it; Key
    /// stays available on the selected item.
    /// </summary>
    public class DoListItem
    {
        //键
        private string _key = string.Empty;
        //值
        private string _value = string.Empty;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pKey">键</param>
        /// <param name="pValue">值</param>
        public DoListItem(string pKey, string pValue)
        {
            _key = pKey;
            _value = pValue;
        }
        /// <summary>
        /// 重写ToString()函数(很重要)
        /// </summary>
        /// <returns>返回默认初始化string值</returns>
        public override string ToString()
        {
            // List controls that draw items through ToString show this text, so a null Value shows
            // as an empty item.
            return _value;
        }
        /// <summary>
        /// 键属性
        /// </summary>
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        /// <summary>
        /// 值属性
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    /// <summary>
    /// Centres the map on a point and flashes a red marker there on the tracking layer. At 300 ms
    /// per tick, Timertag runs 1 to 6: ticks 1, 3 and 5 add the marker, ticks 2 and 4 remove it,
    /// and tick 6 clears it and stops. The whole flash takes about 1.8 s.
    /// </summary>
    public class DoTrackingPoint 
    {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Enabled=false,Interval=300};
        int Timertag = 1;
        SuperMap.Data.GeoPoint markPoint = null;
        public  void Doing(double x, double y)
        {
            // The handler is attached once, however often Doing runs on this instance.
            timer.Tick -= new EventHandler(Timer_Tick);
            timer.Tick += new EventHandler(Timer_Tick);
            SuperMap.Data.Point2D PCenter = new SuperMap.Data.Point2D(x,y);
            ComsStatic.MapControl.Map.Center= PCenter;
            ComsStatic.MapControl.Map.Refresh();
            markPoint= new SuperMap.Data.GeoPoint(PCenter);
            markPoint.Style = new SuperMap.Data.GeoStyle { MarkerSize = new SuperMap.Data.Size2D(5, 5), LineColor = System.Drawing.Color.Red };
            timer.Enabled = true;
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Tick 6 ends the flash. The counter goes back to 1 so the next Doing starts with a
            // visible marker.
            if (Timertag == 6)
            {
                timer.Stop();
                timer.Enabled = false;
                Timertag = 1;
                // Tracking layer entries are found by their tag. IndexOf gives -1 when the marker
                // is already gone, and then nothing is removed.
                int ipos = ComsStatic.MapControl.Map.TrackingLayer.IndexOf("DoInterestPoint");
                if (ipos > -1)
                    ComsStatic.MapControl.Map.TrackingLayer.Remove(ipos);
                ComsStatic.MapControl.Map.RefreshTrackingLayer();
            }
            else
            {
                // Odd counts show the marker and even counts hide it. That gives the on/off blink.
                if (Timertag % 2 == 1 && markPoint != null)
                {
                    ComsStatic.MapControl.Map.TrackingLayer.Add(markPoint, "DoInterestPoint");
                }
                else
                {
                    int ipos = ComsStatic.MapControl.Map.TrackingLayer.IndexOf("DoInterestPoint");
                    if(ipos>-1)
                        ComsStatic.MapControl.Map.TrackingLayer.Remove(ipos);
                }
                Timertag++;
                ComsStatic.MapControl.Map.RefreshTrackingLayer();
            }
        }
    }
    /// <summary>
    /// Plain holder for layer display settings. Defaults are visible, not editable, blue lines, and
    /// zero width and scales.
    /// </summary>
    public class LayerEx
    {
        private string caption = null;
        public string Caption { get => caption; set => caption = value; }


        private string fldm = null;
        public string FLDM { get => fldm; set => fldm = value; }

        private string dataset = null;
        public string Dataset { get => dataset; set => dataset = value; }

        private SuperMap.Data.DatasetVector datasetVector = null;
        public SuperMap.Data.DatasetVector DatasetVector { get => datasetVector; set => datasetVector = value; }

        private int markerSymbolID = 0;
        public int MarkerSymbolID { get => markerSymbolID; set => markerSymbolID = value; }

        private double maxVisibleScale = 0;
        public double MaxVisibleScale { get => maxVisibleScale; set => maxVisibleScale = value; }

        private double minVisibleScale = 0;
        public double MinVisibleScale { get => minVisibleScale; set => minVisibleScale = value; }



        private bool isEditable = false;
        public bool IsEditable { get => isEditable; set => isEditable = value; }


        private bool isVisible = true;
        public bool IsVisible { get => isVisible; set => isVisible = value; }

        private int index = 0;
        public int Index { get => index; set => index = value; }

        private double lineWidth = 0;
        public double LineWidth { get => lineWidth; set => lineWidth = value; }

        private System.Drawing.Color lineColor = System.Drawing.Color.Blue;
        public System.Drawing.Color LineColor { get => lineColor; set => lineColor = value; }
    }


}
