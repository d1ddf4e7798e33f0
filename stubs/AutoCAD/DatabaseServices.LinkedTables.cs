// Stand-in for Autodesk.AutoCAD.DatabaseServices tables, data links, layouts, deep-clone events and the
// DWG filer; a drawing's current layout (CTAB: "Model" makes model space the current space, another name paper space): a Table keeps its cells; a data link names a spreadsheet file whose rows (tab-separated, as
// stubs/Office saves them) fill the linked table on GenerateLayout; DwgOut files an entity's own values.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DataLinkOption { None = 0, PersistCache = 1 }
    [Flags] public enum UpdateOption { None = 0, AllowSourceUpdate = 0x100000 }
    [Flags] public enum TableBreakOptions { None = 0, EnableBreaking = 1, RepeatTopLabels = 2, RepeatBottomLabels = 4 }

    public delegate void IdMappingEventHandler(object sender, IdMappingEventArgs e);

    public partial class Database
    {
        private DataLinkManager dataLinkManager;
        public DataLinkManager DataLinkManager => dataLinkManager ?? (dataLinkManager = new DataLinkManager(this));
        public ObjectId Tablestyle { get; set; }
        public event IdMappingEventHandler BeginDeepClone;
        public event IdMappingEventHandler BeginDeepCloneTranslation;

        private string currentLayout = "Model";
        internal string CurrentLayout
        {
            get => currentLayout;
            set
            {
                currentLayout = value;
                CurrentSpaceId = ((BlockTable)Lookup(BlockTableId.Handle.Value))[value == "Model" ? BlockTableRecord.ModelSpace : BlockTableRecord.PaperSpace];
            }
        }
    }

    /// <summary>The drawing's data links by name.</summary>
    public partial class DataLinkManager
    {
        private readonly Database db;
        private readonly Dictionary<string, ObjectId> links = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        internal DataLinkManager(Database d) { db = d; }
        public ObjectId GetDataLink(string name) => links.TryGetValue(name, out ObjectId id) ? id : ObjectId.Null;
        public ObjectId AddDataLink(DataLink link)
        {
            db.AddObject(link);
            links[link.Name] = link.ObjectId;
            return link.ObjectId;
        }
        public void RemoveDataLink(ObjectId id)
        {
            foreach (var pair in new List<KeyValuePair<string, ObjectId>>(links))
                if (pair.Value == id) links.Remove(pair.Key);
            db.Lookup(id.Handle.Value)?.Erase();
        }
    }

    public partial class DataLink : DBObject
    {
        public string DataAdapterId { get; set; } = "";
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public string ConnectionString { get; set; } = "";
        public DataLinkOption DataLinkOption { get; set; }
        public int UpdateOption { get; set; }
    }

    public partial class Cell
    {
        internal string Value = "";
        internal ObjectId DataLink = ObjectId.Null;
        public void SetDataLink(ObjectId dataLinkId, bool isUpdate) => DataLink = dataLinkId;
        public string TextString { get => Value; set => Value = value ?? ""; }
    }

    public partial class CellRange
    {
        private readonly Table table;
        internal CellRange(Table t) { table = t; }
        public Cell this[int row, int column] => table.CellAt(row, column);
    }

    /// <summary>A table entity: rows of cells; a cell linked to a data link is filled from the link's file.</summary>
    public partial class Table : Entity
    {
        private readonly List<List<Cell>> rows = new List<List<Cell>>();
        private readonly Dictionary<int, double> breakHeights = new Dictionary<int, double>();
        public Table() { Cells = new CellRange(this); }
        public ObjectId TableStyle { get; set; }
        public Point3d Position { get; set; }
        public TableBreakOptions BreakOptions { get; set; }
        public double BreakSpacing { get; set; }
        public CellRange Cells { get; }
        public int NumRows => rows.Count;
        public int NumColumns => rows.Count == 0 ? 0 : rows[0].Count;
        internal override Point3d Anchor => Position;
        public void SetBreakHeight(int index, double height) => breakHeights[index] = height;
        public double GetBreakHeight(int index) => breakHeights.TryGetValue(index, out double h) ? h : 0;
        internal Cell CellAt(int row, int column)
        {
            while (rows.Count <= row) rows.Add(new List<Cell>());
            foreach (var r in rows) while (r.Count <= column) r.Add(new Cell());
            return rows[row][column];
        }
        /// <summary>Fills the table from the file of the data link set on its first cell.</summary>
        public void GenerateLayout()
        {
            if (rows.Count == 0 || rows[0].Count == 0 || rows[0][0].DataLink.IsNull) return;
            ObjectId linkId = rows[0][0].DataLink;
            var link = (DataLink)linkId.Database.Lookup(linkId.Handle.Value);
            if (link == null || !File.Exists(link.ConnectionString)) return;
            string[] lines = File.ReadAllLines(link.ConnectionString);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] values = lines[i].Split('\t');
                for (int j = 0; j < values.Length; j++) CellAt(i, j).Value = values[j];
            }
            rows[0][0].DataLink = linkId;
        }
    }

    public partial class LayoutManager
    {
        public static LayoutManager Current { get; } = new LayoutManager();
        /// <summary>The current layout of the active drawing: the CTAB system variable.</summary>
        public string CurrentLayout
        {
            get => (string)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("CTAB");
            set => Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("CTAB", value);
        }
    }

    /// <summary>Receives the values an object files out.</summary>
    public abstract partial class DwgFiler
    {
        public abstract void WriteString(string value);
        public abstract void WriteDouble(double value);
        public abstract void WriteInt32(int value);
        public abstract void WritePoint3d(Point3d value);
    }

    public partial class DBObject
    {
        public void DwgOut(DwgFiler filer) => DwgOutFields(filer);
        public virtual void DwgOutFields(DwgFiler filer) => filer.WriteString(Handle.ToString());
    }

    public partial class Entity
    {
        public override void DwgOutFields(DwgFiler filer)
        {
            base.DwgOutFields(filer);
            filer.WriteString(Layer);
            filer.WriteInt32(ColorIndex);
            filer.WritePoint3d(Anchor);
        }
    }

    public partial class BlockReference
    {
        public override void DwgOutFields(DwgFiler filer)
        {
            base.DwgOutFields(filer);
            filer.WriteString(Name);
            filer.WriteDouble(Rotation);
        }
    }

    public partial class DBText
    {
        public override void DwgOutFields(DwgFiler filer)
        {
            base.DwgOutFields(filer);
            filer.WriteString(TextString);
            filer.WriteDouble(Height);
        }
    }
}
