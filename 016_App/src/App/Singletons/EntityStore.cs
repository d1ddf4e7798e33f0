/*
 * Stores one object of type T per Revit document as JSON in an extensible-storage entity, tagged
 * with version 1. LoadEntity reads that entity first. If it is missing or has another version,
 * LoadEntity falls back to a Base64 binary-formatter string in a parameter on the given element.
 * SaveEntity writes only the JSON form.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;
using SharedUtils;

namespace App.Singletons {
    public sealed class EntityStore<T> where T : class, new() {
        private const string VersionFieldName = "<version field>";
        private const string DataFieldName = "<data field>";

        protected string schemaName;
        protected string fieldName;
        /// <summary>
        /// The public constructor sets these to not append-only and enabled, and both are passed to
        /// the legacy parameter lookup.
        /// </summary>
        protected bool isAppendOnly;
        protected bool isEnabled;

        /// <summary>Binds only the stored type and the types of its fields; any other type named in the data fails the read.</summary>
        private sealed class LegacyTypeBinder : SerializationBinder {
            public override Type BindToType(string assemblyName, string typeName) {
                // Matching is by full type name only, so a name resolves only when it is T or the
                // type of one of T's declared instance fields; any other name throws, and
                // LoadEntity's catch turns that into its fallback result.
                Type type = typeof(T).FullName == typeName ? typeof(T) : typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => f.FieldType).FirstOrDefault(t => t.FullName == typeName);
                return type ?? throw new SerializationException("Unexpected type " + typeName);
            }
        }

        private EntityStore() {
        }

        public EntityStore(string schemaName, string fieldName) {
            this.schemaName = schemaName;
            this.fieldName = fieldName;
            isAppendOnly = false;
            isEnabled = true;
        }

        public T LoadEntity(Document doc, Element element, bool createIfMissing) {
            T result;
            // The entity belongs to the whole document; the element is used only on the legacy
            // path.
            Maybe<Entity> entity = DataStorageAccess.GetEntity(doc, DataStorageAccess.GetDataStorage(doc));
            result = entity.Match<T>(
                e => e.Get<int>(VersionFieldName) == 1 ? JsonConvert.DeserializeObject<T>(e.Get<string>(DataFieldName)) : default(T),
                () => default(T));
            if (result != null) {
                return result;
            }
            string serialized = LegacyStorage.FindParameter(element, schemaName, fieldName, SpecTypeId.String.Text, isAppendOnly, isEnabled).AsString();
            if (serialized == null) {
                if (createIfMissing) {
                    return new T();
                }
                return default(T);
            }
            try {
                MemoryStream stream = new MemoryStream(Convert.FromBase64String(serialized));
                stream.Position = 0L;
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                formatter.Binder = new LegacyTypeBinder();
                result = (T)formatter.Deserialize(stream);
                return result;
            } catch {
                if (createIfMissing) {
                    return new T();
                }
                return default(T);
            }
        }

        public bool SaveEntity(Document doc, T data) {
            string serializedData = JsonConvert.SerializeObject((object)data);
            DataStorage dataStorage = DataStorageAccess.GetDataStorage(doc);
            Maybe<Entity> entity = DataStorageAccess.GetEntity(doc, dataStorage);
            return entity.Match<bool>(
                e => {
                    // Writing version 1 makes LoadEntity read this JSON on the next load.
                    e.Set<int>(VersionFieldName, 1);
                    e.Set<string>(DataFieldName, serializedData);
                    return DataStorageAccess.SetEntity(doc, dataStorage, e);
                },
                () => false);
        }
    }
}
