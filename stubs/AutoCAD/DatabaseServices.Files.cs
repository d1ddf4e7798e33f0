// Stand-in for Autodesk.AutoCAD.DatabaseServices (drawing files): a stand-in drawing file is plain text,
// one entity per line, since no DWG reader exists here:
//   ATTDEF <tag> <x,y,z> <default text>      POINT <x,y,z>      LINE <x,y,z> <x,y,z>
// Database.Insert copies a read drawing's model space into a block definition of the target drawing.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        private static Point3d ParsePoint(string s)
        {
            double[] v = s.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new Point3d(v[0], v[1], v.Length > 2 ? v[2] : 0);
        }

        public void ReadDwgFile(string fileName, FileShare mode, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName)) throw new Runtime.Exception(ErrorStatus.FileNotFound, fileName);
            Filename = fileName;
            var ms = (BlockTableRecord)Lookup(((BlockTable)Lookup(BlockTableId.Handle.Value))[BlockTableRecord.ModelSpace].Handle.Value);
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string[] p = raw.Trim().Split(new[] { ' ' }, raw.Trim().StartsWith("ATTDEF") ? 4 : 3, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0 || p[0].StartsWith("#")) continue;
                switch (p[0].ToUpperInvariant())
                {
                    case "ATTDEF": ms.AppendEntity(new AttributeDefinition(ParsePoint(p[2]), p.Length > 3 ? p[3] : "", p[1], p[1], ObjectId.Null)); break;
                    case "POINT": ms.AppendEntity(new DBPoint(ParsePoint(p[1]))); break;
                    case "LINE": ms.AppendEntity(new Line(ParsePoint(p[1]), ParsePoint(p[2]))); break;
                    default: throw new Runtime.Exception(ErrorStatus.InvalidInput, raw);
                }
            }
        }

        /// <summary>Defines block "blockName" in this drawing from the source drawing's model space.</summary>
        public ObjectId Insert(string blockName, Database source, bool preserveSourceDatabase)
        {
            var bt = (BlockTable)Lookup(BlockTableId.Handle.Value);
            if (bt.Has(blockName)) return bt[blockName];
            var def = new BlockTableRecord { Name = blockName };
            bt.Add(def);
            var srcMs = (BlockTableRecord)source.Lookup(((BlockTable)source.Lookup(source.BlockTableId.Handle.Value))[BlockTableRecord.ModelSpace].Handle.Value);
            foreach (ObjectId id in srcMs)
            {
                var e = (Entity)source.Lookup(id.Handle.Value);
                def.AppendEntity((Entity)e.Copy(true));
            }
            return def.ObjectId;
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    /// <summary>A layer filter kept on a drawing object.</summary>
    public partial class LayerFilter : DBObject
    {
        public string[] Layers { get; set; } = new string[0];
    }
}
