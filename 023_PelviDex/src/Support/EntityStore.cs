using Newtonsoft.Json;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using SharedUtils;

namespace Support {
   /// <summary>
   /// Keeps one JSON-serialized object in the document's DataStorage entity, tagged with version 1.
   /// </summary>
   public sealed class EntityStore<T> where T : class, new() {
      protected string schemaName;
      protected string schemaDocumentation;
      protected bool isLoaded;
      protected bool isEnabled;
      private EntityStore() {
      }
      public EntityStore(string glob_id, string storage_id) {
         schemaName = glob_id;
         schemaDocumentation = storage_id;
         isLoaded = false;
         isEnabled = true;
      }
      /// <summary>
      /// Reads and returns an object type info that was saved in the document DataStorage element, if none exists, the object type instance will be created if user allows.
      /// </summary>
      /// <param name="doc"></param>
      /// <param name="el"></param>
      /// <param name="create"></param>
      /// <returns></returns>
      public T Load(Document doc, Element el, bool create) {
         T ret_;
         var storage_m = EntityStorageHelpers.GetEntity(doc, EntityStorageHelpers.GetDataStorage(doc));
         ret_ = storage_m.Match(e => {
            // Only version 1 data is read; any other version, or no entity, is treated as absent.
            if (e.Get<int>("Version") == 1) {
               return JsonConvert.DeserializeObject<T>(e.Get<string>("JSON"));
            } else {
               return default(T);
            }
         },
            () => default(T));
         if (ret_ == null) {
            // With create false a missing or unreadable store returns null, so callers must check
            // for it.
            if (create) {
               return new T();
            }
         }
         return ret_;
      }
      /// <summary>
      /// Saves the object type instance that is json serializable to the Document DataStorage element.
      /// </summary>
      /// <param name="doc"></param>
      /// <param name="ql"></param>
      /// <returns></returns>
      public bool Save(Document doc, T ql) {
         // The whole object is replaced on every save; the version tag is rewritten alongside it.
         string json_ = JsonConvert.SerializeObject(ql);
         DataStorage store_ = EntityStorageHelpers.GetDataStorage(doc);
         var storeM = EntityStorageHelpers.GetEntity(doc, store_);
         return storeM.Match(e => {
            e.Set<int>("Version", 1);
            e.Set<string>("JSON", json_);
            return EntityStorageHelpers.SetEntity(doc, store_, e);
         },
            () => false);
      }
   }
}
