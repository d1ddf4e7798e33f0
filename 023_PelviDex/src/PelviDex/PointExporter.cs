using Autodesk.Revit.DB;
using DRADATOR.ModelRev;
using JalreTec;
using Support;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PelviDex
{
    /// <summary>
    /// Writes the document's layout points (CPList) and chosen control points (bldControlPts) to
    /// fileLocation\fileName: ExportFormat 3 as a .pnt file ("number x y z description"), extension
    /// "hexml" through the HeXML template, any other extension as comma-separated lines. Coordinates are
    /// given in the unit pntType names (HeXML numbering: 1 feet, 2 inches, 3 metres, 4 US survey feet).
    /// </summary>
    public class PointExporter
    {
        public List<LocationPointRev> CPList;
        public List<BuildingControlPoint> bldControlPts = new List<BuildingControlPoint>();
        public string fileName = "";
        public string fileLocation = "";
        public int pntType = 1;
        public int exportType;
        public long exportFormat;
        public string exportExtension = "csv";
        public bool limitToSelected;
        public bool incControl;

        public PointExporter(Document doc)
        {
            CPList = LocationPointRev.GetBlocks(doc, true, false).Select(e =>
            {
                var lp = new LocationPointRev();
                lp.CreateLocationPointFromBlk(e, doc, true);
                return lp;
            }).ToList();
        }

        /// <summary>The output format and the default folder from the add-in's settings.</summary>
        public void GetSettingsValues()
        {
            exportFormat = Properties.Settings.Default.ExportFormat;
            exportExtension = Properties.Settings.Default.ExportExtension;
            exportType = Properties.Settings.Default.ExportType;
            if (string.IsNullOrEmpty(fileLocation))
                fileLocation = Properties.Settings.Default.DefaultExportPath ?? "";
        }

        public string FilePath => Path.Combine(fileLocation, fileName + "." + (exportFormat == 3L ? "pnt" : exportExtension));

        /// <summary>The points as records: control points first, then layout points, in pntType's unit.</summary>
        public List<HeXMLSupp.PointRec> GetPointRecords()
        {
            var records = bldControlPts.Select(p => Record(p.PointString, p.PointDesc, "Control Pt", "control point", p.Location)).ToList();
            records.AddRange(CPList.Select(p => Record(p.PointString, p.PointDesc, p.Type, "to stake out", p.Location)));
            return records;
        }

        private HeXMLSupp.PointRec Record(string number, string description, string type, string role, XYZ at)
        {
            int uom = pntType == 3 ? (int)UnitsOfMeasurement.Meters : pntType == 2 ? (int)UnitsOfMeasurement.Inches
                : pntType == 4 ? (int)UnitsOfMeasurement.USSurveyFeet : (int)UnitsOfMeasurement.Feet;
            XYZ p = LocationPointRev.ConvertPointUOM(at, (int)UnitsOfMeasurement.Feet, uom);
            return new HeXMLSupp.PointRec
            {
                Pointstring = number, Description = description ?? "", PType = type ?? "", Layer = type ?? "", Role = role,
                X = p.X, Y = p.Y, Z = p.Z, AttribNames = new List<string>(), AttribVals = new List<string>()
            };
        }

        /// <summary>Writes the file; false (nothing or a partial file written) when it cannot be written.</summary>
        public bool SettingsSuccess()
        {
            List<HeXMLSupp.PointRec> records = GetPointRecords();
            try
            {
                Directory.CreateDirectory(fileLocation);
                if (exportFormat != 3L && exportExtension.ToLowerInvariant() == "hexml")
                    return !HeXMLSupp.writeXML(FilePath, records, false, pntType).StartsWith("Error:");
                string sep = exportFormat == 3L ? " " : ",";
                File.WriteAllLines(FilePath, records.Select(r => string.Join(sep, r.Pointstring,
                    r.X.ToString("0.####", CultureInfo.InvariantCulture), r.Y.ToString("0.####", CultureInfo.InvariantCulture),
                    r.Z.ToString("0.####", CultureInfo.InvariantCulture), r.Description)));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Keeps the points of the picked elements whose type is among the filters.</summary>
        public void UpdateForselectedAndCheckAllFilters(List<Element> selected, List<string> filters)
        {
            var ids = new HashSet<ElementId>(selected.Select(e => e.Id));
            CPList.RemoveAll(p => !ids.Contains(p.BlockId_) || !filters.Contains(p.Type));
        }
    }

    public static class PointListExtensions
    {
        /// <summary>The point types present, each once: what the export can be filtered by.</summary>
        public static List<string> GetVisibilityFilters(this List<LocationPointRev> points) =>
            points.Select(p => p.Type).Distinct().ToList();
    }
}
