// Stand-in for Autodesk.AutoCAD.ApplicationServices: locking a document with a lock mode.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public enum DocumentLockMode { NotLocked = 0, Write = 1, ProtectedAutoWrite = 2, Read = 4, ExclusiveWrite = 8, AutoWrite = 16 }

    public partial class Document
    {
        /// <summary>Locks the document whatever the mode (the stand-in has one lock kind).</summary>
        public DocumentLock LockDocument(DocumentLockMode lockMode, string globalCommandName, string localCommandName, bool promptIfFails) => new DocumentLock(this);
    }
}
