/*
 * Centres the map on a point and blinks a red mark there. A 300 ms timer adds the mark to the
 * map's tracking layer on odd ticks, removes it on even ones, and then stops. Timertag and
 * markPoint carry the state from one tick to the next.
 */
using System;

namespace SeldaTec.MapBasic
{
    public class DoTrackingPoint 
    {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Enabled=false,Interval=300};
        /// <summary>
        /// Counts ticks from 1 to 6. Ticks 1, 3 and 5 show the mark, and ticks 2 and 4 hide it.
        /// Tick 6 hides it, stops the timer and resets the count to 1, so the mark shows three
        /// times over about 1.8 seconds.
        /// </summary>
        int Timertag = 1;
        SuperMap.Data.GeoPoint markPoint = null;
        public  void Doing(double x, double y)
        {
            // The handler is attached once, however often Doing runs on this instance.
            timer.Tick -= new EventHandler(Timer_Tick);
            timer.Tick += new EventHandler(Timer_Tick);
            SuperMap.Data.Point2D center = new SuperMap.Data.Point2D(x,y);
            ComsStatic.MapControl.Map.Center= center;
            ComsStatic.MapControl.Map.Refresh();
            markPoint= new SuperMap.Data.GeoPoint(center);
            markPoint.Style = ComsStatic.geoStyle_Red_Mark5mm;
            timer.Enabled = true;
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (Timertag == 6)
            {
                timer.Stop();
                timer.Enabled = false;
                Timertag = 1;
                // Looks up the mark by its tag; IndexOf gives -1 when the mark is not on the
                // layer.
                int ipos = ComsStatic.MapControl.Map.TrackingLayer.IndexOf("DoInterestPoint");
                if (ipos > -1)
                    ComsStatic.MapControl.Map.TrackingLayer.Remove(ipos);
                ComsStatic.MapControl.Map.RefreshTrackingLayer();
            }
            else
            {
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
                // Without this refresh, the add or remove would not show until the next redraw.
                ComsStatic.MapControl.Map.RefreshTrackingLayer();
            }
        }
    }
}
