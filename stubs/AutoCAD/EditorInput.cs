// Stand-in for Autodesk.AutoCAD.EditorInput: the command-line Editor, whose prompts take their answers
// from the host's script (Stubs.AutoCAD.HostScript), and selection sets with DXF filters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Stubs.AutoCAD;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { Cancel = -5002, None = 5000, Error = -5001, Keyword = -5005, OK = 5100, Modeless = 5027, Other = 5028 }

    public partial class PromptOptions
    {
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AppendKeywordsToMessage { get; set; } = true;
        protected PromptOptions(string message) { Message = message; }
        public void SetMessageAndKeywords(string message, string globalKeywords)
        {
            Message = message;
            foreach (string k in globalKeywords.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) Keywords.Add(k);
        }
    }

    public partial class Keyword
    {
        public string GlobalName { get; }
        public string LocalName { get; }
        public string DisplayName { get; }
        public Keyword(string global, string local, string display) { GlobalName = global; LocalName = local; DisplayName = display; }
    }

    public partial class KeywordCollection : List<Keyword>
    {
        public string Default { get; set; }
        public void Add(string globalName) => Add(globalName, globalName, globalName);
        public void Add(string globalName, string localName) => Add(globalName, localName, localName);
        public void Add(string globalName, string localName, string displayName) => Add(new Keyword(globalName, localName, displayName));
        /// <summary>The keyword an answer names: its whole name or a leading part of it, in any case.</summary>
        internal Keyword Match(string answer) =>
            this.FirstOrDefault(k => string.Equals(k.LocalName, answer, StringComparison.OrdinalIgnoreCase) || string.Equals(k.GlobalName, answer, StringComparison.OrdinalIgnoreCase))
            ?? this.FirstOrDefault(k => answer.Length > 0 && k.LocalName.StartsWith(answer, StringComparison.OrdinalIgnoreCase));
    }

    public partial class PromptPointOptions : PromptOptions
    {
        public bool AllowNone { get; set; }
        public bool AllowArbitraryInput { get; set; }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
        public PromptPointOptions(string message) : base(message) { }
    }
    public partial class PromptStringOptions : PromptOptions
    {
        public bool AllowSpaces { get; set; }
        public string DefaultValue { get; set; } = "";
        public bool UseDefaultValue { get; set; }
        public PromptStringOptions(string message) : base(message) { }
    }
    public partial class PromptKeywordOptions : PromptOptions
    {
        public bool AllowNone { get; set; }
        public bool AllowArbitraryInput { get; set; }
        public PromptKeywordOptions(string message) : base(message) { }
        public PromptKeywordOptions(string message, string globalKeywords) : base(message) { SetMessageAndKeywords(message, globalKeywords); }
    }
    public partial class PromptDoubleOptions : PromptOptions
    {
        public bool AllowNone { get; set; }
        public bool AllowNegative { get; set; } = true;
        public bool AllowZero { get; set; } = true;
        public double DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
        public PromptDoubleOptions(string message) : base(message) { }
    }
    public partial class PromptIntegerOptions : PromptOptions
    {
        public bool AllowNone { get; set; }
        public bool AllowNegative { get; set; } = true;
        public bool AllowZero { get; set; } = true;
        public int DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
        public int LowerLimit { get; set; } = int.MinValue;
        public int UpperLimit { get; set; } = int.MaxValue;
        public PromptIntegerOptions(string message) : base(message) { }
    }
    public partial class PromptEntityOptions : PromptOptions
    {
        public bool AllowNone { get; set; }
        private readonly List<string> allowed = new List<string>();
        public PromptEntityOptions(string message) : base(message) { }
        public void SetRejectMessage(string message) { }
        public void AddAllowedClass(Type type, bool exactMatch) => allowed.Add(DBObject.DxfNameOf(type));
        internal bool Allows(DBObject o) => allowed.Count == 0 || allowed.Contains(DBObject.DxfNameOf(o.GetType()));
    }
    public partial class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; } = "\nSelect objects:";
        public string MessageForRemoval { get; set; }
        public bool AllowDuplicates { get; set; }
        public bool AllowSubSelections { get; set; }
        public bool SingleOnly { get; set; }
        public bool SinglePickInSpace { get; set; }
        public bool RejectObjectsOnLockedLayers { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public partial class PromptResult
    {
        public PromptStatus Status { get; internal set; }
        public string StringResult { get; internal set; } = "";
        internal PromptResult(PromptStatus s, string text) { Status = s; StringResult = text ?? ""; }
    }
    public partial class PromptPointResult : PromptResult
    {
        public Point3d Value { get; }
        internal PromptPointResult(PromptStatus s, Point3d p, string text) : base(s, text) { Value = p; }
    }
    public partial class PromptDoubleResult : PromptResult
    {
        public double Value { get; }
        internal PromptDoubleResult(PromptStatus s, double v, string text) : base(s, text) { Value = v; }
    }
    public partial class PromptIntegerResult : PromptResult
    {
        public int Value { get; }
        internal PromptIntegerResult(PromptStatus s, int v, string text) : base(s, text) { Value = v; }
    }
    public partial class PromptEntityResult : PromptResult
    {
        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
        internal PromptEntityResult(PromptStatus s, ObjectId id, string text) : base(s, text) { ObjectId = id; }
    }
    public partial class PromptSelectionResult
    {
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
        internal PromptSelectionResult(PromptStatus s, SelectionSet v) { Status = s; Value = v; }
    }

    public partial class SelectionSet
    {
        private readonly ObjectId[] ids;
        private SelectionSet(ObjectId[] v) { ids = v; }
        public static SelectionSet FromObjectIds(ObjectId[] ids) => new SelectionSet(ids.ToArray());
        public int Count => ids.Length;
        public ObjectId[] GetObjectIds() => ids.ToArray();
    }

    public partial class SelectionFilter
    {
        private readonly TypedValue[] values;
        public SelectionFilter(TypedValue[] value) { values = value ?? new TypedValue[0]; }
        public TypedValue[] GetFilter() => values.ToArray();

        /// <summary>Whether the entity passes the filter: conditions in a row must all hold; -4 operators group them.</summary>
        internal bool Matches(Entity e)
        {
            int pos = 0;
            return Group(e, ref pos, "and", null);
        }
        private bool Group(Entity e, ref int pos, string op, string closer)
        {
            var results = new List<bool>();
            while (pos < values.Length)
            {
                TypedValue tv = values[pos++];
                if (tv.TypeCode == -4)
                {
                    string s = ((string)tv.Value).Trim().ToLowerInvariant();
                    if (s.StartsWith("<")) { results.Add(Group(e, ref pos, s.Substring(1), s.Substring(1) + ">")); continue; }
                    if (s == closer) break;
                    continue;
                }
                results.Add(Test(e, tv));
            }
            switch (op)
            {
                case "or": return results.Any(r => r);
                case "not": return !results.All(r => r);
                case "xor": return results.Count(r => r) == 1;
                default: return results.All(r => r);
            }
        }
        private static bool Test(Entity e, TypedValue tv)
        {
            string text = Convert.ToString(tv.Value, CultureInfo.InvariantCulture);
            switch (tv.TypeCode)
            {
                case 0: return WildcardMatch(DBObject.DxfNameOf(e.GetType()), text);
                case 8: return WildcardMatch(e.Layer, text);
                case 2: return e is BlockReference b && WildcardMatch(b.Name, text);
                case 66: return e is BlockReference r && (r.AttributeCollection.Count > 0) == (Convert.ToInt32(tv.Value) == 1);
                case 67:
                    {
                        var owner = e.Database.Lookup(e.OwnerId.Handle.Value) as BlockTableRecord;
                        bool paper = owner != null && owner.Name.StartsWith(BlockTableRecord.PaperSpace, StringComparison.OrdinalIgnoreCase);
                        return paper == (Convert.ToInt32(tv.Value) == 1);
                    }
                case 1001: return e.GetXDataForApplication(text) != null;
                default: return false;
            }
        }
        /// <summary>AutoCAD wildcard match (comma-separated patterns, * ? # @ ~), ignoring case.</summary>
        public static bool WildcardMatch(string value, string pattern)
        {
            foreach (string p0 in pattern.Split(','))
            {
                string p = p0; bool neg = p.StartsWith("~"); if (neg) p = p.Substring(1);
                string rx = "^" + Regex.Escape(p).Replace("\\*", ".*").Replace("\\?", ".").Replace("\\#", "[0-9]").Replace("@", "[A-Za-z]") + "$";
                bool m = Regex.IsMatch(value ?? "", rx, RegexOptions.IgnoreCase);
                if (m != neg) return true;
            }
            return false;
        }
    }

    /// <summary>The command line: each prompt echoes its message and takes the next script line as the answer.</summary>
    public partial class Editor
    {
        private readonly Document doc;
        private ObjectId[] implied = new ObjectId[0];
        internal Editor(Document d) { doc = d; }
        public Document Document => doc;
        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

        public void WriteMessage(string message, params object[] parameter) =>
            HostScript.Echo(parameter == null || parameter.Length == 0 ? message : string.Format(message, parameter));

        /// <summary>Runs a command with its answers at once, inside the current command; the stand-in knows UNDO n.</summary>
        public void Command(params object[] parameter)
        {
            if (!string.Equals(Convert.ToString(parameter[0], CultureInfo.InvariantCulture).TrimStart('.', '_'), "UNDO", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Editor.Command " + parameter[0]);
            doc.Undo(parameter.Length > 1 ? Convert.ToInt32(parameter[1], CultureInfo.InvariantCulture) : 1);
        }

        private string Ask(PromptOptions o, string message)
        {
            string keys = o != null && o.Keywords.Count > 0 && o.AppendKeywordsToMessage ? " [" + string.Join("/", o.Keywords.Select(k => k.DisplayName)) + "]" : "";
            HostScript.Echo((message ?? "") + keys + ": ");
            string answer = HostScript.Next();
            HostScript.Echo((answer ?? "*Cancel*") + "\n");
            return answer == "*Cancel*" ? null : answer;
        }
        private static bool TryNumber(string s, out double d) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));
        public PromptPointResult GetPoint(PromptPointOptions o)
        {
            string a = Ask(o, o.Message);
            if (a == null) return new PromptPointResult(PromptStatus.Cancel, Point3d.Origin, "");
            if (a.Trim().Length == 0) return new PromptPointResult(o.AllowNone ? PromptStatus.None : PromptStatus.Error, Point3d.Origin, "");
            string[] parts = a.Split(',');
            if (parts.Length >= 2 && parts.Length <= 3 && parts.All(p => TryNumber(p.Trim(), out _)))
            {
                double[] v = parts.Select(p => double.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
                // Typed points are in the current UCS; the result is in world coordinates.
                var ucs = new Point3d(v[0], v[1], v.Length > 2 ? v[2] : 0);
                return new PromptPointResult(PromptStatus.OK, ucs.TransformBy(CurrentUserCoordinateSystem), "");
            }
            Keyword k = o.Keywords.Match(a.Trim());
            if (k != null) return new PromptPointResult(PromptStatus.Keyword, Point3d.Origin, k.GlobalName);
            return new PromptPointResult(o.AllowArbitraryInput ? PromptStatus.Keyword : PromptStatus.Error, Point3d.Origin, a);
        }

        public PromptResult GetString(string message) => GetString(new PromptStringOptions(message));
        public PromptResult GetString(PromptStringOptions o)
        {
            string a = Ask(o, o.Message);
            if (a == null) return new PromptResult(PromptStatus.Cancel, "");
            if (a.Length == 0 && o.UseDefaultValue) a = o.DefaultValue;
            if (!o.AllowSpaces && a.Contains(" ")) a = a.Substring(0, a.IndexOf(' '));
            return new PromptResult(PromptStatus.OK, a);
        }

        public PromptResult GetKeywords(string message, params string[] globalKeywords)
        {
            var o = new PromptKeywordOptions(message);
            foreach (string k in globalKeywords) o.Keywords.Add(k);
            return GetKeywords(o);
        }
        public PromptResult GetKeywords(PromptKeywordOptions o)
        {
            string a = Ask(o, o.Message);
            if (a == null) return new PromptResult(PromptStatus.Cancel, "");
            if (a.Trim().Length == 0)
            {
                if (!string.IsNullOrEmpty(o.Keywords.Default)) return new PromptResult(PromptStatus.OK, o.Keywords.Default);
                return new PromptResult(o.AllowNone ? PromptStatus.None : PromptStatus.Error, "");
            }
            Keyword k = o.Keywords.Match(a.Trim());
            if (k != null) return new PromptResult(PromptStatus.OK, k.GlobalName);
            return new PromptResult(o.AllowArbitraryInput ? PromptStatus.OK : PromptStatus.Error, a);
        }

        public PromptDoubleResult GetDouble(string message) => GetDouble(new PromptDoubleOptions(message));
        public PromptDoubleResult GetDouble(PromptDoubleOptions o)
        {
            string a = Ask(o, o.Message);
            if (a == null) return new PromptDoubleResult(PromptStatus.Cancel, 0, "");
            if (a.Trim().Length == 0)
                return o.UseDefaultValue ? new PromptDoubleResult(PromptStatus.OK, o.DefaultValue, "") : new PromptDoubleResult(o.AllowNone ? PromptStatus.None : PromptStatus.Error, 0, "");
            if (TryNumber(a.Trim(), out double d) && (o.AllowNegative || d >= 0) && (o.AllowZero || d != 0)) return new PromptDoubleResult(PromptStatus.OK, d, "");
            Keyword k = o.Keywords.Match(a.Trim());
            return k != null ? new PromptDoubleResult(PromptStatus.Keyword, 0, k.GlobalName) : new PromptDoubleResult(PromptStatus.Error, 0, a);
        }

        public PromptIntegerResult GetInteger(string message) => GetInteger(new PromptIntegerOptions(message));
        public PromptIntegerResult GetInteger(PromptIntegerOptions o)
        {
            string a = Ask(o, o.Message);
            if (a == null) return new PromptIntegerResult(PromptStatus.Cancel, 0, "");
            if (a.Trim().Length == 0)
                return o.UseDefaultValue ? new PromptIntegerResult(PromptStatus.OK, o.DefaultValue, "") : new PromptIntegerResult(o.AllowNone ? PromptStatus.None : PromptStatus.Error, 0, "");
            if (int.TryParse(a.Trim(), out int i) && i >= o.LowerLimit && i <= o.UpperLimit && (o.AllowNegative || i >= 0) && (o.AllowZero || i != 0))
                return new PromptIntegerResult(PromptStatus.OK, i, "");
            Keyword k = o.Keywords.Match(a.Trim());
            return k != null ? new PromptIntegerResult(PromptStatus.Keyword, 0, k.GlobalName) : new PromptIntegerResult(PromptStatus.Error, 0, a);
        }

        /// <summary>Picks one entity, given by its handle (hex) in the script.</summary>
        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));
        public PromptEntityResult GetEntity(PromptEntityOptions o)
        {
            string a = Ask(o, o.Message);
            if (a == null) return new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null, "");
            if (a.Trim().Length == 0) return new PromptEntityResult(o.AllowNone ? PromptStatus.None : PromptStatus.Error, ObjectId.Null, "");
            ObjectId id = Find(a.Trim());
            if (!id.IsNull && o.Allows(doc.Database.Lookup(id.Handle.Value))) return new PromptEntityResult(PromptStatus.OK, id, "");
            Keyword k = o.Keywords.Match(a.Trim());
            return k != null ? new PromptEntityResult(PromptStatus.Keyword, ObjectId.Null, k.GlobalName) : new PromptEntityResult(PromptStatus.Error, ObjectId.Null, a);
        }

        private ObjectId Find(string hex)
        {
            if (!long.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long h)) return ObjectId.Null;
            DBObject o = doc.Database.Lookup(h);
            return o is Entity && !o.IsErased ? o.ObjectId : ObjectId.Null;
        }

        /// <summary>Entities of the current space, in handle order.</summary>
        private IEnumerable<Entity> SpaceEntities()
        {
            var space = (BlockTableRecord)doc.Database.Lookup(doc.Database.CurrentSpaceId.Handle.Value);
            return space.Cast<ObjectId>().Select(id => (Entity)doc.Database.Lookup(id.Handle.Value));
        }
        private static PromptSelectionResult Result(IEnumerable<ObjectId> ids)
        {
            ObjectId[] a = ids.ToArray();
            return a.Length == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, SelectionSet.FromObjectIds(a));
        }

        public PromptSelectionResult SelectAll() => SelectAll(null);
        public PromptSelectionResult SelectAll(SelectionFilter filter) =>
            Result(doc.Database.AllObjects().OfType<Entity>().Where(e => IsInLayout(e) && (filter == null || filter.Matches(e))).Select(e => e.ObjectId));
        private bool IsInLayout(Entity e) => doc.Database.Lookup(e.OwnerId.Handle.Value) is BlockTableRecord r && r.IsLayout;

        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions(), null);
        public PromptSelectionResult GetSelection(SelectionFilter filter) => GetSelection(new PromptSelectionOptions(), filter);
        public PromptSelectionResult GetSelection(PromptSelectionOptions o) => GetSelection(o, null);
        /// <summary>Takes "ALL" or handles (hex, separated by commas or spaces) from the script; the filter then applies.</summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions o, SelectionFilter filter)
        {
            string a = Ask(null, o.MessageForAdding);
            if (a == null) return new PromptSelectionResult(PromptStatus.Cancel, null);
            Keyword k = o.Keywords.Match(a.Trim());
            if (k != null && a.Trim().Length > 0 && !a.Trim().Equals("ALL", StringComparison.OrdinalIgnoreCase)) return new PromptSelectionResult(PromptStatus.Keyword, null);
            IEnumerable<Entity> picked = a.Trim().Equals("ALL", StringComparison.OrdinalIgnoreCase)
                ? SpaceEntities()
                : a.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Find).Where(id => !id.IsNull).Select(id => (Entity)doc.Database.Lookup(id.Handle.Value));
            var list = picked.Where(e => filter == null || filter.Matches(e)).Select(e => e.ObjectId);
            if (!o.AllowDuplicates) list = list.Distinct();
            if (o.SingleOnly) list = list.Take(1);
            return Result(list);
        }

        public PromptSelectionResult SelectImplied() => Result(implied.Where(id => !id.IsErased));
        public void SetImpliedSelection(ObjectId[] ids) => implied = ids ?? new ObjectId[0];
        public void SetImpliedSelection(SelectionSet ss) => implied = ss?.GetObjectIds() ?? new ObjectId[0];

        public PromptSelectionResult SelectCrossingWindow(Point3d a, Point3d b) => SelectCrossingWindow(a, b, null);
        public PromptSelectionResult SelectCrossingWindow(Point3d a, Point3d b, SelectionFilter filter)
        {
            double x0 = Math.Min(a.X, b.X), x1 = Math.Max(a.X, b.X), y0 = Math.Min(a.Y, b.Y), y1 = Math.Max(a.Y, b.Y);
            return Result(SpaceEntities().Where(e =>
            {
                Extents3d x = e.GeometricExtents;
                return x.MaxPoint.X >= x0 && x.MinPoint.X <= x1 && x.MaxPoint.Y >= y0 && x.MinPoint.Y <= y1 && (filter == null || filter.Matches(e));
            }).Select(e => e.ObjectId));
        }

        public void Regen() { }
        public void UpdateScreen() { }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A view: its centre and size in the drawing.</summary>
    public partial class ViewTableRecord : SymbolTableRecord
    {
        public Geometry.Point2d CenterPoint { get; set; }
        public double Width { get; set; } = 100;
        public double Height { get; set; } = 100;
        public Geometry.Vector3d ViewDirection { get; set; } = Geometry.Vector3d.ZAxis;
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class Editor
    {
        private Autodesk.AutoCAD.DatabaseServices.ViewTableRecord view = new Autodesk.AutoCAD.DatabaseServices.ViewTableRecord();
        /// <summary>A copy of the current view.</summary>
        public Autodesk.AutoCAD.DatabaseServices.ViewTableRecord GetCurrentView() =>
            new Autodesk.AutoCAD.DatabaseServices.ViewTableRecord { CenterPoint = view.CenterPoint, Width = view.Width, Height = view.Height, ViewDirection = view.ViewDirection };
        public void SetCurrentView(Autodesk.AutoCAD.DatabaseServices.ViewTableRecord value) => view = value;
    }
}
