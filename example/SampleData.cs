/*
 * Builds a sample workspace with one datasource holding a pipe line dataset, a pipe point dataset
 * and a tabular configuration dataset. Points are added first and their coordinates are kept by
 * point id. Each pipe is then drawn as a two-point line from its start id to its end id. Create
 * defines fields from "name" or "name:caption" specs. Values turns alternating name and value
 * arguments into the dictionary each record is added from.
 */
using System;
using System.Collections.Generic;
using SuperMap.Data;

namespace SeldaTec.MapBasic.Example
{
    /// <summary>
    /// A workspace with one datasource of small sample datasets: pipes (gsGX), pipe points (gsGD)
    /// and the drawing configuration (wwconfig).
    /// </summary>
    public static class SampleData
    {
        public static Workspace CreateWorkspace()
        {
            Workspace ws = new Workspace();
            Datasource ds = ws.Datasources.Create("gsdata");

            DatasetVector gx = Create(ds, "gsGX", DatasetType.Line, "fldm:分类代码", "cz:材质", "gj:管径", "cd:长度", "qsdh:起始点号", "zddh:终止点号");

            DatasetVector gd = Create(ds, "gsGD", DatasetType.Point, "fldm:分类代码", "bsm:标识码", "x:X坐标", "y:Y坐标", "dmgc:地面高程", "ms:埋深");
            string[][] points =
            {
                new[] { "供水节点", "J1", "0", "0", "12.5", "1.2" },
                new[] { "供水节点", "J2", "100", "0", "12.1", "1.1" },
                new[] { "供水阀门", "F1", "100", "80", "11.8", "1.3" },
                new[] { "消防栓", "X1", "220", "80", "11.2", "1.0" },
                new[] { "水表", "S1", "220", "140", "10.9", "0.8" },
            };
            Dictionary<string, Point2D> at = new Dictionary<string, Point2D>();
            foreach (string[] p in points)
            {
                // Coordinates are stored twice: as the text fields x and y, and parsed to numbers
                // for SmX and SmY.
                Add(gd, "fldm", p[0], "bsm", p[1], "x", p[2], "y", p[3], "SmX", double.Parse(p[2]), "SmY", double.Parse(p[3]), "dmgc", p[4], "ms", p[5]);
                // Keyed by bsm, so a repeated id would overwrite the earlier point's coordinates.
                at[p[1]] = new Point2D(double.Parse(p[2]), double.Parse(p[3]));
            }

            // A pipe is the line from its start point (qsdh) to its end point (zddh) in gsGD.
            string[][] pipes =
            {
                new[] { "PE", "200", "100", "J1", "J2" },
                new[] { "PE", "150", "80", "J2", "F1" },
                new[] { "铸铁", "300", "120", "F1", "X1" },
                new[] { null, "100", "60", "X1", "S1" },
            };
            // Each pipe's ends are looked up in at, so an id not among the points throws
            // KeyNotFoundException. The fourth pipe has a null cz, so one record has no material.
            foreach (string[] p in pipes)
            {
                Dictionary<string, object> values = Values("fldm", "供水管线", "cz", p[0], "gj", p[1], "cd", p[2], "qsdh", p[3], "zddh", p[4]);
                // The geometry runs from the qsdh point to the zddh point; J1 (0,0) to J2 (100,0)
                // gives a 100-unit horizontal line.
                gx.AddRecord(values, new GeoLine(new[] { at[p[3]], at[p[4]] }));
            }

            // Fields are plain names here, so none gets a caption.
            DatasetVector config = Create(ds, "wwconfig", DatasetType.Tabular, "pzlx", "pzKey", "pzValue", "gxcz", "gxyjnx", "gxbznx", "gxms");
            // One text-valued row per pipe material used above; pzKey and pzValue are left unset
            // in both rows.
            Add(config, "pzlx", "管线配置", "gxcz", "PE", "gxyjnx", "30", "gxbznx", "50", "gxms", "1.0");
            Add(config, "pzlx", "管线配置", "gxcz", "铸铁", "gxyjnx", "40", "gxbznx", "60", "gxms", "1.2");
            return ws;
        }

        /// <summary>
        /// Fields are given as "name" or "name:caption".
        /// </summary>
        private static DatasetVector Create(Datasource ds, string name, DatasetType type, params string[] fields)
        {
            DatasetVector dv = ds.Datasets.Create(new DatasetVectorInfo() { Name = name, Type = type });
            foreach (string f in fields)
            {
                // "cd:长度" splits into name cd and caption 长度. A plain "pzlx" gives one part and a
                // null caption. A spec with two colons keeps only the text between them as
                // caption.
                string[] parts = f.Split(':');
                dv.FieldInfos.Add(new FieldInfo(parts[0], parts.Length > 1 ? parts[1] : null));
            }
            return dv;
        }

        private static void Add(DatasetVector dv, params object[] nameValues)
        {
            // Adds field values only, with no geometry object; the point and config rows go this
            // way.
            dv.AddRecord(Values(nameValues));
        }

        private static Dictionary<string, object> Values(params object[] nameValues)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            // Arguments alternate name and value: ("cz", "PE", "gj", "200") gives {cz: PE, gj:
            // 200}. A repeated name keeps its last value. A non-string name throws
            // InvalidCastException, and an odd count throws IndexOutOfRangeException on
            // nameValues[i + 1].
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                values[(string)nameValues[i]] = nameValues[i + 1];
            }
            return values;
        }
    }
}
