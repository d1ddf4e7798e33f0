// Stand-in for the Revit API transactions (Autodesk.Revit.DB.Transaction, TransactionGroup,
// SubTransaction, TransactionStatus): one open transaction per document; Commit keeps the changes, RollBack undoes them.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus { Uninitialized = 0, Started = 1, RolledBack = 2, Committed = 3, Error = 5 }

    public partial class Transaction : IDisposable
    {
        private readonly Document doc;
        private string name;
        internal readonly List<Action> undo = new List<Action>();
        public Transaction(Document doc) { this.doc = doc; }
        public Transaction(Document doc, string name) { this.doc = doc; this.name = name; }
        public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;
        public string GetName() => name;
        public TransactionStatus Start() => Start(name);
        public TransactionStatus Start(string transactionName)
        {
            if (doc.openTransaction != null || string.IsNullOrEmpty(transactionName))
                throw new Exceptions.ApplicationException("A transaction cannot be started here.");
            name = transactionName;
            undo.Clear();
            doc.openTransaction = this;
            doc.Log($"transaction '{name}' started");
            return Status = TransactionStatus.Started;
        }
        public TransactionStatus Commit()
        {
            if (Status != TransactionStatus.Started)
                throw new Exceptions.ApplicationException("The transaction has not been started.");
            doc.openTransaction = null;
            doc.Log($"transaction '{name}' committed");
            return Status = TransactionStatus.Committed;
        }
        public TransactionStatus RollBack()
        {
            if (Status != TransactionStatus.Started)
                throw new Exceptions.ApplicationException("The transaction has not been started.");
            for (int i = undo.Count - 1; i >= 0; i--) undo[i]();
            doc.openTransaction = null;
            doc.Log($"transaction '{name}' rolled back");
            return Status = TransactionStatus.RolledBack;
        }
        public void Dispose()
        {
            if (Status == TransactionStatus.Started) RollBack();
        }
    }

    /// <summary>A part of the open transaction: RollBack undoes only what was done since its Start.</summary>
    public class SubTransaction : IDisposable
    {
        private readonly Document doc;
        private Transaction outer;
        private int mark;
        public SubTransaction(Document doc) { this.doc = doc; }
        public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;
        public TransactionStatus Start()
        {
            outer = doc.openTransaction ?? throw new Exceptions.ApplicationException("A sub-transaction needs an open transaction.");
            mark = outer.undo.Count;
            return Status = TransactionStatus.Started;
        }
        public TransactionStatus Commit()
        {
            if (Status != TransactionStatus.Started)
                throw new Exceptions.ApplicationException("The sub-transaction has not been started.");
            return Status = TransactionStatus.Committed;
        }
        public TransactionStatus RollBack()
        {
            if (Status != TransactionStatus.Started)
                throw new Exceptions.ApplicationException("The sub-transaction has not been started.");
            for (int i = outer.undo.Count - 1; i >= mark; i--) { outer.undo[i](); outer.undo.RemoveAt(i); }
            return Status = TransactionStatus.RolledBack;
        }
        public void Dispose()
        {
            if (Status == TransactionStatus.Started) RollBack();
        }
    }
}
