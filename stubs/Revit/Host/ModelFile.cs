// Stand-in host (revit.exe): builds the in-memory Revit document from a model file (JSON):
// { "title", "family": true|false, "levels": [{id,name,elevation}],
//   "families": [{ "name", "category": "OST_...", "parameters" (of every instance), "types": [{id,name,parameters}] }],
//   "elements": [{ id, type, level, location: [x,y,z], host, parameters: {name: value} }],
//   "wallTypes": [{id,name,kind: "Basic"|"Curtain",layers: ["Finish1","Structure",...]}], "walls": [{id,type,start,end}],
//   "extrusions": [{id, profile: [[x,y],...], bottom, top}],
//   "familyParameters" (family document): { name: ["elementId.parameter", ...] }, "familyTypes": [names],
//   "view": { "type": "ThreeD"|"FloorPlan", "min": [..], "max": [..], "direction": [..] } }
// A parameter's storage follows its JSON value: text = String, whole number = Integer, else Double.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;

namespace Stubs.Revit
{
    public static class ModelFile
    {
        public static Document Load(string path)
        {
            var m = JObject.Parse(File.ReadAllText(path));
            var doc = new Document((string)m["title"] ?? Path.GetFileNameWithoutExtension(path), (bool?)m["family"] ?? false)
            {
                PathName = Path.GetFullPath(path)
            };
            foreach (var l in m["levels"] ?? new JArray())
            {
                doc.SetNextId((long)l["id"]);
                doc.Add(new Level(doc) { Name = (string)l["name"], Elevation = (double?)l["elevation"] ?? 0 });
            }
            foreach (var f in m["families"] ?? new JArray())
            {
                var cat = Cat((string)f["category"]);
                doc.SetNextId((long?)f["id"] ?? NextFree(doc));
                var fam = doc.Add(new Family(doc) { Name = (string)f["name"], Category = cat });
                Params(fam, f["parameters"]);
                foreach (var t in f["types"] ?? new JArray())
                {
                    doc.SetNextId((long)t["id"]);
                    var sym = doc.Add(new FamilySymbol(doc, fam) { Name = (string)t["name"], Category = cat });
                    Params(sym, t["parameters"]);
                }
            }
            foreach (var e in m["elements"] ?? new JArray())
            {
                doc.SetNextId((long)e["id"]);
                var sym = (FamilySymbol)doc.GetElement(new ElementId((long)e["type"]));
                var fi = doc.Add(new FamilyInstance(doc, sym));
                if (e["location"] is JArray a) fi.Location = new LocationPoint(Xyz(a));
                if (e["level"] != null) fi.LevelId = new ElementId((long)e["level"]);
                if (e["host"] != null) fi.SetSuperComponent((FamilyInstance)doc.GetElement(new ElementId((long)e["host"])));
                Params(fi, e["parameters"]);
            }
            foreach (var t in m["wallTypes"] ?? new JArray())
            {
                doc.SetNextId((long)t["id"]);
                var wt = doc.Add(new WallType(doc) { Name = (string)t["name"], Kind = (WallKind)Enum.Parse(typeof(WallKind), (string)t["kind"] ?? "Basic") });
                foreach (var l in t["layers"] ?? new JArray())
                    wt.Layers.Add(new CompoundStructureLayer(0.1, (MaterialFunctionAssignment)Enum.Parse(typeof(MaterialFunctionAssignment), (string)l), ElementId.InvalidElementId));
            }
            var walls = new Category(BuiltInCategory.OST_Walls, "Walls");
            foreach (var w in m["walls"] ?? new JArray())
            {
                doc.SetNextId((long)w["id"]);
                var wt = (WallType)doc.GetElement(new ElementId((long)w["type"]));
                doc.Add(new Wall(doc, wt) { Name = wt.Name, Category = walls, Location = new LocationCurve(Line.CreateBound(Xyz((JArray)w["start"]), Xyz((JArray)w["end"]))) });
            }
            foreach (var x in m["extrusions"] ?? new JArray())
            {
                doc.SetNextId((long)x["id"]);
                var ex = doc.Add(new Extrusion(doc) { Name = "Extrusion", StartOffset = (double)x["bottom"], EndOffset = (double)x["top"] });
                foreach (JArray p in x["profile"]) ex.Profile.Add(new UV((double)p[0], (double)p[1]));
            }
            if (doc.IsFamilyDocument)
            {
                foreach (var fp in (m["familyParameters"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                    doc.FamilyManager.Define(fp.Name, fp.Value.Select(l => ((string)l).Split(new[] { '.' }, 2))
                        .Select(l => doc.GetElement(new ElementId(long.Parse(l[0]))).LookupParameter(l[1])));
                foreach (var t in m["familyTypes"] ?? new JArray())
                    doc.FamilyManager.DefineType((string)t);
            }
            var v = m["view"];
            doc.SetNextId(NextFree(doc));
            var view = (string)v?["type"] == "ThreeD" ? new View3D(doc) : new View(doc);
            view.Name = (string)v?["name"] ?? "{3D}";
            if (v?["direction"] is JArray d) view.ViewDirection = Xyz(d);
            view.CropBox = new BoundingBoxXYZ
            {
                Min = v?["min"] is JArray mn ? Xyz(mn) : new XYZ(0, 0, 0),
                Max = v?["max"] is JArray mx ? Xyz(mx) : new XYZ(100, 75, 10)
            };
            doc.ActiveView = doc.Add(view);
            doc.SetNextId(NextFree(doc));
            return doc;
        }

        private static long NextFree(Document doc) => doc.AllElements.Select(e => e.Id.Value).DefaultIfEmpty(999).Max() + 1;

        private static Category Cat(string name)
        {
            var bic = (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), name ?? "OST_GenericModel");
            return new Category(bic, bic == BuiltInCategory.OST_GenericModel ? "Generic Models" : name.Substring(4));
        }

        private static XYZ Xyz(JArray a) => new XYZ((double)a[0], (double)a[1], (double)a[2]);

        private static void Params(Element e, JToken ps)
        {
            if (!(ps is JObject o)) return;
            foreach (var p in o.Properties())
            {
                switch (p.Value.Type)
                {
                    case JTokenType.String: e.AddParameter(p.Name, StorageType.String, (string)p.Value); break;
                    case JTokenType.Integer: e.AddParameter(p.Name, StorageType.Integer, (int)p.Value); break;
                    default: e.AddParameter(p.Name, StorageType.Double, (double)p.Value); break;
                }
            }
        }
    }
}
