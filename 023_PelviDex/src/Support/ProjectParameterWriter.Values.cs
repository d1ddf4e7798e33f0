using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Support
{
    /// <summary>
    /// The document's stored settings by key (text values, kept as JSON beside the counters on the
    /// document's data storage element).
    /// </summary>
    public partial class ProjectParameterWriter
    {
        private const string SettingsSchemaName = "APL_ProjectSettings";
        public const string PointFamilyName = "PointFamilyName";
        public const string ExportLocationKey = "ExportLocation";
        // Export options stored as present/absent counters.
        public const string chkSurvPtKey = "chkSurvPt";
        public const string chkProjPtKey = "chkProjPt";
        public const string chkProjNorthKey = "chkProjNorth";
        public const string swSurvPtKey = "swSurvPt";
        public const string rdSharedKey = "rdShared";
        public const string rdInternalKey = "rdInternal";
        public const string rdGridKey = "rdGrid";

        /// <summary>The stored counters and options.</summary>
        public Dictionary<string, int> GetSettings() => m_values;

        public void Set(string key, TypeCode type, object value) => Settings[key] = Convert.ToString(Convert.ChangeType(value, type, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

        /// <summary>Writes the counters and the settings to the document (inside the caller's transaction).</summary>
        public void Save(Document doc)
        {
            SaveFile();
            var entity = new Entity(SettingsSchemaName);
            entity.Set("JSON", JsonConvert.SerializeObject(Settings));
            EntityStorageHelpers.GetDataStorage(doc).SetEntity(entity);
        }

        private Dictionary<string, string> m_settings;

        private Dictionary<string, string> Settings
        {
            get
            {
                if (m_settings == null)
                {
                    DataStorage store = new FilteredElementCollector(m_doc).OfClass(typeof(DataStorage)).Cast<DataStorage>().FirstOrDefault();
                    string json = store?.GetEntity(SettingsSchemaName)?.Get<string>("JSON");
                    m_settings = json == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }
                return m_settings;
            }
        }

        /// <summary>The stored value of the key as the type asked for; null when the key is not stored.</summary>
        public object GetValue(string key, TypeCode type) =>
            Settings.TryGetValue(key, out string v) ? Convert.ChangeType(v, type, CultureInfo.InvariantCulture) : null;
    }
}
