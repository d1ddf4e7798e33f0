// Stand-in for Autodesk.AutoCAD.DatabaseServices deep-clone id mapping (IdMapping, IdPair): the
// source-to-clone id pairs of one deep clone, with the kind of clone it is.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DeepCloneType { Copy = 1, Explode = 2, Block = 3, Xref = 4, Insert = 5, InsertCopy = 6, Wblock = 7, ObjectsToBlocks = 8 }

    public partial struct IdPair
    {
        public IdPair(ObjectId key, ObjectId value, bool isCloned, bool isPrimary, bool isOwnerXlated)
        {
            Key = key; Value = value; IsCloned = isCloned; IsPrimary = isPrimary; IsOwnerXlated = isOwnerXlated;
        }
        public ObjectId Key { get; }
        public ObjectId Value { get; }
        public bool IsCloned { get; }
        public bool IsPrimary { get; }
        public bool IsOwnerXlated { get; }
    }

    public partial class IdMapping
    {
        private readonly Dictionary<ObjectId, IdPair> pairs = new Dictionary<ObjectId, IdPair>();
        public DeepCloneType DeepCloneContext { get; set; }
        public void Add(IdPair pair) => pairs[pair.Key] = pair;
        public void Delete(ObjectId key) => pairs.Remove(key);
        public bool Contains(ObjectId key) => pairs.ContainsKey(key);
    }

    public partial class IdMappingEventArgs : EventArgs
    {
        public IdMappingEventArgs(IdMapping mapping) { IdMapping = mapping; }
        public IdMapping IdMapping { get; }
    }
}
