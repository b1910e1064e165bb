/*
 * Static hub that the rest of the mapping application shares. The workspace, map control, dock
 * panel, memory datasource, message interface and login identity live in static fields, which are
 * filled through setter methods on the lazily created singleton and read back through static
 * properties. Dataset and layer properties resolve named vector datasets in the datasource chosen
 * by an INI index, and walk the map's "LayerGroup" groups. Query helpers build SuperMap
 * QueryParameter objects, turn recordsets into string DataTables and feed them to grids and list
 * controls. Other helpers parse numbers, read CSV files and write login rows to PostgreSQL. The
 * setters must run before any property that dereferences the workspace or map control.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using SuperMap.Data;
using SuperMap.Layout;
using SuperMap.Mapping;
using SuperMap.UI;
using SuperMap.UI.Controls;
using Sunny.UI;
using WeifenLuo.WinFormsUI.Docking;
using SeldaTec.Commons;

namespace SeldaTec.MapBasic
{
    /// <summary>
    /// The setters are instance methods, so callers reach them through Instance. Every field they
    /// write is static, though, so all readers in the process see the same workspace, map and login
    /// state.
    /// </summary>
    public class ComsStatic
    {

        #region 属性公共方法

        /// <summary>
        /// The gsGX name is also the dataset that gsGuanXian resolves. The dvJD name and caption
        /// form the first entry of layerExList.
        /// </summary>
        public static readonly string dvGXDatasetName = "gsGX";
        public static readonly string dvGXCaption = "供水管线";
        public static readonly string dvJDDatasetName = "dvJD";
        public static readonly string dvJDCaption = "供水节点";
        /// <summary>
        /// 隐藏域
        /// </summary>
        public static readonly string HideEnableTag = ",smid,smx,smy,smkey,smsdriw,smsdrin,smsdrie,smsdris,smgranule,SmGeometry,smlength,smtopoerror,smlibtileid,smperimeter,smarea,smnodeid,smuserid,smgeometrysize,smgeoposition,objectid,bsm,wth,tfh,dmt,x,y,dinggc,digc,cqbh,tsdh,ssbh,ROTATEANGLE,lrrq,enabled,zcbh,qdms,zdms,shape_length,shape_area,lx,qsdh,zddh,fmlx,sblx,sbsl,sbdz,qdsmid,qdsmx,qdsmy,zdsmid,zdsmx,zdsmy,".ToLower();

        /// <summary>
        /// Each style field is one shared object. Changing a property on it changes it for every
        /// later reader, including layers and tracking objects that were given the field.
        /// </summary>
        public static GeoStyle geoStyle_Brown_05mm = new GeoStyle()
        {
            LineColor = Color.Brown,
            LineWidth = 0.5
        };
        /// <summary>
        /// SetDatasetVector assigns this style to the selection of every point layer it creates.
        /// </summary>
        public static GeoStyle geoStyle_Selection = new GeoStyle()
        {
            LineColor = Color.Blue,
            MarkerSize = new Size2D(4, 4)
        };
        public static GeoStyle geoStyle_Red_Mark5mm = new GeoStyle()
        {
            LineColor = Color.Red,
            MarkerSize = new Size2D(5, 5)
        };
        /// <summary>
        /// 标注样式
        /// </summary>
        public static TextStyle textStyle_Brown_6mm_BottomLeft = new TextStyle()
        {
            ForeColor = Color.Brown,
            IsSizeFixed = true,
            FontHeight = 6,//6mm
            Alignment = TextAlignment.BottomLeft,
        };

        /// <summary>
        /// MapControl_Tracked_TrackingName adds the drawn region to the tracking layer under this
        /// tag. TrackingLayerRemove or TrackingLayer.IndexOf can find it again by the same tag.
        /// </summary>
        public static readonly string ControlToolsTrackingName = "ControlToolAddGeoRegion";
        /// <summary>
        /// Line and fill style given to the polygon that MapControl_Tracked_TrackingName places on
        /// the tracking layer.
        /// </summary>
        public static GeoStyle geoStyle_Red_1mm_OpaqueRate = new GeoStyle()
        {
            LineColor = Color.Red,
            LineWidth = 1,
            FillOpaqueRate = 10,
        };
        /// <summary>
        /// 工具提示
        /// </summary>
        static ToolTip toolTips = new ToolTip();
        public readonly static string[] resultFieldsGX = new string[] { "fldm", "cz", "gj", "cd", "yl", "msfs", "dzms", "qsdw", "tcdw" };
        public readonly static string[] resultFieldsGD = new string[] { "fldm", "fsw", "xh", "gg", "cz", "kj", "gj", "yl", "dmgc", "ms", "msfs", "dzms", "qsdw", "tcdw" };
        public static readonly UIStyle uiStyleCom = UIStyle.Blue;

        #endregion 属性公共方法

        #region 静态单例

        /// <summary>
        /// Created on the first read of Instance and reused afterwards. The object holds no
        /// instance data of its own; it only gives access to the setters.
        /// </summary>
        static ComsStatic m_Instance;

        public static ComsStatic Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new ComsStatic();
                return m_Instance;
            }
        }
        #endregion 静态单例


        #region 静态字段

        /// <summary>
        /// These fields are filled only through the Set* methods below. Datasource dereferences
        /// m_Workspace, and the layer properties dereference m_MapControl, so the matching setter
        /// must have run before those properties are read.
        /// </summary>
        static Workspace m_Workspace;

        static MapControl m_MapControl;
        static DockPanel m_DockPanel;
        static Datasource m_MemoryDatasource;

        /// <summary>
        /// Stays null until SetIMessageInterface is called. MessageInterface returns it unchanged.
        /// </summary>
        static IMessageInterface m_IMessageInterface; //全局信息处理类

        #endregion 静态字段

        public void SetWorkspace(Workspace ws)
        {
            m_Workspace = ws;
        }

        public void SetMapControl(MapControl mp)
        {
            m_MapControl = mp;
        }

        public void SetDockPanel(DockPanel dp)
        {
            m_DockPanel = dp;
        }

        public void SetMemoryDatasource(Datasource ds)
        {
            m_MemoryDatasource = ds;
        }

        public void SetIMessageInterface(IMessageInterface mi)
        {
            m_IMessageInterface = mi;
        }

        /// <summary>
        /// 获取全局信息处理类
        /// </summary>
        public static IMessageInterface MessageInterface
        {
            get { return m_IMessageInterface; }
        }

        /// <summary>
        /// Stays 0 until SetUserID is called.
        /// </summary>
        static int m_UserID;
        public void SetUserID(int uid)
        {
            m_UserID = uid;
        }
        /// <summary>
        /// UserID -- int
        /// </summary>
        public static int UserID
        {
            get
            {
                return m_UserID;
            }
        }
        static string m_UserNick;
        public void SetUserName(string uNick)
        {
            m_UserNick = uNick;
        }
        /// <summary>
        /// userNick -- string
        /// </summary>
        public static string UserNick
        {
            get
            {
                return m_UserNick;
            }
        }

        /// <summary>
        /// pgAddLogin sets this from the id that its INSERT returns. pgAddLoginm writes nothing
        /// while it is still 0.
        /// </summary>
        static int m_LoginID;
        public void SetLoginID(int uid)
        {
            m_LoginID = uid;
        }
        /// <summary>
        /// LoginID -- int
        /// </summary>
        public static int LoginID
        {
            get
            {
                return m_LoginID;
            }
        }

        #region 属性成员

        /// <summary>
        /// 工作空间的地图序号  从IniHelper读
        /// </summary>
        public static int WorkspaceMapIndex
        {
            // The INI value is read again on every access. A missing or non-numeric value comes
            // back as 0 through StringToInt.
            get
            {
                string strWorkspaceMapIndex = IniHelper.Read(IniHelper.KEY_WorkspaceMapIndex_PATH, "");
                return StringToInt(strWorkspaceMapIndex);
            }
        }

        /// <summary>
        /// 工作空间的数据源序号
        /// </summary>
        static int WorkspaceDatasourceIndex
        {
            get
            {
                // Like WorkspaceMapIndex, this is re-read from the INI on each access and falls
                // back to 0 when the text does not parse.
                string strWorkspaceDatasourceIndex = IniHelper.Read(IniHelper.KEY_WorkspaceDatasourceIndex_PATH, "");
                return StringToInt(strWorkspaceDatasourceIndex);
            }
        }
        /// <summary>
        /// 数据源
        /// </summary>
        public static Datasource Datasource
        {
            // The index is looked up anew on every call, so every dataset and layer property that
            // goes through Datasource pays for one INI read. A changed index takes effect on the
            // next access.
            get { return m_Workspace.Datasources[WorkspaceDatasourceIndex]; }
        }
        /// <summary>
        /// 内存数据源
        /// </summary>
        public static Datasource DatasourceMemory
        {
            get { return m_MemoryDatasource; }
        }
        /// <summary>
        /// 工作空间
        /// </summary>
        public static Workspace Workspace
        {
            get { return m_Workspace; }
        }
        /// <summary>
        /// 地图
        /// </summary>
        public static MapControl MapControl
        {
            get { return m_MapControl; }
        }
        public static DockPanel DockPanel
        {
            get { return m_DockPanel; }
        }
        /// <summary>
        /// 制图配置
        /// </summary>
        public static DatasetVector dvConfig
        {
            get
            {
                // The as cast yields null when "wwconfig" is not a vector dataset.
                // getGuanXianPeiZhi and BiaoZhuFengGe both query this dataset.
                return Datasource.Datasets["wwconfig"] as DatasetVector;
            }
        }
        /// <summary>
        /// 供水管线
        /// </summary>
        public static DatasetVector gsGuanXian
        {
            get
            {
                return Datasource.Datasets[dvGXDatasetName] as DatasetVector;
            }
        }
        /// <summary>
        ///供水管点
        /// </summary>
        public static DatasetVector gsGuanDian
        {
            get
            {
                // Source points for SetDatasetVector, which splits them by FLDM, and for
                // GetJSLKbyJSJDPT, which looks them up by bsm.
                return Datasource.Datasets["gsGD"] as DatasetVector;
            }
        }

        /// <summary>
        /// 生长
        /// </summary>
        public static void SetDatasetVector()
        {
            // Rebuilds one point dataset per layerExList entry from gsGuanDian. A dataset that is
            // missing is created with gsGuanDian's fields; one that exists is emptied. It is then
            // filled with the points whose FLDM equals the entry's Caption, so the "dvFM" entry
            // receives every point with FLDM='供水阀门'. When a "LayerGroup" exists, a styled layer
            // over the dataset is also inserted into it.
            DatasetVector dv = null;
            LayerSettingVector setting;
            // The field list is computed once, before the loop. GetFieldInfos has already dropped
            // system fields and smuserid, and "smid" and "smuserid" are passed separately to
            // AppendFields.
            var fields = GetFieldInfos(gsGuanDian);
            // layerExList builds a new list on every read, so this loop works on one snapshot of
            // the ten entries.
            foreach (var lex in layerExList.ToArray())
            {
                if (!Datasource.Datasets.Contains(lex.Dataset))
                {
                    dv = Datasource.Datasets.Create(new DatasetVectorInfo
                    {
                        Name = lex.Dataset,
                        Type = DatasetType.Point
                    });
                    dv.AppendFields(gsGuanDian, "smid", "smuserid", fields);
                }
                else
                {
                    dv = Datasource.Datasets[lex.Dataset] as DatasetVector;
                    // Truncate empties the existing dataset, so repeated calls replace its points
                    // instead of adding the same points again.
                    dv.Truncate();
                }
                // The Caption doubles as the FLDM value in the filter. The recordset is closed
                // right after Append copies its records.
                Recordset points = gsGuanDian.Query("FLDM='" + lex.Caption + "'", CursorType.Static);
                dv.Append(points);
                RecordsetDispose(points);
                LayerGroup lgp = m_MapControl.Map.Layers.FindLayer("LayerGroup") as LayerGroup;
                // Without a "LayerGroup" the datasets are still refreshed, but no layer is created
                // for them.
                if (lgp == null)
                { continue; }
                setting = new LayerSettingVector();
                var ge = new GeoStyle();
                // Every generated layer gets 2.4 x 2.4 markers. Only the marker symbol and line
                // colour vary per entry.
                ge.MarkerSize = new Size2D(2.4, 2.4);
                ge.LineColor = lex.LineColor;
                ge.MarkerSymbolID = lex.MarkerSymbolID;
                //图层风格设置  
                setting.Style = ge;
                var layer = Layer.CreateLayer(dv, setting); 
                layer.Caption = lex.Caption;
                layer.Selection.IsDefaultStyleEnabled = false;
                layer.Selection.Style = geoStyle_Selection;
                layer.Selection.SetStyleOptions(StyleOptions.LineColor, true);//取消风格设置，使用统一风格
                // Each layer is inserted at position 0. The last entry in layerExList ("dvJY")
                // therefore ends up at the top of the group.
                lgp.Insert(0, layer);
            }
        }
        /// <summary>
        /// 管线图层  没有返回null
        /// </summary>
        public static Layer LayerGuanXian
        {
            // Scans "LayerGroup" and returns the first layer whose Dataset equals gsGuanXian. It
            // returns null when no layer matches.
            get
            {
                LayerGroup lgp = m_MapControl.Map.Layers.FindLayer("LayerGroup") as LayerGroup;
                // An empty group returns null without starting the scan.
                if (lgp.Count == 0) return null;
                Layer lgxx = null;
                foreach (Layer l in lgp)
                {
                    if (l.Dataset == gsGuanXian)
                    {
                        lgxx = l;
                        break;
                    }
                }
                return lgxx;
            }
        }
        /// <summary>
        /// Collects the layers of "LayerGroup" that have a dataset and whose datasource alias
        /// matches the configured Datasource. Layers without a dataset are skipped. An empty group
        /// gives an empty list, not null.
        /// </summary>
        public static List<Layer> MapLayers
        {
            get
            {
                List<Layer> layers = new List<Layer>();
                LayerGroup lgp = m_MapControl.Map.Layers.FindLayer("LayerGroup") as LayerGroup;
                if (lgp.Count == 0) return layers;
                foreach (Layer l in lgp)
                {
                    if (l.Dataset == null || l.Dataset.Datasource.Alias != Datasource.Alias) continue;
                    layers.Add(l);
                }
                return layers;
            }
        }
        /// <summary>
        /// Starts from MapLayers and appends qualifying layers from the group named "LayerGroup#1".
        /// </summary>
        public static List<Layer> MapLayersUsed
        {
            get
            {
                List<Layer> layers = MapLayers;
                LayerGroup lgp = m_MapControl.Map.Layers.FindLayer("LayerGroup#1") as LayerGroup;
                if (lgp.Count == 0) return layers;
                foreach (Layer l in lgp)
                {
                    if (l.Dataset == null || l.Dataset.Datasource.Alias != Datasource.Alias) continue;
                    // The test asks whether the lower-cased dataset name occurs inside the text
                    // ",pyunit,". A dataset named "PyUnit" passes; one named "gsGX" does not.
                    if (!",pyunit,".ToLower().Contains(l.Dataset.Name.ToLower()))
                    {
                        continue;
                    }
                    layers.Add(l);
                }
                return layers;
            }
        }
        /// <summary>
        /// Walks the top-level layers. Any layer whose name contains "layergroup", in any case, is
        /// treated as a group, and its members are filtered by datasource alias. Other layers are
        /// compared by alias directly.
        /// </summary>
        public static List<Layer> MapLayersAll
        {
            get
            {
                List<Layer> fxlayers = new List<Layer>();
                foreach (Layer l in m_MapControl.Map.Layers)
                {
                    if (l.Name.ToLower().Contains("layergroup"))
                    {
                        LayerGroup lgpx = l as LayerGroup;
                        foreach (Layer lx in lgpx.Layers)
                        {
                            if (lx.Dataset.Datasource.Alias == Datasource.Alias) fxlayers.Add(lx);
                        }
                    }
                    else if (l.Dataset.Datasource.Alias == Datasource.Alias)
                    {
                        fxlayers.Add(l);
                    }
                }
                return fxlayers;
            }
        }
        /// <summary>
        /// 数据集名称，Caption，Style属性
        /// </summary>
        public static List<LayerEx> layerExList
        {
            // Returns a fresh list on each access. Each Dataset name is one that SetDatasetVector
            // creates, and each Caption is the FLDM value it filters on. Only the first entry sets
            // LineColor.
            get
            {
                List<LayerEx> lex = new List<LayerEx>();
                lex.Add(new LayerEx() { Index = 0, Caption = dvJDCaption, Dataset = dvJDDatasetName, MarkerSymbolID = 0, LineColor = System.Drawing.Color.Brown });
                lex.Add(new LayerEx() { Index = 0, Caption = "供水阀门", Dataset = "dvFM", MarkerSymbolID = 16 });
                lex.Add(new LayerEx() { Index = 0, Caption = "消防栓", Dataset = "dvXFS", MarkerSymbolID = 20 });
                lex.Add(new LayerEx() { Index = 0, Caption = "压力监测点", Dataset = "dvYL", MarkerSymbolID = 14 });
                lex.Add(new LayerEx() { Index = 0, Caption = "流量监测点", Dataset = "dvLL", MarkerSymbolID = 13 });
                lex.Add(new LayerEx() { Index = 0, Caption = "水质监测点", Dataset = "dvSZ", MarkerSymbolID = 19 });
                lex.Add(new LayerEx() { Index = 0, Caption = "水表", Dataset = "dvSB", MarkerSymbolID = 18 });
                lex.Add(new LayerEx() { Index = 0, Caption = "供水水厂", Dataset = "dvSC", MarkerSymbolID = 21 });
                lex.Add(new LayerEx() { Index = 0, Caption = "排气阀", Dataset = "dvPQF", MarkerSymbolID = 17 });
                lex.Add(new LayerEx() { Index = 0, Caption = "加压站", Dataset = "dvJY", MarkerSymbolID = 15 });
                return lex;
            }
        }
        /// <summary>
        /// 图层设置 可以选中   非输入图层不可选中   图层名称,是否可选反
        /// </summary>
        public static void SetLayersIsSelectableFalse(string layerName, bool isSelect)
        {
            // A layer matches when its Name, Caption or dataset name equals layerName. Matching
            // layers get isSelect and all others get the opposite. For example, ("dvFM", true)
            // leaves only the dvFM layer selectable among MapLayers.
            foreach (Layer l in MapLayers)
            {
                if ((l.Name == layerName) || (l.Caption == layerName) || (l.Dataset.Name == layerName)) l.IsSelectable = isSelect;
                else l.IsSelectable = !isSelect;
            }
        }
        public static void SetLayersIsVisibleFalse(string layerName, bool isSelect)
        {
            // Same matching rule as SetLayersIsSelectableFalse, applied to visibility. Passing
            // true shows only the matching layer and hides the rest.
            foreach (Layer l in MapLayers)
            {
                if ((l.Name == layerName) || (l.Caption == layerName) || (l.Dataset.Name == layerName)) l.IsVisible = isSelect;
                else l.IsVisible = !isSelect;
            }
        }

        #endregion 属性成员

        #region 公共方法


        /// <summary>
        /// 清除footname追踪图层对象
        /// </summary>
        /// <param name="tag"></param>
        public static void TrackingLayerRemove(string tag)
        {
            // IndexOf returns -1 once no object carries the tag. The index is fetched again after
            // each removal because removal shifts the positions, so every object with the tag is
            // removed.
            int tagIndex = ComsStatic.MapControl.Map.TrackingLayer.IndexOf(tag);
            while (tagIndex != -1)
            {
                ComsStatic.MapControl.Map.TrackingLayer.Remove(tagIndex);
                tagIndex = ComsStatic.MapControl.Map.TrackingLayer.IndexOf(tag);
            }
        }

        /// <summary>
        /// 区域选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void MapControl_Tracked_TrackingName(object sender, TrackedEventArgs e)
        {
            // The handler unsubscribes itself, so it reacts to one finished drawing only. A caller
            // must subscribe it again before the next polygon.
            m_MapControl.Tracked -= MapControl_Tracked_TrackingName;
            m_MapControl.Action = SuperMap.UI.Action.SelectByPolygon;//绘制完成后 ACTION换回
            m_MapControl.Action = SuperMap.UI.Action.Select;

            // When drawing fails, an error tip is shown for 1000 ms and the tracking layer is left
            // as it was.
            if (e.Geometry == null)
            {
                UIMessageTip.ShowError("区域绘制失败", 1000);
                return;
            }
            //将绘制的DrawGeometry的Geometry拷贝到Tracking图层
            GeoRegion geoRegion = e.Geometry.Clone() as GeoRegion;
            // The cast yields null when the drawn geometry is not a region. This is treated the
            // same as a failed drawing.
            if (geoRegion == null)
            {
                UIMessageTip.ShowError("区域绘制失败", 1000);
                return;
            }
            geoRegion.Style = geoStyle_Red_1mm_OpaqueRate;
            //先清除地图追踪图层的所有追踪对象
            m_MapControl.Map.TrackingLayer.Clear();
            // The tag lets TrackingLayerRemove or IndexOf find this region later. The refresh
            // makes it visible at once.
            m_MapControl.Map.TrackingLayer.Add(geoRegion, ControlToolsTrackingName);
            m_MapControl.Map.RefreshTrackingLayer();
        }

        /// <summary>
        /// 关闭需要子窗体，保留navigatte form
        /// </summary>
        public static void closeFormTagMainControls()
        {
            // Closes every open form except those tagged "MainControls" or titled "工具栏". A form
            // with a null Tag is closed unless its title matches.
            try
            {
                // OpenForms is copied with ToList first, because closing a form removes it from
                // the collection being enumerated.
                foreach (Form item in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (item.Tag?.ToString() != "MainControls" && item.Text != "工具栏")
                    {
                        item.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop. Forms not yet reached stay open, and the error is
                // logged and shown.
                ShowErrorLog(ex);
            }
        }

        /// <summary>
        /// 查询结果集 要使用DataTable 需要调用RecordsetToDataTable转化，或者直接调QueryDataTable   ,resultFields null返回所有值
        /// </summary>
        /// <param name="dv">数据源中的DatasetVector</param>
        /// <param name="sqlWhere">查询条件</param>
        /// <returns></returns>
        public static Recordset QueryRecordset(DatasetVector dv, string sqlWhere, string[] resultFields = null, string[] groupBy = null, string[] orderBy = null)
        { 
            // Null arguments leave the QueryParameter defaults in place, so passing only dv and
            // null returns every record with all fields. The caller owns the returned recordset
            // and must release it, for example with RecordsetDispose.
            QueryParameter qp = new QueryParameter();
            if (sqlWhere != null) qp.AttributeFilter = sqlWhere;//条件   UID =  '0'
            if (resultFields != null) qp.ResultFields = resultFields.setToLower();//指定返回查询结果含往哪些属性的SQL语句
            if (groupBy != null) qp.GroupBy = groupBy.setToLower();//分组查询
            if (orderBy != null) qp.OrderBy = orderBy.setToLower();//排序
            qp.CursorType = CursorType.Static; 
            return dv.Query(qp);
        }
        /// <summary>
        /// Identical to QueryRecordset except that the cursor type is Dynamic instead of Static.
        /// The caller still owns and must dispose the result.
        /// </summary>
        public static Recordset QueryRecordsetDynamic(DatasetVector dv, string sqlWhere, string[] resultFields = null, string[] groupBy = null, string[] orderBy = null)
        {
            QueryParameter qp = new QueryParameter();
            if (sqlWhere != null) qp.AttributeFilter = sqlWhere;//条件   UID =  '0'
            if (resultFields != null) qp.ResultFields = resultFields.setToLower();//指定返回查询结果含往哪些属性的SQL语句
            if (groupBy != null) qp.GroupBy = groupBy.setToLower();//分组查询
            if (orderBy != null) qp.OrderBy = orderBy.setToLower();//排序
            qp.CursorType = CursorType.Dynamic; 
            return dv.Query(qp);
        }
      
        /// <summary>
        /// 查询结果集
        /// </summary>
        /// <param name="dv">数据源中的DatasetVector</param>
        /// <param name="sqlWhere">查询条件</param>
        /// <returns></returns>
        public static DataTable QueryDataTable(DatasetVector dv, string sqlWhere, string[] resultFields = null, string[] groupBy = null, string[] orderBy = null)
        {
            // Builds the same static query as QueryRecordset and passes the recordset to
            // RecordsetToDataTable with isDispose true. The recordset is therefore closed here,
            // and the table is named after the dataset.
            QueryParameter qp = new QueryParameter();
            if (sqlWhere != null) qp.AttributeFilter = sqlWhere;//条件   UID =  '0'
            if (resultFields != null) qp.ResultFields = resultFields.setToLower();//指定返回查询结果含往哪些属性的SQL语句
            if (groupBy != null) qp.GroupBy = groupBy.setToLower();//分组查询
            if (orderBy != null) qp.OrderBy = orderBy.setToLower();//排序
            qp.CursorType = CursorType.Static; 
            return RecordsetToDataTable(dv.Query(qp), true, dv.Name);
        }

        public static List<object> QueryFieldsValueList(DatasetVector dv, string sqlWhere, string resultFields, string[] groupBy = null, string[] orderBy = null)
        {
            // Queries a single field and collects one raw value per record, in cursor order. Null
            // field values are added as they are, and the recordset is disposed before returning.
            Recordset records = QueryRecordset(dv, sqlWhere, new string[] { resultFields }, groupBy, orderBy);
            List<object> list = new List<object>();
            records.MoveFirst();
            while (!records.IsEOF)
            {
                list.Add(records.GetFieldValue(resultFields));
                records.MoveNext();
            }
            RecordsetDispose(records);
            return list;
        }

        /// <summary>
        /// IsDispose 迁移到查询方法中销毁查询数据  返回新的datatable
        /// </summary>
        /// <param name="recordset"></param>
        /// <param name="isDispose"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static DataTable RecordsetToDataTable(Recordset recordset, bool isDispose = true, string tableName = null)
        {
            // Without an explicit name, the table takes the name of the recordset's dataset.
            if (string.IsNullOrEmpty(tableName)) tableName = recordset.Dataset.Name;
            DataTable table = new DataTable() { TableName = tableName };

            // Columns are created untyped, so they hold strings. Each field's Caption becomes the
            // column Caption, which setUIDataGridView later shows as the header text.
            foreach (var fi in recordset.GetFieldInfos())
            {
                table.Columns.Add(new DataColumn()
                {
                    ColumnName = fi.Name,
                    Caption = fi.Caption,
                });
            }
            recordset.MoveFirst();
            while (!recordset.IsEOF)
            {
                var dr = table.NewRow();
                foreach (DataColumn dc in table.Columns)
                {
                    // Every value is stored as its string form. Numeric fields must be parsed
                    // back, for example with StringToDouble as GetJSLKbyJSJDPT does.
                    dr[dc] = recordset.GetFieldValue(dc.ColumnName)?.ToString();
                }
                table.Rows.Add(dr);
                recordset.MoveNext();
            }
            // With isDispose false, the recordset stays open but its cursor has already reached
            // EOF.
            if (isDispose) RecordsetDispose(recordset);

            return table;
        }


        /// <summary>
        /// Produces one table per field, with a row for each distinct value and its record count,
        /// followed by a total row. A field "cz" with three "PE" records and two null ones gives
        /// the rows PE → 3, 未知 → 2 and &lt;caption&gt;总量 → 5. The distinct values come from
        /// grouping on the field itself.
        /// </summary>
        public static List<DataTable> TongJiFieldGroupCount(DatasetVector dv, string[] strField)
        {
            Recordset records = null;
            List<DataTable> list = new List<DataTable>();
            DataTable dt;
            DataRow dr;
            string fieldvalue = string.Empty;

            foreach (var fstring in strField)
            {
                var ziduans = new string[] { fstring };
                // Releases the previous field's recordset before the variable is reused. On the
                // first pass it is null, which RecordsetDispose ignores.
                ComsStatic.RecordsetDispose(records);
                records = ComsStatic.QueryRecordset(dv, null, ziduans, ziduans, ziduans);
                dt = new DataTable();
                dt.Columns.Add("类别");
                dt.Columns.Add("数量");

                // The field check is case-insensitive. A missing field produces no table at all in
                // the result list.
                if (!HasField(dv, fstring))
                    continue;

                dt.TableName = records.GetFieldInfos()[fstring].Caption;
                // When grouping returns nothing, a single 未知 row carries the whole dataset's
                // record count.
                if (records.RecordCount == 0)
                {
                    dr = dt.NewRow();
                    dr["类别"] = "未知";
                    dr["数量"] = dv.RecordCount;
                    dt.Rows.Add(dr);
                }
                else
                {
                    records.MoveFirst();
                    while (!records.IsEOF)
                    {
                        dr = dt.NewRow();
                        Recordset counted;
                        fieldvalue = records.GetFieldValue(fstring)?.ToString();
                        // Null and empty values are both labelled 未知 and are counted with an "is
                        // null" filter. Other values are counted with an equality filter in which
                        // single quotes are doubled.
                        if (string.IsNullOrEmpty(fieldvalue))
                        {
                            dr["类别"] = "未知";
                            counted = dv.Query(string.Format("{0} is null", fstring), CursorType.Static);
                        }
                        else
                        {
                            dr["类别"] = fieldvalue;
                            counted = dv.Query(string.Format("{0}='{1}'", fstring, fieldvalue.Replace("'", "''")), CursorType.Static);
                        }
                        dr["数量"] = counted.RecordCount;
                        ComsStatic.RecordsetDispose(counted);
                        dt.Rows.Add(dr);
                        records.MoveNext();
                    }
                }
                // The closing row repeats dv.RecordCount under the table's caption plus 总量,
                // whatever the per-value rows add up to.
                dr = dt.NewRow();
                dr["类别"] = dt.TableName + "总量";
                dr["数量"] = dv.RecordCount;
                dt.Rows.Add(dr);
                list.Add(dt);
            }
            ComsStatic.RecordsetDispose(records);
            return list;
        }
        /// <summary>
        ///1=1 AND (1=2 OR s_Brief='植物园站 ' or s_Brief='财富港 ' ) AND (1=2 OR s_Status='近期 ' ) 
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static string getSqlCheckListBox(Dictionary<string, System.Windows.Forms.CheckedListBox> dic)
        {
            // Each dictionary key is a field name. Every CheckedListBox with at least one checked
            // item adds "AND (1=2 OR ...)", and a box with no checks adds nothing. For {cz: [PE,
            // 未知]} the result is " 1=1  AND (1=2  OR cz='PE'  OR cz is null  ) ". 未知 maps to "is
            // null", matching the label that BindDataTableOnCheckedListBox uses.
            StringBuilder sbBuilder = new StringBuilder(" 1=1 ");
            foreach (var d in dic.Keys)
            {
                if (dic[d].CheckedItems.Count > 0)
                {
                    sbBuilder.Append(" AND (1=2 ");
                    foreach (string cki in dic[d].CheckedItems)
                    {
                        if (cki == "未知")
                            sbBuilder.AppendFormat(" OR {0} is null ", d);
                        else
                            sbBuilder.AppendFormat(" OR {0}='{1}' ", d, cki?.Replace("'", "''"));
                    }
                    sbBuilder.Append(" ) ");
                }
            }
            return sbBuilder.ToString();
        }
        /// <summary>
        ///消除一些默认字段
        /// </summary>
        /// <param name="dv"></param>
        /// <returns></returns>
        public static string[] GetFieldInfos(DatasetVector dv)
        {
            // Keeps only user fields: system fields and smuserid, in any case, are left out.
            // SetDatasetVector passes this list when it copies gsGuanDian's schema.
            List<string> fs = new List<string>();
            foreach (var f in dv.FieldInfos)
            {
                if (f.IsSystemField || f.Name.ToLower() == "smuserid") continue;
                fs.Add(f.Name);
            }
            return fs.ToArray();
        }

        /// <summary>
        /// 是否有该字段
        /// </summary>
        /// <param name="m_DatasetVector"></param>
        /// <param name="_field"></param>
        /// <returns></returns>
        public static bool HasField(DatasetVector m_DatasetVector, string _field)
        {
            // Compares field names without regard to case and stops at the first match.
            bool f = false;
            FieldInfos m_FieldInfos = m_DatasetVector.FieldInfos;
            for (int i = 0; i < m_FieldInfos.Count; i++)
            {
                if (m_FieldInfos[i].Name.ToLower() == _field.ToLower())
                {
                    f = true;
                    break;
                }
            }
            return f;
        }

        /// <summary>
        /// 是否有该字段
        /// </summary>
        /// <param name="m_Recordset"></param>
        /// <param name="_field"></param>
        /// <returns></returns>
        public static bool HasField(Recordset m_Recordset, string _field)
        {
            // Same case-insensitive test as the dataset overload, run against the recordset's own
            // field list.
            bool f = false;
            FieldInfos m_FieldInfos = m_Recordset.GetFieldInfos();
            for (int i = 0; i < m_FieldInfos.Count; i++)
            {
                if (m_FieldInfos[i].Name.ToLower() == _field.ToLower())
                {
                    f = true;
                    break;
                }
            }
            return f;
        }
        /// <summary>
        /// Accepts null so callers can release optional or not-yet-assigned recordsets. Otherwise
        /// it closes the recordset and then disposes it.
        /// </summary>
        public static void RecordsetDispose(Recordset rd)
        {
            if (rd != null)
            {
                rd.Close();
                rd.Dispose();
            }
        }
        /// <summary>
        /// 清空操作历史
        /// </summary>
        /// <param name="eh"></param>
        public static void EditHistoryUndo(EditHistory eh)
        {
            //取消编辑历史
            while (eh.CanUndo)
            {
                // Undoes every recorded step, then clears and disposes the history. The passed
                // EditHistory must not be used afterwards.
                eh.Undo();
            }
            eh.Clear();
            eh.Dispose();
        }
        /// <summary>
        /// 给起点终点配赋值
        /// </summary>
        /// <param name="dt"></param>
        public static DataTable GetJSLKbyJSJDPT(DataTable dt)
        {
            // Adds twelve start and end columns to the passed table and returns that same table.
            // The table must not already contain these column names, because adding a duplicate
            // column name throws. Each row's qsdh and zddh are matched against gsGuanDian's bsm.
            dt.Columns.Add(new DataColumn() { ColumnName = "qdsmid", Caption = "起点SmID" });
            dt.Columns.Add(new DataColumn() { ColumnName = "qdsmx", Caption = "起点X坐标" });
            dt.Columns.Add(new DataColumn() { ColumnName = "qdsmy", Caption = "起点Y坐标" });
            dt.Columns.Add(new DataColumn() { ColumnName = "qddmgc", Caption = "起点地面高程" });
            dt.Columns.Add(new DataColumn() { ColumnName = "qdgdms", Caption = "起点埋深" });
            dt.Columns.Add(new DataColumn() { ColumnName = "qdgc", Caption = "起点高程" });
            dt.Columns.Add(new DataColumn() { ColumnName = "zdsmid", Caption = "终点SmID" });
            dt.Columns.Add(new DataColumn() { ColumnName = "zdsmx", Caption = "终点X坐标" });
            dt.Columns.Add(new DataColumn() { ColumnName = "zdsmy", Caption = "终点Y坐标" });
            dt.Columns.Add(new DataColumn() { ColumnName = "zddmgc", Caption = "终点地面高程" });
            dt.Columns.Add(new DataColumn() { ColumnName = "zdgdms", Caption = "终点埋深" });
            dt.Columns.Add(new DataColumn() { ColumnName = "zdgc", Caption = "终点高程" });
            DataTable dtJD;
            foreach (DataRow dr in dt.Rows)
            {
                // Only an exact single match fills the start columns. Zero or several matching
                // points leave them empty.
                dtJD = ComsStatic.QueryDataTable(ComsStatic.gsGuanDian, string.Format(" bsm='{0}' ", dr["qsdh"]?.ToString().Replace("'", "''")),null, null , null);
                if (dtJD.Rows.Count == 1)
                {
                    dr["qdsmid"] = dtJD.Rows[0]["smid"];
                    dr["qdsmx"] = dtJD.Rows[0]["x"];
                    dr["qdsmy"] = dtJD.Rows[0]["y"];
                    dr["qddmgc"] = dtJD.Rows[0]["dmgc"];
                    dr["qdgdms"] = dtJD.Rows[0]["ms"];
                    // The elevation is ground height minus depth, each rounded to two decimals.
                    // For dmgc "12.5" and ms "1.2" it is 12.5 − 1.2 = 11.3. Text that does not
                    // parse counts as 0.
                    dr["qdgc"] = StringToDouble(dtJD.Rows[0]["dmgc"], 2) - StringToDouble(dtJD.Rows[0]["ms"], 2);
                }
                dtJD = ComsStatic.QueryDataTable(ComsStatic.gsGuanDian, string.Format(" bsm='{0}' ", dr["zddh"]?.ToString().Replace("'", "''")), null, null, null);
                if (dtJD.Rows.Count == 1)
                {
                    dr["zdsmid"] = dtJD.Rows[0]["smid"];
                    dr["zdsmx"] = dtJD.Rows[0]["x"];
                    dr["zdsmy"] = dtJD.Rows[0]["y"];
                    dr["zddmgc"] = dtJD.Rows[0]["dmgc"];
                    dr["zdgdms"] = dtJD.Rows[0]["ms"];
                    dr["zdgc"] = StringToDouble(dtJD.Rows[0]["dmgc"], 2) - StringToDouble(dtJD.Rows[0]["ms"], 2);
                }
            }
            return dt;
        }
        public static Dictionary<string, object> getGuanXianPeiZhi(string pzlx)
        {
            // For each config row of type pzlx, three entries are keyed by the gxcz value plus a
            // suffix. A "PE" row yields PE_gxyjnx, PE_gxbznx and PE_gxms. Two rows with the same
            // gxcz make Dictionary.Add throw.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            Recordset records = ComsStatic.dvConfig.Query(string.Format(" pzlx='{0}' ", pzlx?.Replace("'", "''")), CursorType.Static);
            // When no row matches, an empty dictionary is returned and the recordset is released
            // first.
            if (records.RecordCount == 0)
            {
                RecordsetDispose(records);
                return dic;
            }
            records.MoveFirst();
            while (!records.IsEOF)
            {
                string cz = records.GetFieldValue("gxcz").ToString();
                dic.Add(cz + "_gxyjnx", records.GetFieldValue("gxyjnx"));
                dic.Add(cz + "_gxbznx", records.GetFieldValue("gxbznx"));
                dic.Add(cz + "_gxms", records.GetFieldValue("gxms"));
                records.MoveNext();
            }
            RecordsetDispose(records);
            //gxcz,gxyjnx,gxbznx,gxms
            return dic;
        }

        public static double GetMaxValue(DatasetVector dv, string fieldName)
        {
            return dv.Statistic(fieldName, StatisticMode.Max);
        }
               public static int GetMaxValueInt(DatasetVector dv, string fieldName)
        {
            return ComsStatic.StringToInt( dv.Statistic(fieldName, StatisticMode.Max));
        }

        public static object GetOnlyValueByField(DatasetVector dv, string sqlWhere, string field )
        {
            // Returns null unless the filter matches exactly one record. In every case the
            // recordset is disposed before returning.
            var r = dv.Query(sqlWhere, CursorType.Static);
            if (r == null || r.RecordCount != 1)
            {
                RecordsetDispose(r);
                return null;
            }
            object value = r.GetFieldValue(field);
            RecordsetDispose(r);
            return value;
        }

        public static double GetMinValue(DatasetVector dv, string fieldName)
        {
            return dv.Statistic(fieldName, StatisticMode.Min);
        }

        /// <summary>
        /// 结果消息提示 msg ok/error
        /// </summary>
        /// <param name="_result"></param>
        /// <param name="msg"></param>
        public static void ShowUIMessageTipOKorError(bool _result, string msg , string logMsg ="" )
        {
            // Adds 操作成功！ or 操作失败！ to msg. The success path goes through ShowOKLog, which also
            // writes to the login log table.
            if (_result)
            {
                ComsStatic.ShowOKLog(msg + "操作成功！" ,logMsg );
            }
            else
            {
                ComsStatic.ShowErrorLog(msg + "操作失败！" , logMsg);
            }
        }
        public static void ShowErrorLog(object msg, string logMsg = "")
        {
            // The log line joins msg and logMsg with a dot, so an empty logMsg leaves a trailing
            // dot. The tip shows only msg.
            LogHelper.Error(string.Format("{0}.{1}", msg, logMsg));
            UIMessageTip.ShowError(msg.ToString());
        }
        public static void ShowOK(string msg)
        {
            UIMessageTip.ShowOk(msg.ToString());
        }

        public static void ShowOKLog(object msg, string logMsg = "")
        {
            // Writes the message to userloginm (skipped while LoginID is 0), to the log and to a
            // success tip, in that order.
            pgAddLoginm(string.Format("{0}.{1}", msg, logMsg));
            LogHelper.Info(string.Format("{0}.{1}", msg, logMsg));
            UIMessageTip.ShowOk(msg.ToString());
        }

        #endregion 公共方法

        #region 公共函数

        /// <summary>
        /// 取小数点dleng 位，dleng==-1取原有精度
        /// </summary>
        /// <param name="str"></param>
        /// <param name="dleng"></param>
        /// <returns></returns>
        public static double StringToDouble(object str, int dleng = -1)
        {
            // Null or unparsable input gives 0, because TryParse leaves 0 on failure. With dleng
            // set, ("3.14159", 2) becomes 3.14; -1 keeps full precision.
            if (str == null) return 0;
            double d = 0;
            double.TryParse(str.ToString(), out d);
            if (dleng != -1)
            {
                d = Math.Round(d, dleng);
            }
            return d;
        }
        /// <summary>
        ///输入整数
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int StringToInt(object str)
        {
            //UID	integer	用户序号(整数)
            if (str == null) return 0;
            // Only whole numbers in int range parse. "12" gives 12, while "12.0" and "99999999999"
            // both give 0.
            int i = 0;
            int.TryParse(str.ToString(), out i);
            return i;
        }
        public static short StringToInt16(object str)
        {
            //UID	integer	用户序号(整数)
            if (str == null) return 0;
            // Same as StringToInt but within short range, so "40000" gives 0.
            short i = 0;
            short.TryParse(str.ToString(), out i);
            return i;
        }
        /// <summary>
        /// 转成float 返回 整数部分4~5位-小数2位 一共6~7数位
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static float StringToFloat(object str)
        {
            // Null or unparsable text gives 0.
            if (str == null) return 0;
            float i = 0;
            float.TryParse(str.ToString(), out i);
            return i;
        }
        /// <summary>
        /// 采用char两侧 'abc'
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        public static string GetStrAddChar(object str, char ch)
        {
            // ("abc", '\'') gives "'abc'". str must not be null.
            return ch + str.ToString() + ch;
        }
        /// <summary>
        /// md5哈希加盐
        /// </summary>
        /// <param name="input"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string getMd5Hash(string input, string key)
        {
            // Hashes input followed by key as one string. The text is converted to bytes with
            // Encoding.Default, so the same non-ASCII input can hash differently where the default
            // encoding differs.
            MD5 md5 = MD5.Create();
            // Convert the input string to a byte array and compute the hash
            string keyInput = input + key;
            byte[] data = md5.ComputeHash(Encoding.Default.GetBytes(keyInput));
            // Create a new Stringbuilder to collect the bytes
            // and create a string
            StringBuilder sBuilder = new StringBuilder();
            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes each byte as two lower-case hex digits, so the 16-byte MD5 result
                // becomes 32 characters.
                sBuilder.Append(data[i].ToString("x2"));
            }
            // Return the hexadecimal string.
            return sBuilder.ToString();
        }


        /// <summary>
        /// one or all dgv and data
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="dt"></param>
        public static void setUIDataGridView(UIDataGridView dgv, DataTable dt = null, string showTag = null,string hideTag =null)
        {
            // Makes the grid read-only, full-row and non-sortable. When dt is given, showTag acts
            // as a whitelist that also sets column order. Otherwise the columns listed in
            // HideEnableTag and hideTag are hidden.
            dgv.Dock = DockStyle.Fill;
            dgv.ShowEditingIcon = false;
            dgv.ShowCellToolTips = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToResizeRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.AllowUserToOrderColumns = false; 
            dgv.ReadOnly = true;
            dgv.MultiSelect = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells ;

            dgv.Style = UIStyle.Gray;
            dgv.RowPostPaint += Dgv_RowPostPaint;

            if (dt != null)
            {
                dgv.DataSource = dt;
                if (showTag != null)
                {
                    // Position in the comma list becomes DisplayIndex. With "gj,cz", column gj is
                    // shown first, cz second, and every other column is hidden.
                    string[] shows = showTag.ToLower().Split(',');
                    int orderNumber = 0;
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        dgv.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;//禁止用户排序
                        // Header text is taken from the table column at the same index. This
                        // relies on the grid's columns being generated from dt in the same order.
                        dgv.Columns[i].HeaderText = dt.Columns[i].Caption;
                        orderNumber = shows.ToList().IndexOf(dgv.Columns[i].Name.ToLower());
                        if (orderNumber > -1)
                            dgv.Columns[i].DisplayIndex = orderNumber;
                        else
                            dgv.Columns[i].Visible = false;
                    }
                    // Returning here means hideTag and HideEnableTag are ignored whenever showTag
                    // is given.
                    return;

                }
                if (string.IsNullOrEmpty(hideTag))
                {
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        dgv.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                        dgv.Columns[i].HeaderText = dt.Columns[i].Caption;
                        // The name is wrapped in commas before the search, so "x" matches only the
                        // ",x," entry and not ",smx,".
                        if (ComsStatic.HideEnableTag.Contains("," + dgv.Columns[i].Name.ToLower() + ","))
                        { 
                            dgv.Columns[i].Visible = false;
                        }
                    }
                }else{
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        dgv.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                        dgv.Columns[i].HeaderText = dt.Columns[i].Caption;
                        // hideTag is searched the same way, so its first and last names only match
                        // if it is itself wrapped in commas, as in ",gj,cz,".
                        if (ComsStatic.HideEnableTag.Contains("," + dgv.Columns[i].Name.ToLower() + ",")|| hideTag.ToLower().Contains("," + dgv.Columns[i].Name.ToLower() + ","))
                        {
                            dgv.Columns[i].Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 显示行号处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 
        private static void Dgv_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            //得到当前dgv  
            DataGridView dgv = sender as DataGridView;
            //将当前行的序号通过画图的方法设置到行头上  
            Rectangle rectangle = new Rectangle(e.RowBounds.Location.X, e.RowBounds.Location.Y, dgv.RowHeadersWidth - 4, e.RowBounds.Height);
            // Draws the 1-based row number right-aligned in the row header, inside the header
            // width minus 4 pixels.
            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), dgv.RowHeadersDefaultCellStyle.Font, rectangle, dgv.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// 数据集的 下拉框 默认第一个
        /// </summary>
        /// <param name="cbx"></param>
        public static void BindUICombox(UIComboBox cbx, bool hasGX = true)
        { 
            // Each item pairs a dataset name with the layer caption. Setting SelectedIndex to 0
            // assumes MapLayers produced at least one item.
            foreach (Layer l in ComsStatic.MapLayers)
            {
                if (!hasGX && l.Dataset.Name == gsGuanXian.Name) continue;
                cbx.Items.Add(new DoListItem(l.Dataset.Name, l.Caption));
            }
            cbx.SelectedIndex = 0;
        }
        /// <summary>
        /// 数据集的 checklistbox项目
        /// </summary>
        /// <param name="_cbg"></param>
        public static void BindDataTableOnCheckedListBox(DatasetVector _dv, CheckedListBox _cbg, string _ziduan)
        {
            var ziduans = new string[] { _ziduan };
            // Grouping and ordering on the field itself yields its distinct values. Null or empty
            // values appear as 未知, which getSqlCheckListBox turns back into "is null".
            Recordset records = ComsStatic.QueryRecordset(_dv, null, ziduans, ziduans, ziduans);
            records.MoveFirst();
            string fieldvalue = string.Empty;
            _cbg.Items.Clear();
            while (!records.IsEOF)
            {
                fieldvalue = records.GetFieldValue(_ziduan)?.ToString();
                if (string.IsNullOrEmpty(fieldvalue)) _cbg.Items.Add("未知"); else _cbg.Items.Add(fieldvalue);
                records.MoveNext();
            }
            ComsStatic.RecordsetDispose(records);
        }
        /// <summary>
        /// 数据集的 Combox项目
        /// </summary>
        /// <param name="_cbg"></param>
        public static void BindDataTableOnComboBox(DatasetVector _dv, UIComboBox _cbg, string _ziduan)
        {
            var ziduans = new string[] { _ziduan };
            // Same distinct-value fill as the CheckedListBox version, then the first item is
            // selected, so the field must yield at least one value.
            Recordset records = ComsStatic.QueryRecordset(_dv, null, ziduans, ziduans, ziduans);
            records.MoveFirst();
            _cbg.Items.Clear();
            string fieldvalue = string.Empty;
            while (!records.IsEOF)
            {
                fieldvalue = records.GetFieldValue(_ziduan)?.ToString();
                if (string.IsNullOrEmpty(fieldvalue)) _cbg.Items.Add("未知"); else _cbg.Items.Add(fieldvalue);
                records.MoveNext();
            }
            _cbg.SelectedIndex = 0;
            ComsStatic.RecordsetDispose(records);
        }

        public static DataTable getPaperSize()
        {
            // The sizekey values are exactly the keys that the getPaperSize(string) overload
            // recognises.
            DataTable dt = new DataTable() { TableName = "PaperSizeTable" };
            dt.Columns.Add("sizekey");
            dt.Columns.Add("sizedesc");
            dt.Rows.Add(new object[] { "A4", "A4 210x297mm" });
            dt.Rows.Add(new object[] { "A3", "A3 297x420mm" });
            dt.Rows.Add(new object[] { "ISOA2", "标准纸面大小(A2)" });
            dt.Rows.Add(new object[] { "ISOA1", "标准纸面大小(A1)" });
            dt.Rows.Add(new object[] { "ISOA0", "标准纸面大小(A0)" });
            return dt;
        }

        public static SuperMap.Layout.PaperSize getPaperSize(string size)
        {
            PaperSize ps = PaperSize.A4;
            // Any key outside the five known ones, including null, falls back to A4.
            switch (size)
            {
                case "A4":ps = PaperSize.A4;
                    break;
                case "A3": ps = PaperSize.A3;
                    break;
                case "ISOA2": ps = PaperSize.ISOA2;
                    break;
                case "ISOA1":
                    ps = PaperSize.ISOA1;
                    break;
                case "ISOA0":
                    ps = PaperSize.ISOA0;
                    break;
            }
            return ps;
        }
        /// <summary>
        /// 全选，全消，反选
        /// </summary>
        /// <param name="clb"></param>
        /// <param name="doState">1 all 2 fx 3 none</param>
        public static void CheckListBoxDo(System.Windows.Forms.CheckedListBox clb, int doState)
        {
            // 1 checks all items, 2 inverts each item, and 3 clears all. Any other value does
            // nothing.
            switch (doState)
            {
                case 1:
                    for (int i = 0; i < clb.Items.Count; i++)
                    {
                        clb.SetItemChecked(i, true);
                    }
                    break;
                case 2:
                    for (int i = 0; i < clb.Items.Count; i++)
                    {
                        bool chk = clb.GetItemChecked(i);
                        clb.SetItemChecked(i, !chk);
                    }
                    break;
                case 3:
                    for (int i = 0; i < clb.Items.Count; i++)
                    {
                        clb.SetItemChecked(i, false);
                    }
                    break;
            }

        }
        #endregion 公共函数

        #region 事件通用函数

        /// <summary>
        /// 事件checklist Item 名称展示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void CheckedListBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            System.Windows.Forms.CheckedListBox clb = sender as System.Windows.Forms.CheckedListBox;
            // IndexFromPoint returns -1 over empty space. The tooltip is set again only when its
            // text would change, so moving over the same item leaves it alone.
            int index = clb.IndexFromPoint(e.X, e.Y);

            if (index != -1 && toolTips.GetToolTip(clb) != clb.Items[index].ToString())
            {
                toolTips.SetToolTip(clb, clb.Items[index].ToString());
            }
        }
        /// <summary>
        /// 事件UI textBox_num 只允许输入 数字 和'负号-' '.' 小数点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void uiTextBox_num_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Each key is checked on its own: digits, '-', '.' and backspace (char 8) pass. Their
            // position and count are not checked, so text such as "1-.2" can still be typed.
            if ((e.KeyChar >= '0' && e.KeyChar <= '9')   //数字键（含小键盘）  
                || e.KeyChar == '-'  //负号  
                || e.KeyChar == 8  //键盘区域退格键的字符值为8  
                || e.KeyChar == '.' //小数点（含小键盘） 
                ) e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// 事件listbox Item 名称展示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void UIListBox_MouseMove(object sender, MouseEventArgs e)
        {
            Sunny.UI.UIListBox lb = sender as Sunny.UI.UIListBox;
            // Same item tooltip logic as CheckedListBox_MouseMove, for a Sunny.UI list box.
            int index = lb.IndexFromPoint(e.X, e.Y);

            if (index != -1 && toolTips.GetToolTip(lb) != lb.Items[index].ToString())
            {
                toolTips.SetToolTip(lb, lb.Items[index].ToString());
            }
        }

        #endregion 事件通用函数
        public static double getPointHeight(Point2D start, double startValue, Point2D end, double endValue, Point2D JiaoDian)
        {
            // Interpolates a value along the segment and returns 0 when JiaoDian is not on it.
            // After the swap, start always carries the larger value. Example: start (0,0) = 10,
            // end (10,0) = 4, point (5,0): 4 + 6 × 5/10 = 7.
            if (!Geometrist.IsPointOnLine(JiaoDian, start, end, false)) return 0;
            if (startValue == endValue) return Math.Round(startValue, 2);
            double height = 0;
            if (startValue < endValue)
            {
                double dbValue = startValue;
                startValue = endValue;
                endValue = dbValue;

                Point2D point2d = start;
                start = end;
                end = point2d;
            }
            height = endValue + (startValue - endValue) * Math.Sqrt(Math.Pow(JiaoDian.X - end.X, 2) + Math.Pow(JiaoDian.Y - end.Y, 2)) / Math.Sqrt(Math.Pow(start.X - end.X, 2) + Math.Pow(start.Y - end.Y, 2));
            // An infinite quotient is replaced by the end value before rounding.
            if (height == double.PositiveInfinity || height == double.NegativeInfinity)
            {
                height = endValue;
            }
            return Math.Round(height, 2);
        }
        /// <summary>
        /// 参数true为求最大值，false为求最小值
        /// </summary>
        /// <param name="dblist"></param>
        /// <param name="isMax"></param>
        /// <returns></returns>
        public static double getMaxMin(double[] dblist, bool isMax)
        {
            // Seeds the result with the first element, so the array must have at least one entry.
            double result = dblist[0];
            if (isMax)
            {
                for (int i = 0; i < dblist.Length; i++)
                {
                    if (result < dblist[i]) result = dblist[i];
                }
            }
            else
            {
                for (int i = 0; i < dblist.Length; i++)
                {
                    if (result > dblist[i]) result = dblist[i];
                }
            }
            return result;
        }
        /// <summary>
        /// Splits each line on commas only and trims double quotes from each field. The first
        /// non-empty line supplies the column names when FirstField is true. Otherwise the columns
        /// are named 列0, 列1 and so on, and that first line is kept as data. A later line with more
        /// fields than the first one throws when the extra field is assigned.
        /// </summary>
        public static DataTable CSVToDataTable(string filePath, bool FirstField)
        {
            DataTable dt = new DataTable();
            bool isFirst = true;
            using (StreamReader sr = new StreamReader(filePath, Encoding.GetEncoding("gb2312"), false))  //默认编码方式为GB2312简体中文
            {

                string senLine = string.Empty;

                while (sr.Peek() > 0)
                {

                    senLine = sr.ReadLine();

                    // Empty lines are skipped, so they neither become the header nor add rows.
                    if (string.IsNullOrEmpty(senLine) || senLine.Split(',').Length == 0)
                    {
                        continue;
                    }

                    string[] stringlist = senLine.Split(',');

                    if (isFirst)
                    {
                        isFirst = false;
                        if (FirstField)
                        {
                            foreach (string s in stringlist)
                                dt.Columns.Add(s);
                            continue;
                        }
                        else
                        {
                            for (int i = 0; i < stringlist.Length; i++)
                                dt.Columns.Add("列" + i.ToString());
                        }
                    }
                    DataRow dr = dt.NewRow();
                    for (int i = 0; i < stringlist.Length; i++)
                    {
                        dr[i] = stringlist[i].Trim('"');

                    }

                    dt.Rows.Add(dr);

                }
                return dt;
            }


        }




        public static string GetSelfIpv4List()
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // Stops at the first IPv4 address, so the result is either empty or a single
                // address followed by ";". Any exception while resolving leaves it empty.
                System.Net.IPHostEntry ipHost = System.Net.Dns.GetHostEntry(Dns.GetHostName());
                foreach (IPAddress ipv4 in ipHost.AddressList)
                {

                    if (ipv4.AddressFamily == AddressFamily.InterNetwork)
                    {
                        sb.AppendFormat("{0};", ipv4.ToString());
                        break;
                    }
                }

            }
            catch { }
            return sb.ToString();
        }

        #region pgsql  
        /// <summary>
        /// 拼接 select + where + groupby + orderby
        /// </summary>
        /// <param name="select"></param>
        /// <param name="wheres"></param>
        /// <returns></returns>
        public static string GetSql(string select, List<string> wheres, string orderby = null, string groupby = null)
        {
            // The where parts are joined with " and ". groupby and orderby are appended exactly as
            // given, group first, with no added space or keyword. The caller therefore passes text
            // like " group by cz" and " order by cz".
            StringBuilder sb = new StringBuilder(select);
            if (wheres.Count > 0)
            {
                sb.Append(" where " + string.Join(" and ", wheres.ToArray()));
            }
            if (!string.IsNullOrEmpty(groupby)) sb.Append(groupby);
            if (!string.IsNullOrEmpty(orderby)) sb.Append(orderby);

            return sb.ToString();
        }


        /// <summary>
        /// 用户登录信息
        /// </summary>
        /// <param name="n">登录姓名</param>
        /// <param name="p">IP地址</param>
        /// <param name="c">CPU信息</param>
        public static void pgAddLogin(string n, string p, string c)
        {
            // Inserts the login row and stores its returned id as LoginID through StringToInt. A
            // null or unparsable id leaves LoginID at 0, which turns off pgAddLoginm. The time is
            // written in the default string form of DateTime.
            string sql = string.Format(" INSERT INTO userlogin(lgName,lgtime,lgIP,lgCup)VALUES('{0}','{1}','{2}','{3}') returning id;", n?.Replace("'", "''"), DateTime.Now.ToLocalTime(), p?.Replace("'", "''"), c?.Replace("'", "''"));
            object obj = new NpgsqlHelper().ExecuteScalar(sql);
            ComsStatic.Instance.SetLoginID(ComsStatic.StringToInt(obj));
        }
        /// <summary>
        /// 登录日志
        /// </summary>
        /// <param name="n">信息</param>
        public static void pgAddLoginm(string n)//加在 系统配置窗体
        {
            // Nothing is written until pgAddLogin has set a login id.
            if (LoginID == 0) return;
            string sql = string.Format(" INSERT INTO userloginm(lgid,czms,cztime)VALUES('{0}','{1}','{2}')  returning id;", LoginID, n?.Replace("'", "''"), DateTime.Now.ToLocalTime());
            new NpgsqlHelper().ExecuteScalar(sql);

        }
        /// <summary>
        /// 删除管点
        /// </summary>
        /// <param name="dvTableName">管点类型</param>
        /// <param name="bsm">编号</param>
        /// <returns></returns>
        public static bool pgDeleteGuanDian(string dvTableName, string bsm)
        {
            // The statement returns a bsm only when a row was deleted. The method therefore
            // returns true if at least one point was removed and false if none matched.
            string sql = string.Format(" DELETE FROM {0} WHERE bsm='{1}' RETURNING bsm ", dvTableName, bsm?.Replace("'", "''"));
            object obj = new NpgsqlHelper().ExecuteScalar(sql);
            if (obj == null) return false;
            return true;
        }

        /// <summary>
        /// 创建二位坐标点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static Point2D GetPoint2D(object x,object y )
        {
            // Coordinates that do not parse become 0.
            return new Point2D(StringToDouble(x), StringToDouble(y));
        }

        /// <summary>
        /// 标注风格
        /// </summary>
        /// <returns></returns>
        public static TextStyle BiaoZhuFengGe()
        {
            // Reads the text style XML from the single config row of type 标注风格配置 with key
            // TextStyleKey. If the row is missing or duplicated, or the XML does not load, it
            // returns the shared textStyle_Brown_6mm_BottomLeft instance itself.
            var qp = new QueryParameter();
            qp.AttributeFilter = " pzlx='标注风格配置' and pzKey='TextStyleKey' ";
            qp.ResultFields = new string[] { "pzValue" };
            qp.CursorType = CursorType.Static;

            Recordset reStyle = ComsStatic.dvConfig.Query(qp);
            if (reStyle.RecordCount != 1)
            {
                ComsStatic.RecordsetDispose(reStyle);
                return ComsStatic.textStyle_Brown_6mm_BottomLeft;
            }
            else
            {
                TextStyle textStyle = new TextStyle();
                var b = textStyle.FromXML(reStyle.GetFieldValue("pzValue").ToString());
                ComsStatic.RecordsetDispose(reStyle);
                if (!b) return ComsStatic.textStyle_Brown_6mm_BottomLeft;
                return textStyle;
            }
        }
        #endregion
    }
}
