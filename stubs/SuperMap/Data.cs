// Stand-in for the SuperMap iObjects .NET GIS engine, written for this project; not the real library.
// Data part: datasets keep their records in a System.Data.DataTable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace SuperMap.Data
{
    public enum DatasetType
    {
        Tabular,
        Point,
        Line
    }

    public enum CursorType
    {
        Static,
        Dynamic
    }

    public enum StatisticMode
    {
        Max,
        Min
    }

    public class Workspace
    {
        public Datasources Datasources { get; } = new Datasources();
    }

    public class Datasources
    {
        private readonly List<Datasource> items = new List<Datasource>();

        public Datasource this[int index] => items[index];

        /// <summary>
        /// Creates an empty datasource with the given alias and adds it to the workspace.
        /// </summary>
        public Datasource Create(string alias)
        {
            var datasource = new Datasource(alias);
            items.Add(datasource);
            return datasource;
        }
    }

    public class Datasource
    {
        internal Datasource(string alias)
        {
            Alias = alias;
            Datasets = new Datasets(this);
        }

        public string Alias { get; }

        public Datasets Datasets { get; }
    }

    public class Datasets
    {
        private readonly Datasource owner;
        private readonly List<Dataset> items = new List<Dataset>();

        internal Datasets(Datasource owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The dataset with this name (any case), or null.
        /// </summary>
        public Dataset this[string name] =>
            items.Find(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        /// <summary>
        /// Creates an empty vector dataset; null when the name is taken.
        /// </summary>
        public DatasetVector Create(DatasetVectorInfo info)
        {
            if (Contains(info.Name))
            {
                return null;
            }
            var dataset = new DatasetVector(owner, info);
            items.Add(dataset);
            return dataset;
        }
    }

    public class DatasetVectorInfo
    {
        public string Name { get; set; }

        public DatasetType Type { get; set; }
    }

    public abstract class Dataset
    {
        protected Dataset(Datasource datasource, string name, DatasetType type)
        {
            Datasource = datasource;
            Name = name;
            Type = type;
        }

        public string Name { get; }

        public Datasource Datasource { get; }

        public DatasetType Type { get; }
    }

    /// <summary>
    /// Vector dataset. Every dataset has SmID and SmUserID; a point dataset also SmX and SmY.
    /// Other datasets keep the geometry each record was added with.
    /// </summary>
    public class DatasetVector : Dataset
    {
        private readonly DataTable table = new DataTable { CaseSensitive = true };
        private readonly Dictionary<int, Geometry> geometries = new Dictionary<int, Geometry>();
        private int nextId = 1;

        internal DatasetVector(Datasource datasource, DatasetVectorInfo info)
            : base(datasource, info.Name, info.Type)
        {
            FieldInfos = new FieldInfos(table);
            FieldInfos.Add(new FieldInfo("SmID", null, typeof(int)));
            FieldInfos.Add(new FieldInfo("SmUserID", null, typeof(int)));
            if (info.Type == DatasetType.Point)
            {
                FieldInfos.Add(new FieldInfo("SmX", null, typeof(double)));
                FieldInfos.Add(new FieldInfo("SmY", null, typeof(double)));
            }
        }

        public FieldInfos FieldInfos { get; }

        public int RecordCount => table.Rows.Count;

        /// <summary>
        /// Appends a record and returns its new SmID. Values of unknown fields are ignored. A point
        /// dataset's geometry is at SmX, SmY; other datasets keep the given one.
        /// </summary>
        public int AddRecord(IDictionary<string, object> values, Geometry geometry = null)
        {
            DataRow row = table.NewRow();
            foreach (var pair in values)
            {
                if (table.Columns.Contains(pair.Key))
                {
                    row[pair.Key] = pair.Value ?? DBNull.Value;
                }
            }
            row["SmID"] = nextId++;
            table.Rows.Add(row);
            if (geometry != null && Type != DatasetType.Point)
            {
                geometries[(int)row["SmID"]] = geometry;
            }
            return (int)row["SmID"];
        }

        public Recordset Query(string filter, CursorType cursorType)
        {
            return Query(new QueryParameter { AttributeFilter = filter, CursorType = cursorType });
        }

        /// <summary>
        /// Filters with the DataTable expression engine, then groups, orders and picks the fields.
        /// Returns null when the filter or a field is not valid.
        /// </summary>
        public Recordset Query(QueryParameter parameter)
        {
            var fields = new FieldInfos(null);
            foreach (string name in parameter.ResultFields ?? FieldInfos.Select(f => f.Name).ToArray())
            {
                FieldInfo field = FieldInfos[name];
                if (field == null)
                {
                    return null;
                }
                fields.Add(new FieldInfo(field.Name, field.Caption, field.DataType));
            }
            try
            {
                string filter = string.IsNullOrWhiteSpace(parameter.AttributeFilter) ? null : parameter.AttributeFilter;
                string sort = parameter.OrderBy == null ? null : "[" + string.Join("], [", parameter.OrderBy) + "]";
                var view = new DataView(table, filter, sort, DataViewRowState.CurrentRows);
                var result = new DataTable();
                foreach (FieldInfo field in fields)
                {
                    result.Columns.Add(field.Name, field.DataType);
                }
                var groups = new HashSet<string>();
                foreach (DataRowView row in view)
                {
                    if (parameter.GroupBy != null && !groups.Add(GroupKey(row, parameter.GroupBy)))
                    {
                        continue;
                    }
                    DataRow copy = result.NewRow();
                    foreach (FieldInfo field in fields)
                    {
                        copy[field.Name] = row[field.Name];
                    }
                    result.Rows.Add(copy);
                }
                return new Recordset(this, result, fields);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Max or min of the field's non-null values; 0 when there are none.
        /// </summary>
        public double Statistic(string field, StatisticMode mode)
        {
            var values = table.Rows.Cast<DataRow>().Where(r => !(r[field] is DBNull))
                .Select(r => Convert.ToDouble(r[field], CultureInfo.InvariantCulture)).ToList();
            return values.Count == 0 ? 0 : mode == StatisticMode.Max ? values.Max() : values.Min();
        }

        public bool Truncate()
        {
            table.Rows.Clear();
            geometries.Clear();
            return true;
        }

        /// <summary>
        /// Adds the recordset's rows, copying the fields this dataset also has. SmID is new.
        /// </summary>
        public bool Append(Recordset recordset)
        {
            if (recordset == null)
            {
                return false;
            }
            foreach (DataRow row in recordset.Table.Rows)
            {
                AddRecord(recordset.Table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c]));
            }
            return true;
        }

        /// <summary>
        /// Adds the named fields of source and fills them where source[sourceLinkField] equals
        /// this[targetLinkField].
        /// </summary>
        public bool AppendFields(DatasetVector source, string sourceLinkField, string targetLinkField, string[] fields)
        {
            foreach (string name in fields)
            {
                FieldInfo field = source.FieldInfos[name];
                if (field == null)
                {
                    return false;
                }
                if (FieldInfos[name] == null)
                {
                    FieldInfos.Add(new FieldInfo(field.Name, field.Caption, field.DataType));
                }
            }
            var sourceRows = source.table.Rows.Cast<DataRow>().Where(r => !(r[sourceLinkField] is DBNull))
                .GroupBy(r => r[sourceLinkField].ToString()).ToDictionary(g => g.Key, g => g.First());
            foreach (DataRow row in table.Rows)
            {
                if (!(row[targetLinkField] is DBNull) && sourceRows.TryGetValue(row[targetLinkField].ToString(), out DataRow match))
                {
                    foreach (string name in fields)
                    {
                        row[name] = match[name];
                    }
                }
            }
            return true;
        }

        public Dictionary<int, Feature> GetAllFeatures()
        {
            var features = new Dictionary<int, Feature>();
            foreach (DataRow row in table.Rows)
            {
                Geometry geometry = null;
                if (Type == DatasetType.Point && !(row["SmX"] is DBNull) && !(row["SmY"] is DBNull))
                {
                    geometry = new GeoPoint(new Point2D((double)row["SmX"], (double)row["SmY"]));
                }
                else
                {
                    geometries.TryGetValue((int)row["SmID"], out geometry);
                }
                features.Add((int)row["SmID"], new Feature(geometry));
            }
            return features;
        }

        private static string GroupKey(DataRowView row, string[] groupBy)
        {
            return string.Join("\u0000", groupBy.Select(n => row[n] is DBNull ? "\u0001" : "\u0002" + row[n]));
        }
    }

    public class Feature
    {
        private readonly Geometry geometry;

        internal Feature(Geometry geometry)
        {
            this.geometry = geometry;
        }

        /// <summary>
        /// A GeoPoint at SmX, SmY for a point dataset, else the record's own geometry; null when
        /// there is none.
        /// </summary>
        public Geometry GetGeometry()
        {
            return geometry?.Clone();
        }
    }

    public class FieldInfo
    {
        public FieldInfo(string name, string caption = null, Type dataType = null)
        {
            Name = name;
            Caption = caption ?? name;
            DataType = dataType ?? typeof(string);
        }

        public string Name { get; }

        public string Caption { get; set; }

        public Type DataType { get; }

        /// <summary>
        /// True for names starting with "Sm" in any case.
        /// </summary>
        public bool IsSystemField => Name.StartsWith("sm", StringComparison.OrdinalIgnoreCase);
    }

    public class FieldInfos : IEnumerable<FieldInfo>
    {
        private readonly List<FieldInfo> items = new List<FieldInfo>();
        private readonly DataTable table;

        internal FieldInfos(DataTable table)
        {
            this.table = table;
        }

        public int Count => items.Count;

        public FieldInfo this[int index] => items[index];

        /// <summary>
        /// The field with this name (any case), or null.
        /// </summary>
        public FieldInfo this[string name] =>
            items.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Adds the field (and, for a dataset, its column); returns its index.
        /// </summary>
        public int Add(FieldInfo field)
        {
            table?.Columns.Add(field.Name, field.DataType);
            items.Add(field);
            return items.Count - 1;
        }

        public IEnumerator<FieldInfo> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class QueryParameter
    {
        public string AttributeFilter { get; set; }

        public string[] ResultFields { get; set; }

        public string[] GroupBy { get; set; }

        public string[] OrderBy { get; set; }

        public CursorType CursorType { get; set; }
    }

    /// <summary>
    /// Snapshot of query results with a cursor; it starts on the first record.
    /// </summary>
    public class Recordset : IDisposable
    {
        private readonly FieldInfos fields;
        private int position;

        internal Recordset(DatasetVector dataset, DataTable table, FieldInfos fields)
        {
            Dataset = dataset;
            Table = table;
            this.fields = fields;
        }

        public DatasetVector Dataset { get; }

        internal DataTable Table { get; }

        public int RecordCount => Table.Rows.Count;

        public bool IsEOF => position >= Table.Rows.Count;

        public bool MoveFirst()
        {
            position = 0;
            return !IsEOF;
        }

        public bool MoveNext()
        {
            position++;
            return !IsEOF;
        }

        /// <summary>
        /// Value of the field (any case) in the current record; null for a null value.
        /// </summary>
        public object GetFieldValue(string name)
        {
            object value = Table.Rows[position][name];
            return value is DBNull ? null : value;
        }

        public FieldInfos GetFieldInfos()
        {
            return fields;
        }

        public void Close()
        {
            Table.Rows.Clear();
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class EditHistory : IDisposable
    {
        private readonly Stack<Action> steps = new Stack<Action>();

        public bool CanUndo => steps.Count > 0;

        public void Add(Action undo)
        {
            steps.Push(undo);
        }

        /// <summary>
        /// Runs the latest step; false when there is none.
        /// </summary>
        public bool Undo()
        {
            if (!CanUndo)
            {
                return false;
            }
            steps.Pop()();
            return true;
        }

        public void Clear()
        {
            steps.Clear();
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
