extern alias acad;
using System.Collections.Generic;
using System.Linq;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;
using acad::Autodesk.AutoCAD.Geometry;
using acad::Autodesk.AutoCAD.Runtime;
using acad::BraneVo;
using acad::GTP_Entity;
using Program.Tests.Acad;
using Xunit;
using Utils = acad::JalreTec.Utils;

namespace Program.Tests.Acad.CivilPoints
{
    /// <summary>GTPS_AddCivilPts behind its licence check: a civil point's filed values, the markers it places.</summary>
    public class CivilPtsTests
    {
        /// <summary>An AEC civil point's label is its 10th filed integer, its description its 5th text; X and Y
        /// come swapped from the 2nd filed point, Z from the 3rd; lists count from 0 and give 0 or "" past the end.</summary>
        [Fact]
        public void CivilPointValuesComeFromItsFiledData()
        {
            var point = new acad::Autodesk.Aec.DatabaseServices.Aecc_Point();
            point.FiledIntegers.AddRange(Enumerable.Range(100, 10));
            point.FiledStrings.AddRange(new[] { "a", "b", "c", "d", "MH-4" });
            point.FiledPoints.AddRange(new[] { Point3d.Origin, new Point3d(5000, 2000, 0), new Point3d(0, 0, 12.5) });
            var filer = new EntFiler();
            Utils.setEntPropfromEntDatabse(point, filer);
            Assert.Equal((109, "MH-4", ""), (Utils.getIntAtPosition(filer.entIntegers, 9), Utils.List_getItem_str(filer.entStrings, 4), Utils.List_getItem_str(filer.entStrings, 5)));
            Assert.Equal(new Point3d(2000, 5000, 12.5), new Point3d(Utils.getPntValueAtPosition(filer.entPoints, 1, 'y'), Utils.getPntValueAtPosition(filer.entPoints, 1, 'x'), Utils.getPntValueAtPosition(filer.entPoints, 2, 'z')));
            Assert.True(Utils.list_contains(new List<Point3d> { new Point3d(2000, 5000, 12.5) }, new Point3d(2000, 5000, 12.5)));
            Assert.True(Utils.checkIfStringsEqual("ControlPoint", "CONTROLPOINT"));
            Assert.Equal(@"C:\blocks", Utils.path_Right(@"file:\C:\blocks", 6));
        }

        /// <summary>Markers go on the civil layer (created locked), at the marker scale: a location point with its
        /// number, description, type and source id; a control point with its coordinates.</summary>
        [Fact]
        public void CivilPointsBecomeMarkerBlocks()
        {
            AcadRun.OnUiThread(() =>
            {
                Document doc = AcadRun.NewDocument();
                InsertHelper.createRefGeoLayer_AndLockIfNone(doc, "APL_Civil", Utils.GetCurPtRL(doc.Name));
                Point3d at = new Point3d(2000, 5000, 12.5);
                Scale3d scale = new Scale3d(1);
                Assert.Equal(ErrorStatus.OK, LocationPointJigger.CreateLoacationPoit(AcadRun.AddinPath, "LocationPoint", ref at, ref scale, "Civil Point", "APL_Civil", "Duct", 3, 0, "", 109, "42"));
                Assert.Equal(3.0, scale.X);
                Assert.Equal(ErrorStatus.OK, LocationPointJigger.CreateBuildingControlPoint(AcadRun.AddinPath, "BuildingControlPoint", ref at, ref scale, "Civil Point", "APL_Civil", "2000", "5000", "12.5", "3", 0, 110));
                using (Transaction t = doc.TransactionManager.StartTransaction())
                {
                    var layer = (LayerTableRecord)t.GetObject(((LayerTable)t.GetObject(doc.Database.LayerTableId, OpenMode.ForRead))["APL_Civil"], OpenMode.ForRead);
                    Assert.True(layer.IsLocked);
                    var refs = ((BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead)).Cast<ObjectId>()
                        .Select(id => t.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().ToList();
                    Dictionary<string, string> Atts(BlockReference br) => br.AttributeCollection.Cast<ObjectId>()
                        .Select(id => (AttributeReference)t.GetObject(id, OpenMode.ForRead)).ToDictionary(a => a.Tag, a => a.TextString);
                    Assert.Equal(new[] { "APL_Civil", "APL_Civil" }, refs.Select(r => r.Layer));
                    Assert.Equal(("109", "Civil Point", "Duct", "42"), (Atts(refs[0])["POINTNUMBER"], Atts(refs[0])["DESCRIPTION"], Atts(refs[0])["SYSTEM"], Atts(refs[0])["NOTE"]));
                    Assert.Equal(("110", "2000", "5000"), (Atts(refs[1])["POINTNUMBER"], Atts(refs[1])["EASTING"], Atts(refs[1])["NORTHING"]));
                    Assert.Equal(3.0, refs[1].ScaleFactors.X);
                }
            });
        }
    }
}
