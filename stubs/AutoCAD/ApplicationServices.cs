// Stand-in for Autodesk.AutoCAD.ApplicationServices: the application with its system variables and
// modal dialogs, the document manager and one document per drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Stubs.AutoCAD;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class SystemVariableChangedEventArgs : EventArgs
    {
        public string Name { get; }
        public bool Changed { get; }
        public SystemVariableChangedEventArgs(string name, bool changed) { Name = name; Changed = changed; }
    }
    public delegate void SystemVariableChangedEventHandler(object sender, SystemVariableChangedEventArgs e);

    public partial class CommandEventArgs : EventArgs
    {
        public string GlobalCommandName { get; }
        public CommandEventArgs(string name) { GlobalCommandName = name; }
    }
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public partial class DocumentLock : IDisposable
    {
        private readonly Document doc;
        internal DocumentLock(Document d) { doc = d; d.locks++; }
        private bool disposed;
        public void Dispose() { if (!disposed) { disposed = true; doc.locks--; } }
    }

    public partial class Document
    {
        internal int locks;
        public Database Database { get; }
        public Editor Editor { get; }
        public string Name { get; }
        public Hashtable UserData { get; } = new Hashtable();
        public bool IsLocked => locks > 0;
        public Autodesk.AutoCAD.DatabaseServices.TransactionManager TransactionManager => Database.TransactionManager;
        public event CommandEventHandler CommandWillStart;
        public event CommandEventHandler CommandEnded;
        internal readonly AcadDocument com;

        public Document(string name)
        {
            Name = name;
            Database = new Database(true, false);
            Database.Filename = name;
            Editor = new Editor(this);
            com = new AcadDocument(this);
        }
        public DocumentLock LockDocument() => new DocumentLock(this);
        /// <summary>Queues the text as typed input; the host runs it after the current command.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) =>
            HostScript.Pending.Enqueue(command);
        public void RaiseCommandWillStart(string name) => CommandWillStart?.Invoke(this, new CommandEventArgs(name));
        public void RaiseCommandEnded(string name) => CommandEnded?.Invoke(this, new CommandEventArgs(name));
        /// <summary>Erases what the last n undo groups created; returns how many groups were undone.</summary>
        public int Undo(int n) => com.Undo(n);
    }

    /// <summary>Stands in for the COM document (AcadDocument) the code reaches by late binding: undo marks.</summary>
    public partial class AcadDocument
    {
        private readonly Document doc;
        private readonly List<List<ObjectId>> groups = new List<List<ObjectId>>();
        private List<ObjectId> open;
        internal AcadDocument(Document d)
        {
            doc = d;
            d.Database.ObjectAppended += (s, e) => open?.Add(e.DBObject.ObjectId);
        }
        public string Name => doc.Name;
        public void StartUndoMark() { open = new List<ObjectId>(); groups.Add(open); }
        public void EndUndoMark() { open = null; }
        /// <summary>Runs the command text at once, as SendCommand does from a session command; the stand-in knows "UNDO n".</summary>
        public void SendCommand(string command) => doc.Editor.Command(command.Trim().Split(' '));
        internal int Undo(int n)
        {
            int done = 0;
            while (done < n && groups.Count > 0)
            {
                List<ObjectId> g = groups[groups.Count - 1];
                groups.RemoveAt(groups.Count - 1);
                using (Transaction t = doc.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in g) if (!id.IsErased) t.GetObject(id, OpenMode.ForWrite).Erase();
                    t.Commit();
                }
                done++;
            }
            return done;
        }
    }

    public static partial class DocumentExtension
    {
        public static object GetAcadDocument(this Document doc) => doc.com;
    }

    public partial class DocumentCollection : IEnumerable<Document>
    {
        private readonly List<Document> docs = new List<Document>();
        public Document MdiActiveDocument { get; set; }
        public int Count => docs.Count;
        public Document Add(string name)
        {
            var d = new Document(name);
            docs.Add(d);
            MdiActiveDocument = d;
            HostApplicationServices.WorkingDatabase = d.Database;
            return d;
        }
        public void ExecuteInApplicationContext(ExecuteInApplicationContextCallback callback, object userData) => callback(userData);
        public IEnumerator<Document> GetEnumerator() => docs.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => docs.GetEnumerator();
    }
    public delegate void ExecuteInApplicationContextCallback(object userData);

    public static partial class Application
    {
        private static readonly Dictionary<string, object> sysvars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "BLOCKEDITOR", (short)0 }, { "WSCURRENT", "Drafting & Annotation" }, { "_PKSER", "" }, { "CMDECHO", (short)1 },
            { "DWGPREFIX", "" }, { "DWGNAME", "Drawing1.dwg" }, { "MEASUREMENT", (short)0 }, { "CLAYER", "0" }, { "OSMODE", (short)0 }, { "CTAB", "Model" }
        };
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static Windows.Window MainWindow { get; } = new Windows.Window();
        public static event SystemVariableChangedEventHandler SystemVariableChanged;

        public static object GetSystemVariable(string name) =>
            IsCtab(name) ? DocumentManager.MdiActiveDocument.Database.CurrentLayout
            : sysvars.TryGetValue(name, out object v) ? v : throw new ArgumentException("eInvalidInput: " + name);
        public static void SetSystemVariable(string name, object value)
        {
            if (IsCtab(name)) DocumentManager.MdiActiveDocument.Database.CurrentLayout = (string)value;
            else sysvars[name] = value;
            SystemVariableChanged?.Invoke(null, new SystemVariableChangedEventArgs(name.ToUpperInvariant(), true));
        }
        public static bool IsSystemVariable(string name) => sysvars.ContainsKey(name);
        /// <summary>CTAB is kept by the active drawing (its current layout).</summary>
        private static bool IsCtab(string name) => string.Equals(name, "CTAB", StringComparison.OrdinalIgnoreCase) && DocumentManager.MdiActiveDocument != null;

        public static DialogResult ShowModalDialog(Form form) => form.ShowDialog();
        public static DialogResult ShowModalDialog(IWin32Window owner, Form form) => form.ShowDialog(owner);
        public static DialogResult ShowModalDialog(IWin32Window owner, Form form, bool persistSizeAndPosition) => form.ShowDialog(owner);
        public static void ShowAlertDialog(string message) => HostScript.Echo("\n[alert] " + message + "\n");
        public static void UpdateScreen() { }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        public static Autodesk.AutoCAD.ApplicationServices.DocumentCollection DocumentManager => Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
        public static object GetSystemVariable(string name) => Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable(name, value);
    }
}

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>The application's main window; its handle is a hidden window's, for dialog owners.</summary>
    public partial class Window
    {
        private Control control;
        public IntPtr Handle
        {
            get
            {
                if (control == null) { control = new Control(); control.CreateControl(); }
                return control.Handle;
            }
        }
    }
}

namespace Autodesk.AutoCAD.Internal
{
    public static partial class Utils
    {
        public static void FlushGraphics() { }
        /// <summary>Asks for one of the choices as a keyword; its index, or -1 when cancelled.</summary>
        public static int PromptForChoice(string prompt, string title, System.Collections.Generic.List<string> choices)
        {
            var r = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.GetKeywords("\n" + prompt, choices.ToArray());
            return r.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK ? choices.IndexOf(r.StringResult) : -1;
        }
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum TransientDrawingMode { DirectShortTerm = 0, DirectTopmost = 1, Highlight = 2, Main = 3 }
}

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>The drawing's layer filters (none in a stand-in drawing).</summary>
    public partial class LayerFilterTree
    {
        public System.Collections.Generic.List<string> Filters { get; } = new System.Collections.Generic.List<string>();
    }
}
