// Stand-in for Autodesk.Revit.ApplicationServices (Application, ControlledApplication with the
// FileExporting event), Autodesk.Revit.DB.Events.FileExportingEventArgs and Autodesk.Revit.Attributes.
using System;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
    }

    public partial class ControlledApplication
    {
        public event EventHandler<DB.Events.FileExportingEventArgs> FileExporting;
        /// <summary>Raised by the host before it exports a document.</summary>
        public void RaiseFileExporting(DB.Document doc, string path) =>
            FileExporting?.Invoke(this, new DB.Events.FileExportingEventArgs(doc, path));
    }
}

namespace Autodesk.Revit.DB.Events
{
    public partial class FileExportingEventArgs : EventArgs
    {
        public FileExportingEventArgs(Document doc, string path) { Document = doc; Path = path; }
        public Document Document { get; }
        public string Path { get; }
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual = 1, ReadOnly = 2 }
    public enum RegenerationOption { Manual = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; }
    }
}
