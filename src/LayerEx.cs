/*
 * A plain settings object for one map layer. Every property only reads and writes its backing
 * field, with no checks and nothing kept in step.
 */
namespace SeldaTec.MapBasic
{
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
        /// <summary>
        /// Set independently of Dataset, so the name and the dataset object may disagree.
        /// </summary>
        public SuperMap.Data.DatasetVector DatasetVector { get => datasetVector; set => datasetVector = value; }

        private int markerSymbolID = 0;
        public int MarkerSymbolID { get => markerSymbolID; set => markerSymbolID = value; }

        private double maxVisibleScale = 0;
        /// <summary>
        /// Both scales start at 0, and nothing here keeps MinVisibleScale and MaxVisibleScale in
        /// order.
        /// </summary>
        public double MaxVisibleScale { get => maxVisibleScale; set => maxVisibleScale = value; }

        private double minVisibleScale = 0;
        public double MinVisibleScale { get => minVisibleScale; set => minVisibleScale = value; }



        private bool isEditable = false;
        public bool IsEditable { get => isEditable; set => isEditable = value; }


        private bool isVisible = true;
        public bool IsVisible { get => isVisible; set => isVisible = value; }

        private int index = 0;
        /// <summary>
        /// Any int is accepted; no range is enforced.
        /// </summary>
        public int Index { get => index; set => index = value; }

        private double lineWidth = 0;
        public double LineWidth { get => lineWidth; set => lineWidth = value; }

        private System.Drawing.Color lineColor = System.Drawing.Color.Blue;
        public System.Drawing.Color LineColor { get => lineColor; set => lineColor = value; }
    }
}
