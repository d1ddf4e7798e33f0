/*
 * Two AutoCAD commands and a report helper work with blocks in the active drawing.
 * CenterOfPtPattern averages the insertion locations of selected point blocks and drops a DBPoint
 * at that mean. ImportCtrlPts runs several stages in order. It seeds an ImportDialogModel from
 * values stored by BlockDataReader and scales the chosen points into drawing units. A user then
 * positions them with an ImportJig drag loop, after which the code writes one control point block
 * per chosen point, saves the settings back, and can offer a deviation report. DeviationReport
 * pairs points from two lists whose X and Y offsets are both within one foot and writes the pairs
 * to an Excel file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using JalreTec;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Linq;
using DRADATOR.ExcelFile;
using DRADATOR.Model;
using Hangers;
using SharedUtils;

namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        [CommandMethod("GTPS_CenterOfPts", CommandFlags.Session)]
        public void CenterOfPtPattern()
        {
            if (!ModuleSecurity.IsAuthorized())
            {
                return;
            }
            var doc = Application.DocumentManager.MdiActiveDocument;
            var _path = Util.RemoveParens(Path.GetDirectoryName(path_.Substring(6))) + "\\";

            // Only INSERT entities (block references) can be picked, so every selected id is
            // expected to be a block reference.
            SelectionFilter filter = new SelectionFilter(new TypedValue[]
            {
                new TypedValue((int) DxfCode.Start, "INSERT"),
            });

            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "\nSelect Location Points to find center of:";

            // Value is null when the prompt is cancelled or nothing is picked, which the following
            // check treats like an empty selection.
            SelectionSet blkRefset = doc.Editor.GetSelection(pso, filter).Value;

            if (blkRefset == null || blkRefset.Count < 1)
            {
                return;
            }

            List<LocationPoint> locationPoints = new List<LocationPoint>();

            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId objId in blkRefset.GetObjectIds())
                {
                    try
                    {
                        // Only blocks that carry a POINTNUMBER attribute become LocationPoints.
                        // The loop breaks after the first matching tag whether or not the
                        // conversion succeeded, so each block adds at most one point.
                        foreach (ObjectId atRefId in ((BlockReference)trans.GetObject(objId, OpenMode.ForRead)).AttributeCollection)
                        {
                            if (string.Compare(((AttributeReference)trans.GetObject(atRefId, OpenMode.ForRead)).Tag, "POINTNUMBER") == 0)
                            {
                                var locationPoint = new LocationPoint();
                                if (!locationPoint.CreateLocationPointFromBlk(objId, doc, true))
                                {
                                    break;
                                }
                                locationPoints.Add(locationPoint);
                                break;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception while reading one block is written to the command line and
                        // only that block is skipped; the rest of the selection is still
                        // processed.
                        doc.Editor.WriteMessage("\nError Occured:" + ex);
                        continue;
                    }
                }

                trans.Commit();
            }

            // A centre needs at least two valid points. The selection may contain more blocks than
            // this count, because blocks without POINTNUMBER or with a failed conversion were
            // dropped.
            if (locationPoints.Count < 2)
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("No valid Location points found, or less than 2 points selected.");
                return;
            }

            BlockDataReader ap = new BlockDataReader(doc);

            double XSum = 0.0;
            double YSum = 0.0;
            double ZSum = 0.0;

            // The centre is the plain arithmetic mean of each coordinate. For example, points
            // (0,0,0) and (10,4,2) give sums (10,4,2), which are divided by 2 to give (5,2,1).
            for (int i = 0; i < locationPoints.Count; i++)
            {
                XSum += locationPoints[i].Location.X;
                YSum += locationPoints[i].Location.Y;
                ZSum += locationPoints[i].Location.Z;
            }

            XSum = XSum / locationPoints.Count;
            YSum = YSum / locationPoints.Count;
            ZSum = ZSum / locationPoints.Count;

            // The command is registered with the Session flag, so the document is locked before
            // the model space record is opened for write.
            DocumentLock docLock = doc.LockDocument();

            DBPoint p = new DBPoint(new Point3d(XSum, YSum, ZSum));

            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = ((BlockTable)trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead, false));
                // The point always goes into model space, whatever space is current.
                ObjectId id = ((BlockTableRecord)trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false)).AppendEntity(p);
                trans.AddNewlyCreatedDBObject(p, true);
                trans.Commit();
            }

            docLock.Dispose();

            return;
        }

        /// <summary>
        /// Generate Point attributes from excel file
        /// </summary>
        [CommandMethod("GTPS_ImportCtrlPts", CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void ImportCtrlPts()
        {
            if (!ModuleSecurity.IsAuthorized())
            {
                return;
            }
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            string levelStr = doc.Name;

            // Drops the first six characters of path_, takes its directory and removes
            // parentheses, then appends a backslash; the result is passed as the folder argument
            // when each control point block is written.
            string path = GTPSCommands.path_.Substring(6);
            path = Util.RemoveParens(Path.GetDirectoryName(path));
            path = path + "\\";

            DocumentLock docLock = doc.LockDocument();

            // The ProgressBarForm.Run delegate is handed to the dialog model so it can run work
            // with a progress display.
            Func<string, Func<bool, Union2<System.Exception, Tuple<int, int,string>>>, Task<bool>> pgrs = ProgressBarForm.Run;

            var form = new ImportDialogModel(m_browser,
                pgrs)
            {
                Security = ModuleSecurity,
                Doc = doc,
                DrawingUnits = (int)db.Insunits,
                CmdType = 1
            };

            var registry = new BlockDataReader(doc);
            var registrySettings = registry.GetRegistrySettings();


            // The building designator is only filled when some settings exist. A missing key then
            // falls back to "Control Points", and an empty settings set leaves the form's own
            // value untouched.
            if (registrySettings.Count > 0)
            {
                if (registrySettings.ContainsKey(BlockDataReader.BldgDesignatorKey))
                {
                    form.SaveFieldPtstoBuilding = Util.RemoveParens(registrySettings[BlockDataReader.BldgDesignatorKey]);
                }
                else
                {
                    form.SaveFieldPtstoBuilding = "Control Points";
                }
            }

            var registrySettingsDbl = registry.GetRegistrySettingsDbl();

            // The stored tolerances are doubles but the form holds them as text; they are parsed
            // back after the dialog closes.
            if(registrySettingsDbl.Count > 0)
            {
                if (registrySettingsDbl.ContainsKey(BlockDataReader.ImportToleranceKey))
                    form.CtrlPtTolerance = registrySettingsDbl[BlockDataReader.ImportToleranceKey].ToString();
                if (registrySettingsDbl.ContainsKey(BlockDataReader.LabelToleranceKey))
                    form.LabelTolerance = registrySettingsDbl[BlockDataReader.LabelToleranceKey].ToString();
            }


            form.lbl_Directions.Text = "Select which of the items are Control Points to be imported, the rest will be treated as Location Points and used only for aligning the Control point positions.";
            form.Text = "Import Control Points:";

            var valid = true;

            // The dialog is shown again until at least two control points and one location point
            // are marked. Cancelling at any round releases the document lock and ends the command.
            while (valid)
            {
                if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    docLock.Dispose();
                    return;
                }

                if (form.CtrlPts.Count < 2 || form.LocPts.Count < 1)
                {
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("You must mark at least 2 of the items as Control Points and have at least one location point.");
                }
                else
                {
                    valid = false;
                }
            }
            
            // TryParse writes 0 to its out value on failure, so the defaults 6 and 10 are assigned
            // again when the text is not a number.
            double CtrlPtTolerance = 6;
            if (!Double.TryParse(form.CtrlPtTolerance, out CtrlPtTolerance))
                CtrlPtTolerance = 6;
            double LabelTolerance = 10;
            if (!Double.TryParse(form.LabelTolerance, out LabelTolerance))
                LabelTolerance = 10;
            String xStrIn = form.XStrIn;
            String yStrIn = form.YStrIn;
            Int32 units = form.selectedUnit;


            ImportJig getPointData = new ImportJig();

            getPointData.CtrlPts = form.CtrlPts;
            getPointData.LocPts = form.LocPts;

            // Unit choice 1 is feet, 2 is inches, 3 is meters and 4 is US survey feet, each
            // converted to the drawing's INSUNITS; any other value keeps a factor of 1. For
            // example, feet into an inch drawing gives 12, so an easting of 100 becomes 1200.
            double scaleToInFeet = 1;
            switch (units)
            {
                case 1:
                    scaleToInFeet = UnitsConverter.GetConversionFactor(UnitsValue.Feet, (UnitsValue)db.Insunits);
                    break;
                case 2:
                    scaleToInFeet = UnitsConverter.GetConversionFactor(UnitsValue.Inches, (UnitsValue)db.Insunits);
                    break;
                case 3:
                    scaleToInFeet = UnitsConverter.GetConversionFactor(UnitsValue.Meters, (UnitsValue)db.Insunits);
                    break;
                case 4:
                    scaleToInFeet = UnitsConverter.GetConversionFactor(UnitsValue.USSurveyFeet, (UnitsValue)db.Insunits);
                    break;
                default:
                    break;
            }

            // Locations are rebuilt from Easting, Northing and Elevation only when a factor other
            // than 1 applies. Otherwise each point keeps the Location it already had.
            if (scaleToInFeet != 1)
            {
                foreach (BuildingControlPoint rp in getPointData.LocPts)
                {
                    rp.Location = new Point3d(rp.Easting * scaleToInFeet, rp.Northing * scaleToInFeet, rp.Elevation * scaleToInFeet);
                }
                foreach (BuildingControlPoint cp in getPointData.CtrlPts)
                {
                    cp.Location = new Point3d(cp.Easting * scaleToInFeet, cp.Northing * scaleToInFeet, cp.Elevation * scaleToInFeet);
                }
            }
            
            
            getPointData.CurDoc = doc;
            // The call is made only after CurDoc and both point lists, already scaled, have been
            // assigned to the jig.
            getPointData.PointsFromExcel(0);

            var res = 0;
            PromptResult promptResult = null;

            // The jig is dragged repeatedly. None, Cancel or the "Save" keyword ends the loop, any
            // other keyword just drags again, and every non-keyword result, such as a picked
            // point, toggles LockPos before the next drag.
            while (true)
            {
                promptResult = doc.Editor.Drag(getPointData);
                res = (int)promptResult.Status;

                if (res == (int)PromptStatus.None ||
                    res == (int)PromptStatus.Cancel)
                {
                    break;
                }

                if (res == (int)PromptStatus.Keyword)
                {
                    if (promptResult.StringResult == "Save")
                    {
                        break;
                    }
                }

                if (res != (int)PromptStatus.Keyword)
                {
                    getPointData.LockPos = !getPointData.LockPos;
                }
            };

            // Nothing is written unless the jig reports SavePts; this exit also releases the lock.
            if (!getPointData.SavePts)
            {

                docLock.Dispose();
                return;
            }

            
            List<BuildingControlPoint> foundCtrlPts = new List<BuildingControlPoint>();

            //get control points
            var ed = doc.Editor;

            // Control point blocks already in the drawing are captured before any insertion. The
            // same selection is used later to tell pre-existing blocks apart from the ones added
            // by this import.
            var spcIds = BuildingControlPoint.GetBlocks(doc);

            if (spcIds != null)
            {
                ObjectId[] spcss = spcIds.GetObjectIds();

                for (int el = 0; el < spcss.Length; el++)
                {
                    BuildingControlPoint controlPt = new BuildingControlPoint();

                    if (controlPt.CreateBuildingControlPointFromBlk(spcss[el], doc, true))
                    {
                        foundCtrlPts.Add(controlPt);
                    }
                }
            }


            String ExStrIn = String.Empty;

            // The extents offset comes from the stored attribute values and is turned into text
            // and parsed. A missing key or unparsable text leaves it at 0.
            var attVals = registry.GetRegistryAttDbl();

            if(attVals.Count > 0)
            {
                if (attVals.ContainsKey(BlockDataReader.ExtentsOffsetKey))
                {
                    var offVal = attVals[BlockDataReader.ExtentsOffsetKey];
                    ExStrIn = Convert.ToString(offVal);
                }
            }


            Double extentsOffset = 0;
            if (!Double.TryParse(ExStrIn, out extentsOffset))
            {
                extentsOffset = 0;
            }

            // A level is inserted into the active space only when a building designator was
            // entered.
            if (!String.IsNullOrEmpty(xStrIn))
            {
                ObjectId levelId = BlockInserter.InsertLevel(doc, xStrIn, This.Obj.ActiveSpace);
            }

            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                // The block scale is uniform and equals the control point tolerance, so a
                // tolerance of 6 gives a scale of (6,6,6).
                Scale3d scale = new Scale3d(CtrlPtTolerance);

                for (int i = 0; i < form.CtrlPts.Count; i++)
                {
                    BuildingControlPoint blkPt = form.CtrlPts[i];
                    blkPt.setRadius(2);
                    // The jig's CtrlPtsLoc is read by the same index as form.CtrlPts, so both must
                    // hold the same points in the same order.
                    Point3d extPt = getPointData.CtrlPtsLoc[i];

                    String path_ = path;
                    String blkrecordName = "BuildingControlPoint";
                    String levelName = xStrIn;
                    String buildingPOINTNumber = blkPt.PointString;

                    String strY = blkPt.Northing.ToString();
                    String strX = blkPt.Easting.ToString();
                    String strZ = blkPt.Elevation.ToString();
                    String strRotation = Util.RemoveParens(blkPt.PointDesc);
                    String strTechnician = blkPt.LocateMethod;
                    String strDate = blkPt.LegendDescr;

                    // Each block is written with the placed location, the scale and the point's
                    // text fields. The location and scale are passed by reference.
                    ErrorStatus err = acADAuto_.GTAutoCAD.WriteControlPointBlkArrayFromLayoutLayer
                       (path_,
                        blkrecordName,
                        ref extPt,
                        ref scale, 
                        levelName,
                        buildingPOINTNumber,
                        strY,
                        strX,
                        strZ,
                        strRotation,
                        strTechnician,
                        strDate);

                    // A failed write only shows a message naming the point; the loop goes on with
                    // the next point and the transaction is still committed.
                    if (err != ErrorStatus.OK)
                    {
                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("Error importing point " + buildingPOINTNumber + " !!!");
                    }

                    // extentsOffset becomes the largest of its stored value and every imported
                    // point's radius.
                    if (blkPt.radius > extentsOffset)
                    {
                        extentsOffset = blkPt.radius;
                    }
                }

                trans.Commit();
            }

            // Convert.ToInt32 rounds the offset to the nearest integer, with halves going to the
            // even value, so 2.5 is stored as 2 and 3.5 as 4.
            registry.RegistryAtt[BlockDataReader.ExtentsOffsetKey] = Convert.ToInt32(extentsOffset);
            // The designator is saved even when it is empty, replacing any earlier value.
            registry.RegistrySettings[BlockDataReader.BldgDesignatorKey] = xStrIn;
            registry.SaveRegistryAtt();
            registry.SaveRegistrySettings();
            registry.RegistrySettingsDbl[BlockDataReader.ImportToleranceKey] = CtrlPtTolerance;
            registry.RegistrySettingsDbl[BlockDataReader.LabelToleranceKey] = LabelTolerance;
            registry.SaveRegistrySettingsDbl();

            // A report is only offered when control point blocks existed before the import,
            // because those form the list to compare against.
            if (foundCtrlPts.Count > 0)
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("If you were importing control points from the field to check against your existing point, a deviation report can be create for each new point that is within 1 foot of an existing control point.\nWould you like to create a deviation report?",
                                               "Create Deviation Report?",
                                               System.Windows.Forms.MessageBoxButtons.YesNo,
                                               System.Windows.Forms.MessageBoxIcon.Question,
                                               System.Windows.Forms.MessageBoxDefaultButton.Button2);

                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    var originalCtrlPts = new List<BuildingControlPoint>();
                    //get control points

                    var ssIds = BuildingControlPoint.GetBlocks(doc);

                    if (ssIds != null)
                    {
                        // Removing every id from the pre-import selection leaves only blocks that
                        // appeared since then, which are the ones this import wrote. spcIds cannot
                        // be null here, because foundCtrlPts is only non-empty when it was found.
                        List<ObjectId> ssAllIds = ssIds.GetObjectIds().ToList();

                        ObjectId[] ssnims = spcIds.GetObjectIds();
                        for (int el = 0; el < ssnims.Length; el++)
                        {
                            var ent = ssAllIds.IndexOf(ssnims[el]);
                            if (ent >= 0)
                            {
                                ssAllIds.RemoveAt(ent);
                            }
                        }

                        foreach (ObjectId element in ssAllIds)
                        {

                            BuildingControlPoint controlPt = new BuildingControlPoint();

                            if (controlPt.CreateBuildingControlPointFromBlk(element, doc, true))
                            {
                                originalCtrlPts.Add(controlPt);
                            }
                        }

                        if (originalCtrlPts.Count > 0)
                        {
                            // The pre-import points are passed as the first argument and the newly
                            // found blocks as the second.
                            DeviationReport(foundCtrlPts, originalCtrlPts);
                        }
                        else
                        {
                            System.Windows.Forms.DialogResult result2 = System.Windows.Forms.MessageBox.Show("Could not locate any new Control Points!");
                        }
                    }
                }
            }

            ed.WriteMessage("\nImport Control Completed !!!");

            docLock.Dispose();

            return;
        }

        /// <summary>
        /// For each point in newCPts, the points in origCPts are scanned in order, and the first
        /// one within 12 inches (converted to curDoc_ drawing units) in both X and Y adds one row.
        /// The break means each point in newCPts gives at most one row. Offsets are newCPts minus
        /// origCPts; in a feet drawing the factor is 1/12, so the limit is 1.
        /// </summary>
        public void DeviationReport(List<BuildingControlPoint> origCPts, List<BuildingControlPoint> newCPts)
        {
            //Create a list of lists of strings
            List<List<string>> myStrings = new List<List<string>>();

            //Add headers
            myStrings.Add(new string[] { "Orig Pt #", "New Pt #", "X Diff", "Y Diff" }.ToList());

            //Add Contents
            var scaleToInFeet = UnitsConverter.GetConversionFactor(UnitsValue.Inches, (UnitsValue)curDoc_.Database.Insunits);

            foreach (BuildingControlPoint newPt in newCPts)
            {
                foreach (BuildingControlPoint origPt in origCPts)
                {

                    double xVal = newPt.Location.X - origPt.Location.X;

                    double yVal = newPt.Location.Y - origPt.Location.Y;

                    // Both axes are tested separately, so this is a square window rather than a
                    // distance check. Offsets of (0.9, 0.9) feet pass even though their distance
                    // is about 1.27 feet.
                    if (Math.Abs(xVal) <= 12 * scaleToInFeet && Math.Abs(yVal) <= 12 * scaleToInFeet)
                    {
                        List<string> myString = new List<string>();

                        myString.Add(origPt.PointString);
                        myString.Add(newPt.PointString);
                        myString.Add(xVal.ToString());
                        myString.Add(yVal.ToString());

                        myStrings.Add(myString);

                        break;
                    }
                }

            }

            // The header row is always present, so a count of 1 means no pairs were found.
            if (myStrings.Count > 1)
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();

                String lastPath = This.Obj.GetLastFolderPath();
                if (lastPath != "")
                {
                    if (Directory.Exists(lastPath))
                    {
                        saveFileDialog1.InitialDirectory = lastPath;
                    }
                }
                saveFileDialog1.FileName = "Deviation_Report";

                if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    String outputFile = saveFileDialog1.FileName;
                    FileInfo fileInfo = new FileInfo(outputFile);
                    String extStr = fileInfo.Extension;

                    // A name with no extension gets ".xls" appended before the file is created.
                    if (extStr == "")
                    {
                        outputFile += ".xls";
                    }

                    // An existing file is deleted first. If the delete throws, the exception is
                    // shown and no report is written.
                    if (fileInfo.Exists)
                    {
                        try
                        {
                            fileInfo.Delete();
                        }
                        catch (SystemException ex)
                        {
                            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(ex.ToString());
                            return;
                        }
                    }

                    var excelPopulator = new ExcelPopulator();
                    var fullPath = excelPopulator.CreateExcelFileFromList(outputFile, myStrings);

                    // A null or empty path from CreateExcelFileFromList means the workbook was not
                    // created.
                    if (String.IsNullOrEmpty(fullPath))
                    {
                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("The excel file could not be created.");
                        return;
                    }
                    try
                    {
                        // Shell execution opens the file with whatever program is associated with
                        // its type; if that fails, only the path is shown.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fullPath) { UseShellExecute = true });
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show("Could not launch the report: \n" + fullPath);
                    }
                }
            }
            else
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("None of the original control points were within the tolerance range to make match the imported control points.");
            }
        }
    }
}
