using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    /// <summary>
    /// The document's stored counters and start numbers (kept as JSON on the document's data storage
    /// element): read when created, written by SaveFile inside the caller's transaction.
    /// </summary>
    public partial class ProjectParameterWriter
    {
        private const string SchemaName = "APL_ProjectParameters";
        public const string DuctStartKey = "DuctStart";
        public const string PipeStartKey = "PipeStart";
        public const string SleeveStartKey = "SleeveStart";
        public const string WallStartKey = "WallStart";
        public const string ElecStartKey = "ElecStart";
        public const string ControlStartKey = "ControlStart";

        private readonly Document m_doc;
        private readonly Dictionary<string, int> m_values;

        public ProjectParameterWriter(Document doc)
        {
            m_doc = doc;
            DataStorage store = new FilteredElementCollector(doc).OfClass(typeof(DataStorage)).Cast<DataStorage>().FirstOrDefault();
            string json = store?.GetEntity(SchemaName)?.Get<string>("JSON");
            m_values = json == null ? new Dictionary<string, int>() : JsonConvert.DeserializeObject<Dictionary<string, int>>(json);
        }

        /// <summary>The next start number of each point type, by its key.</summary>
        public Dictionary<string, int> TagStartNumbers => m_values;

        public void SaveFile()
        {
            var entity = new Entity(SchemaName);
            entity.Set("JSON", JsonConvert.SerializeObject(m_values));
            EntityStorageHelpers.GetDataStorage(m_doc).SetEntity(entity);
        }
    }
}
