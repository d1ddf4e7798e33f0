// Stand-in for the Revit API site and storage classes (Autodesk.Revit.DB.ProjectLocation/ProjectPosition,
// DataStorage, ExtensibleStorage.Entity) and element classes the add-in's filters test for
// (Architecture.TopographySurface, Extrusion, ImportInstance, PointCloudInstance).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class ProjectPosition
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest; NorthSouth = northSouth; Elevation = elevation; Angle = angle;
        }
        public double EastWest { get; set; }
        public double NorthSouth { get; set; }
        public double Elevation { get; set; }
        public double Angle { get; set; }
    }

    public partial class ProjectLocation : Element
    {
        private ProjectPosition position = new ProjectPosition(0, 0, 0, 0);
        public ProjectLocation(Document doc) : base(doc) { }
        public ProjectLocation Duplicate(string name)
        {
            Document.CheckModifiable();
            var copy = Document.Add(new ProjectLocation(Document) { Name = name });
            copy.position = new ProjectPosition(position.EastWest, position.NorthSouth, position.Elevation, position.Angle);
            return copy;
        }
        public ProjectPosition GetProjectPosition(XYZ point) => position;
        public void SetProjectPosition(XYZ point, ProjectPosition p)
        {
            Document.CheckModifiable();
            position = p;
            Document.Log($"project position set to E/W {p.EastWest}, N/S {p.NorthSouth}, elevation {p.Elevation}, angle {p.Angle}");
        }
    }

    public partial class Document
    {
        public IEnumerable<ProjectLocation> ProjectLocations => elements.Values.OfType<ProjectLocation>().ToList();
    }

    public partial class DataStorage : Element
    {
        internal readonly Dictionary<string, ExtensibleStorage.Entity> entities = new Dictionary<string, ExtensibleStorage.Entity>();
        public DataStorage(Document doc) : base(doc) { }
        public static DataStorage Create(Document doc)
        {
            doc.CheckModifiable();
            return doc.Add(new DataStorage(doc) { Name = "DataStorage" });
        }
    }

    public partial class Extrusion : Element
    {
        public Extrusion(Document doc) : base(doc) { }
    }

    public partial class ImportInstance : Instance
    {
        public ImportInstance(Document doc) : base(doc) { }
    }

    public partial class PointCloudInstance : Instance
    {
        public PointCloudInstance(Document doc) : base(doc) { }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public partial class TopographySurface : Element
    {
        public TopographySurface(Document doc) : base(doc) { }
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>Named fields of one schema, stored on an element.</summary>
    public partial class Entity
    {
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        public Entity(string schemaName) { SchemaName = schemaName; }
        public string SchemaName { get; }
        public bool IsValid() => true;
        public T Get<T>(string field) => fields.TryGetValue(field, out var v) ? (T)v : default(T);
        public void Set<T>(string field, T value) => fields[field] = value;
    }

    public static partial class EntityAccess
    {
        /// <summary>The entity of the schema stored on the data storage element (an invalid one when none is).</summary>
        public static Entity GetEntity(this DataStorage store, string schemaName) =>
            store.entities.TryGetValue(schemaName, out var e) ? e : null;
        public static void SetEntity(this DataStorage store, Entity e)
        {
            store.Document.CheckModifiable();
            store.entities[e.SchemaName] = e;
            store.Document.Log($"{store.Id} entity '{e.SchemaName}' stored");
        }
    }
}
