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
