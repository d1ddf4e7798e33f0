using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using SharedUtils;
using System.Linq;

namespace Support
{
    /// <summary>
    /// The document's data storage element and the entity EntityStore keeps its JSON in.
    /// </summary>
    public static class EntityStorageHelpers
    {
        private const string SchemaName = "APL_EntityStore";

        /// <summary>The document's data storage element, created (inside the caller's transaction) when there is none.</summary>
        public static DataStorage GetDataStorage(Document doc) =>
            new FilteredElementCollector(doc).OfClass(typeof(DataStorage)).Cast<DataStorage>().FirstOrDefault()
            ?? DataStorage.Create(doc);

        /// <summary>The stored entity, or a new empty one for the store to fill.</summary>
        public static Maybe<Entity> GetEntity(Document doc, DataStorage store) =>
            store == null ? new Maybe<Entity>() : new Maybe<Entity>(store.GetEntity(SchemaName) ?? new Entity(SchemaName));

        public static bool SetEntity(Document doc, DataStorage store, Entity e)
        {
            store.SetEntity(e);
            return true;
        }
    }
}
