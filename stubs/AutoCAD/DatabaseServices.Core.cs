// Stand-in for Autodesk.AutoCAD.DatabaseServices (core): the in-memory drawing database with its
// object table keyed by handle, object ids, objects and transactions that commit or roll back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public partial struct Handle : IEquatable<Handle>
    {
        public long Value { get; }
        public Handle(long value) { Value = value; }
        public bool Equals(Handle h) => h.Value == Value;
        public override bool Equals(object o) => o is Handle h && Equals(h);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString("X");
    }

    public partial struct ObjectId : IEquatable<ObjectId>
    {
        private readonly Database db;
        private readonly long handle;
        internal ObjectId(Database database, long h) { db = database; handle = h; }
        public static ObjectId Null => new ObjectId();
        public bool IsNull => handle == 0;
        public bool IsValid => !IsNull && db != null && db.Lookup(handle) != null;
        public bool IsErased => db?.Lookup(handle)?.IsErased ?? false;
        public Handle Handle => new Handle(handle);
        public Database Database => db;
        public IntPtr OldIdPtr => new IntPtr(handle);
        public RXClass ObjectClass { get { DBObject o = db?.Lookup(handle); return o == null ? null : RXObject.GetClass(o.GetType()); } }
        public DBObject GetObject(OpenMode mode) => db.TransactionManager.GetObject(this, mode);
        public bool Equals(ObjectId o) => o.handle == handle && (handle == 0 || o.db == db);
        public override bool Equals(object o) => o is ObjectId x && Equals(x);
        public override int GetHashCode() => handle.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public override string ToString() => "(" + handle + ")";
    }

    public partial class ObjectIdCollection : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> ids = new List<ObjectId>();
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] values) { ids.AddRange(values); }
        public int Add(ObjectId id) { ids.Add(id); return ids.Count - 1; }
        public void Remove(ObjectId id) => ids.Remove(id);
        public bool Contains(ObjectId id) => ids.Contains(id);
        public int IndexOf(ObjectId id) => ids.IndexOf(id);
        public void Clear() => ids.Clear();
        public int Count => ids.Count;
        public ObjectId this[int i] { get => ids[i]; set => ids[i] = value; }
        public IEnumerator<ObjectId> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => ids.GetEnumerator();
    }

    public partial class DBObject : Autodesk.AutoCAD.GraphicsInterface.Drawable, IDisposable
    {
        internal Database db;
        internal long handle;
        private bool erased;
        public ObjectId ObjectId => db == null ? ObjectId.Null : new ObjectId(db, handle);
        public ObjectId Id => ObjectId;
        public Handle Handle => new Handle(handle);
        public Database Database => db;
        public ObjectId OwnerId { get; internal set; }
        public bool IsErased => erased;
        public bool IsWriteEnabled { get; internal set; }
        public bool IsNewObject => db == null;
        public ObjectId ExtensionDictionary { get; internal set; }
        internal ResultBuffer xdata;

        public void UpgradeOpen() { db?.TransactionManager.TopTransaction?.Snapshot(this); IsWriteEnabled = true; }
        public void DowngradeOpen() { IsWriteEnabled = false; }
        public void Erase() => Erase(true);
        public void Erase(bool erasing)
        {
            db?.TransactionManager.TopTransaction?.Snapshot(this);
            erased = erasing;
            if (erasing) db?.RaiseErased(this);
        }
        public void CreateExtensionDictionary()
        {
            if (!ExtensionDictionary.IsNull || db == null) return;
            var d = new DBDictionary();
            db.AddObject(d);
            d.OwnerId = ObjectId;
            ExtensionDictionary = d.ObjectId;
        }
        public ResultBuffer XData
        {
            get => xdata == null ? null : new ResultBuffer(xdata.AsArray());
            set => xdata = value;
        }
        /// <summary>The xdata of one registered application: its 1001 entry and the entries after it up to the next 1001.</summary>
        public ResultBuffer GetXDataForApplication(string appName)
        {
            if (xdata == null) return null;
            var found = new List<TypedValue>();
            bool inApp = false;
            foreach (TypedValue tv in xdata)
            {
                if (tv.TypeCode == 1001) inApp = string.Equals((string)tv.Value, appName, StringComparison.OrdinalIgnoreCase);
                if (inApp) found.Add(tv);
            }
            return found.Count == 0 ? null : new ResultBuffer(found.ToArray());
        }
        public virtual void Dispose() { }
        internal static string DxfNameOf(Type t)
        {
            switch (t.Name)
            {
                case "BlockReference": return "INSERT";
                case "Face": return "3DFACE";
                case "DBPoint": return "POINT";
                case "DBText": return "TEXT";
                case "Polyline": return "LWPOLYLINE";
                case "Polyline3d": return "POLYLINE";
                case "AttributeReference": return "ATTRIB";
                case "AttributeDefinition": return "ATTDEF";
                case "BlockTableRecord": return "BLOCK_RECORD";
                case "DBDictionary": return "DICTIONARY";
                default: return t.Name.ToUpperInvariant();
            }
        }
    }

    public partial class ObjectEventArgs : EventArgs
    {
        public DBObject DBObject { get; }
        public ObjectEventArgs(DBObject o) { DBObject = o; }
    }
    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public partial class ObjectErasedEventArgs : EventArgs
    {
        public DBObject DBObject { get; }
        public bool Erased { get; }
        public ObjectErasedEventArgs(DBObject o, bool erased) { DBObject = o; Erased = erased; }
    }
    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public partial class Database : IDisposable
    {
        private readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        private long nextHandle = 1;
        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId NamedObjectsDictionaryId { get; }
        public ObjectId RegAppTableId { get; }
        public ObjectId CurrentSpaceId { get; set; }
        public ObjectId Clayer { get; set; }
        public UnitsValue Insunits { get; set; } = UnitsValue.Inches;
        public double Textsize { get; set; } = 0.2;
        public string Filename { get; set; } = "";
        public event ObjectEventHandler ObjectAppended;
        public event ObjectErasedEventHandler ObjectErased;
        public event ObjectEventHandler ObjectModified;

        public Database() : this(true, false) { }
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            var bt = new BlockTable(); AddObject(bt); BlockTableId = bt.ObjectId;
            var lt = new LayerTable(); AddObject(lt); LayerTableId = lt.ObjectId;
            var rt = new RegAppTable(); AddObject(rt); RegAppTableId = rt.ObjectId;
            var nod = new DBDictionary(); AddObject(nod); NamedObjectsDictionaryId = nod.ObjectId;
            var ms = new BlockTableRecord { Name = BlockTableRecord.ModelSpace };
            bt.Add(ms);
            var ps = new BlockTableRecord { Name = BlockTableRecord.PaperSpace };
            bt.Add(ps);
            var l0 = new LayerTableRecord { Name = "0" };
            lt.Add(l0);
            CurrentSpaceId = ms.ObjectId;
            Clayer = l0.ObjectId;
        }

        internal DBObject Lookup(long h) => objects.TryGetValue(h, out DBObject o) ? o : null;
        internal void AddObject(DBObject o)
        {
            if (o.db != null) return;
            o.db = this; o.handle = nextHandle++;
            objects[o.handle] = o;
            TransactionManager.TopTransaction?.Created(o);
            ObjectAppended?.Invoke(this, new ObjectEventArgs(o));
        }
        internal void RaiseErased(DBObject o) => ObjectErased?.Invoke(this, new ObjectErasedEventArgs(o, true));
        internal void RaiseModified(DBObject o) => ObjectModified?.Invoke(this, new ObjectEventArgs(o));

        /// <summary>Finds the id of the object with this handle.</summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle h, int identifier) =>
            Lookup(h.Value) != null ? new ObjectId(this, h.Value) : throw new Runtime.Exception(ErrorStatus.KeyNotFound);
        public bool TryGetObjectId(Handle h, out ObjectId id)
        {
            id = Lookup(h.Value) != null ? new ObjectId(this, h.Value) : ObjectId.Null;
            return !id.IsNull;
        }
        /// <summary>Every live object, in handle order.</summary>
        public IEnumerable<DBObject> AllObjects() => objects.Values.Where(o => !o.IsErased).OrderBy(o => o.handle).ToList();
        public void Dispose() { }
    }

    public static partial class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; }
    }

    public partial class TransactionManager
    {
        private readonly Database db;
        private readonly List<Transaction> stack = new List<Transaction>();
        internal TransactionManager(Database d) { db = d; }
        public Transaction StartTransaction() { var t = new Transaction(db, this); stack.Add(t); return t; }
        public Transaction StartOpenCloseTransaction() => StartTransaction();
        public Transaction TopTransaction => stack.Count == 0 ? null : stack[stack.Count - 1];
        public int NumberOfActiveTransactions => stack.Count;
        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            DBObject o = id.IsNull || id.Database == null ? null : id.Database.Lookup(id.Handle.Value);
            if (o == null) throw new Runtime.Exception(ErrorStatus.NullObjectId);
            if (o.IsErased && !openErased) throw new Runtime.Exception(ErrorStatus.WasErased);
            if (mode == OpenMode.ForWrite) { TopTransaction?.Snapshot(o); o.IsWriteEnabled = true; }
            return o;
        }
        internal void End(Transaction t, bool committed)
        {
            stack.Remove(t);
            if (committed && TopTransaction != null) TopTransaction.Adopt(t);
        }
    }

    /// <summary>Records the objects it creates and the state of those it opens for write, so Abort (or
    /// Dispose without Commit) puts the drawing back as it was.</summary>
    public partial class Transaction : IDisposable
    {
        private readonly Database db;
        private readonly TransactionManager tm;
        private readonly List<DBObject> created = new List<DBObject>();
        private readonly Dictionary<DBObject, DBObject> saved = new Dictionary<DBObject, DBObject>();
        private bool done;
        internal Transaction(Database d, TransactionManager m) { db = d; tm = m; }
        public TransactionManager TransactionManager => tm;
        public DBObject GetObject(ObjectId id, OpenMode mode) => tm.GetObject(id, mode, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => tm.GetObject(id, mode, openErased);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer) => tm.GetObject(id, mode, openErased);
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add) { db.AddObject(obj); Created(obj); }
            else obj.Erase();
        }
        internal void Created(DBObject o) { if (!created.Contains(o)) created.Add(o); }
        internal void Snapshot(DBObject o)
        {
            if (done || created.Contains(o) || saved.ContainsKey(o)) return;
            saved[o] = Clone(o);
        }
        internal void Adopt(Transaction inner)
        {
            foreach (DBObject o in inner.created) Created(o);
            foreach (var kv in inner.saved) if (!saved.ContainsKey(kv.Key) && !created.Contains(kv.Key)) saved[kv.Key] = kv.Value;
        }
        public void Commit()
        {
            if (done) return;
            done = true;
            foreach (DBObject o in saved.Keys) db.RaiseModified(o);
            foreach (DBObject o in saved.Keys.Concat(created)) o.IsWriteEnabled = false;
            tm.End(this, true);
        }
        public void Abort()
        {
            if (done) return;
            done = true;
            foreach (var kv in saved) CopyFields(kv.Value, kv.Key);
            foreach (DBObject o in created) o.Erase(true);
            tm.End(this, false);
        }
        public void Dispose() { if (!done) Abort(); }

        private static DBObject Clone(DBObject o)
        {
            DBObject c = o.Copy(false);
            c.CloneContents();
            return c;
        }
        private static void CopyFields(DBObject from, DBObject to)
        {
            for (Type t = to.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, f.GetValue(from));
        }
    }

    public partial class DBObject
    {
        /// <summary>Gives a snapshot its own copies of the lists it holds.</summary>
        internal virtual void CloneContents() { if (xdata != null) xdata = new ResultBuffer(xdata.AsArray()); }

        /// <summary>A field-by-field copy; with unowned set, it belongs to no database yet.</summary>
        internal DBObject Copy(bool unowned)
        {
            var c = (DBObject)MemberwiseClone();
            if (unowned) { c.db = null; c.handle = 0; }
            return c;
        }
    }
}
