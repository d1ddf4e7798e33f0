// Stand-in for Autodesk.AutoCAD.DatabaseServices (tables and dictionaries): block table with model and
// paper space, layers, registered applications, named-objects dictionary and Xrecords.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class SymbolTableRecord : DBObject
    {
        public string Name { get; set; } = "";
    }

    public partial class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private List<ObjectId> records = new List<ObjectId>();
        internal override void CloneContents() { base.CloneContents(); records = new List<ObjectId>(records); }
        private IEnumerable<SymbolTableRecord> Live() =>
            records.Select(id => db.Lookup(id.Handle.Value) as SymbolTableRecord).Where(r => r != null && !r.IsErased);
        public bool Has(string name) => Live().Any(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
        public bool Has(ObjectId id) => records.Contains(id);
        public ObjectId this[string name]
        {
            get
            {
                SymbolTableRecord r = Live().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (r == null) throw new Runtime.Exception(ErrorStatus.KeyNotFound, name);
                return r.ObjectId;
            }
        }
        public ObjectId Add(SymbolTableRecord record)
        {
            if (Has(record.Name)) throw new Runtime.Exception(ErrorStatus.InvalidInput, "Duplicate record name " + record.Name);
            db.AddObject(record);
            record.OwnerId = ObjectId;
            records.Add(record.ObjectId);
            return record.ObjectId;
        }
        public IEnumerator<ObjectId> GetEnumerator() => Live().Select(r => r.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BlockTable : SymbolTable { }
    public partial class LayerTable : SymbolTable { }
    public partial class RegAppTable : SymbolTable { }
    public partial class RegAppTableRecord : SymbolTableRecord { }

    public partial class LayerTableRecord : SymbolTableRecord
    {
        public bool IsFrozen { get; set; }
        public bool IsOff { get; set; }
        public bool IsLocked { get; set; }
        public string LinetypeName { get; set; } = "Continuous";
        public Colors.Color Color { get; set; } = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, 7);
    }

    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        private List<ObjectId> entities = new List<ObjectId>();
        internal override void CloneContents() { base.CloneContents(); entities = new List<ObjectId>(entities); }
        public Geometry.Point3d Origin { get; set; }
        public bool IsLayout => Name == ModelSpace || Name.StartsWith(PaperSpace, StringComparison.OrdinalIgnoreCase);
        public bool IsAnonymous => Name.StartsWith("*") && !IsLayout;
        public bool IsDynamicBlock { get; set; }
        public bool HasAttributeDefinitions => this.Select(id => db.Lookup(id.Handle.Value)).Any(o => o is AttributeDefinition);

        public ObjectId AppendEntity(Entity entity)
        {
            db.AddObject(entity);
            entity.OwnerId = ObjectId;
            entities.Add(entity.ObjectId);
            return entity.ObjectId;
        }

        /// <summary>The references to this block that are in the drawing and not erased.</summary>
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity) =>
            new ObjectIdCollection(db.AllObjects().OfType<BlockReference>().Where(b => b.BlockTableRecord == ObjectId).Select(b => b.ObjectId).ToArray());
        public ObjectIdCollection GetAnonymousBlockIds() =>
            new ObjectIdCollection(db.AllObjects().OfType<BlockTableRecord>().Where(b => b.dynamicOwner == ObjectId).Select(b => b.ObjectId).ToArray());
        internal ObjectId dynamicOwner;

        public BlockTableRecordEnumerator GetEnumerator() =>
            new BlockTableRecordEnumerator(entities.Where(id => !(db.Lookup(id.Handle.Value)?.IsErased ?? true)).ToList());
        IEnumerator<ObjectId> IEnumerable<ObjectId>.GetEnumerator() => GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BlockTableRecordEnumerator : IEnumerator<ObjectId>
    {
        private readonly List<ObjectId> ids;
        private int pos = -1;
        internal BlockTableRecordEnumerator(List<ObjectId> list) { ids = list; }
        public ObjectId Current => ids[pos];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++pos < ids.Count;
        public void Reset() => pos = -1;
        public void Dispose() { }
    }

    public partial class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private Dictionary<string, ObjectId> entries = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        internal override void CloneContents() { base.CloneContents(); entries = new Dictionary<string, ObjectId>(entries, StringComparer.OrdinalIgnoreCase); }
        public bool Contains(string key) => entries.TryGetValue(key, out ObjectId id) && !id.IsErased;
        public ObjectId GetAt(string key) => Contains(key) ? entries[key] : throw new Runtime.Exception(ErrorStatus.KeyNotFound, key);
        public ObjectId SetAt(string key, DBObject value)
        {
            db.AddObject(value);
            value.OwnerId = ObjectId;
            entries[key] = value.ObjectId;
            return value.ObjectId;
        }
        public void Remove(string key) => entries.Remove(key);
        public int Count => entries.Count(e => !e.Value.IsErased);
        public IEnumerator<DBDictionaryEntry> GetEnumerator() =>
            entries.Where(e => !e.Value.IsErased).Select(e => new DBDictionaryEntry(e.Key, e.Value)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial struct DBDictionaryEntry
    {
        public string Key { get; }
        public ObjectId Value { get; }
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
    }

    public partial class Xrecord : DBObject
    {
        private ResultBuffer data;
        public ResultBuffer Data { get => data == null ? null : new ResultBuffer(data.AsArray()); set => data = value == null ? null : new ResultBuffer(value.AsArray()); }
    }

    public partial struct TypedValue
    {
        public short TypeCode { get; }
        public object Value { get; }
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    public partial class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        private readonly List<TypedValue> values = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] items) { values.AddRange(items); }
        public void Add(TypedValue v) => values.Add(v);
        public TypedValue[] AsArray() => values.ToArray();
        public ResultBufferEnumerator GetEnumerator() => new ResultBufferEnumerator(values);
        IEnumerator<TypedValue> IEnumerable<TypedValue>.GetEnumerator() => values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => values.GetEnumerator();
        public void Dispose() { }
    }

    public partial class ResultBufferEnumerator : IEnumerator<TypedValue>
    {
        private readonly List<TypedValue> values;
        private int pos = -1;
        internal ResultBufferEnumerator(List<TypedValue> v) { values = v; }
        public TypedValue Current => values[pos];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++pos < values.Count;
        public void Reset() => pos = -1;
        public void Dispose() { }
    }

    public enum DxfCode
    {
        Invalid = -9999, Start = 0, Text = 1, BlockName = 2, AttributeTag = 2, ShapeName = 2, SymbolTableRecordName = 2,
        XRefPath = 1, Handle = 5, LinetypeName = 6, LayerName = 8, XCoordinate = 10, Real = 40, TxtSize = 40, Int16 = 70,
        HasSubentities = 66, ViewportVisibility = 67, Int32 = 90, Operator = -4, ExtendedDataRegAppName = 1001,
        ExtendedDataAsciiString = 1000, ExtendedDataReal = 1040, ExtendedDataInteger16 = 1070, ExtendedDataInteger32 = 1071
    }

    public enum UnitsValue { Undefined = 0, Inches = 1, Feet = 2, Miles = 3, Millimeters = 4, Centimeters = 5, Meters = 6, Kilometers = 7, USSurveyFeet = 21 }

    public static partial class UnitsConverter
    {
        private static double Metres(UnitsValue u)
        {
            switch (u)
            {
                case UnitsValue.Inches: return 0.0254;
                case UnitsValue.Feet: return 0.3048;
                case UnitsValue.Miles: return 1609.344;
                case UnitsValue.Millimeters: return 0.001;
                case UnitsValue.Centimeters: return 0.01;
                case UnitsValue.Meters: return 1;
                case UnitsValue.Kilometers: return 1000;
                case UnitsValue.USSurveyFeet: return 1200.0 / 3937.0;
                default: return 1;
            }
        }
        /// <summary>The factor that turns a length in the first unit into the second.</summary>
        public static double GetConversionFactor(UnitsValue from, UnitsValue to) =>
            from == UnitsValue.Undefined || to == UnitsValue.Undefined ? 1 : Metres(from) / Metres(to);
    }
}
