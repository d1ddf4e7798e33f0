/*
 * Two AutoCAD commands bring surveyed points into the drawing and check them against
 * location-point blocks that are already there. GTPS_ImportPts locks the document and fills an
 * import dialog with stored northing and easting values and a list of candidate folders. It
 * converts the chosen points to drawing units, can map them out of a UCS, and matches them against
 * selected blocks by point number, description and location, asking once for each kind of conflict
 * how to resolve it. It inserts the points that remain and saves the two offsets back to the info
 * record. GTPS_ComparePts reads the selected blocks into BuildingControlPoint objects and gives
 * them to a comparison dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.ApplicationServices.Core;

using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using DialogResult = System.Windows.Forms.DialogResult;
using DRADATOR.Model;
using Hangers;


namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        /// <summary>
        /// Session commands run in the application context, which is why this method takes a
        /// document lock itself; the rest of the method only runs if the enterprise check passes.
        /// </summary>
        [CommandMethod("GTPS_ImportPts", CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void ImportPts()
        {
            // Without the enterprise module the command returns at once, before any dialog, lock
            // or transaction is created.
            if (!ModuleSecurity.DBEnterprise())
            {
                return;
            }

            Document acDoc = acApp.DocumentManager.MdiActiveDocument;

            string _acDocName = acDoc.Name;

            // This drops the last six characters of path_ and keeps only the final name segment in
            // upper case, plus a backslash. For example, "C:\A\Plugin123456" becomes "C:\A\Plugin"
            // and then "PLUGIN\". path_ must be at least six characters long, or Substring throws
            // before the lock is taken.
            string txtFileName = path_.Substring(0, path_.Length - 6);
            txtFileName = Path.GetFileName(txtFileName).ToUpper();

            txtFileName = txtFileName + "\\";

            // The command is registered with CommandFlags.Session, so the document must be locked
            // explicitly before the drawing is edited. The lock is released in the finally block,
            // on every path out of the command, including an escaping exception.
            DocumentLock docLock = acDoc.LockDocument();
            try
            {

            // The dialog gets the browser and the progress-bar runner. Everything it collects
            // (points, prefix, units, offsets, UCS) is read back from its properties after
            // ShowDialog returns OK.
            ImportDialogModel fImportPoints = new ImportDialogModel(m_browser, JalreTec.ProgressBarForm.Run);

            fImportPoints.Security = ModuleSecurity;

            fImportPoints.Doc = acDoc;

            // The drawing's INSUNITS value is passed as a raw integer. It can still be Undefined
            // here; that case is handled only after the dialog closes.
            fImportPoints.DrawingUnits = (int)acApp.DocumentManager.MdiActiveDocument.Database.Insunits;
            fImportPoints.CmdType = 0;

            // The reader supplies both the stored 3D info that seeds the offsets and the folder
            // paths. Its InfoRecord is later written back through AppUtils.SetAttributeValue and
            // Save.
            BlockDataReader h = new BlockDataReader(acDoc);
            Dictionary<string, double> reader = h.Get3DInfo();

            // Each key is checked on its own, so a record that holds only one of the two values
            // prefills only that field. An empty dictionary leaves both dialog fields at their
            // defaults.
            if (reader.Count > 0)
            {
                if (reader.ContainsKey(BlockDataReader.NORTHINGKEY))
                {
                    fImportPoints.northing = reader[BlockDataReader.NORTHINGKEY].ToString();
                }
                if (reader.ContainsKey(BlockDataReader.EASTINGKEY))
                {
                    fImportPoints.easting = reader[BlockDataReader.EASTINGKEY].ToString();
                }
            }

            h.LoadProjectFolder();
            h.LoadLastUsedFolder();
            h.LoadManualFolder();
            h.LoadBim360Folder();
            h.LoadFieldManagerFolder();
            h.LoadDefaultFolder();

            // The list alternates between each reader folder and the matching per-document folder
            // from AppUtils. The AppUtils entry is added, after normalising, only when it is not
            // null, so the list holds six to eleven entries in this fixed order.
            fImportPoints.FolderList.Add(h.ProjectFolder);
            if (AppUtils.ProjectLastUsedFolder(acApp.DocumentManager.MdiActiveDocument) != null)
            {
                fImportPoints.FolderList.Add(TextNormalizer.Normalize(AppUtils.ProjectLastUsedFolder(acApp.DocumentManager.MdiActiveDocument)));
            }
            fImportPoints.FolderList.Add(h.LastUsedFolder);
            if (AppUtils.LastUsedFolder(acApp.DocumentManager.MdiActiveDocument) != null)
            {
                fImportPoints.FolderList.Add(TextNormalizer.Normalize(AppUtils.LastUsedFolder(acApp.DocumentManager.MdiActiveDocument)));
            }
            fImportPoints.FolderList.Add(h.ManualFolder);
            if (AppUtils.ManualFolder(acApp.DocumentManager.MdiActiveDocument) != null)
            {
                fImportPoints.FolderList.Add(TextNormalizer.Normalize(AppUtils.ManualFolder(acApp.DocumentManager.MdiActiveDocument)));
            }
            fImportPoints.FolderList.Add(h.Bim360Folder);
            if (AppUtils.Bim360Folder(acApp.DocumentManager.MdiActiveDocument) != null)
            {
                fImportPoints.FolderList.Add(TextNormalizer.Normalize(AppUtils.Bim360Folder(acApp.DocumentManager.MdiActiveDocument)));
            }
            fImportPoints.FolderList.Add(h.FieldManagerFolder);
            if (AppUtils.FieldManagerFolder(acApp.DocumentManager.MdiActiveDocument) != null)
            {
                fImportPoints.FolderList.Add(TextNormalizer.Normalize(AppUtils.FieldManagerFolder(acApp.DocumentManager.MdiActiveDocument)));
            }
            fImportPoints.FolderList.Add(h.DefaultFolder);

            // The finished folder list also goes to the ribbon helper, so it must be complete
            // before this call.
            AppUtils.RibbonRowAddFolders(fImportPoints.FolderList);

            // Cancelling the dialog skips the whole import and the save of the offsets. Only the
            // finally block then runs to release the lock.
            if (fImportPoints.ShowDialog() == DialogResult.OK)
            {
                // When this flag is true, the Move resolution below shifts existing blocks only in
                // X and Y and keeps their elevation.
                var NewCoordSystem = fImportPoints.includeScaleFactor;

                double Translate_Coord_North_ = 6;
                // The parsed northing value is used later as a uniform block scale and is saved
                // back to the info record under the northing key.
                double.TryParse(fImportPoints.northing, out Translate_Coord_North_);

                double Translate_Coord_East_ = 10;
                // The parsed easting value is passed to both import routines and saved back under
                // the easting key.
                double.TryParse(fImportPoints.easting, out Translate_Coord_East_);


                string Prefix = fImportPoints.selectedPrefix;

                // A sketch block named after the chosen prefix is created before any point is
                // inserted. Points with no utility code are imported under this prefix.
                BlockInserter.CreateSketchBlock(acDoc, Prefix, AppUtils.ProjectColor(acApp.DocumentManager.MdiActiveDocument));

                bool error;

                string pointName = Prefix;

                //Collection to hold and organize import points before displaying
                List<BuildingControlPoint> FieldShots = fImportPoints.importPoints;

                string Unit_ = fImportPoints.Units;
                int unitChoice = fImportPoints.selectedUnit;

                // The selection is made later, inside the transaction, after every import point
                // has been converted and transformed. Comparisons against existing blocks are
                // therefore made in drawing coordinates.
                SelectionSet set = null;

                using (Transaction AcTrans = acApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    //Survey modifications to entire shoot
                    var conversionFactor = 1.0d;

                    Autodesk.AutoCAD.DatabaseServices.UnitsValue DWGUnit = acApp.DocumentManager.MdiActiveDocument.Database.Insunits;
                    // An undefined drawing unit makes the user pick one. If the answer is still
                    // Undefined, the transaction is aborted and the command returns. The using
                    // block disposes the transaction and the finally block still releases the
                    // lock.
                    if (DWGUnit == Autodesk.AutoCAD.DatabaseServices.UnitsValue.Undefined) { DWGUnit = BlockInserter.ShowUnitsDialog(); }
                    if (DWGUnit == Autodesk.AutoCAD.DatabaseServices.UnitsValue.Undefined) { AcTrans.Abort(); return; }
                    // unitChoice picks the source unit of the imported file: 1 feet, 2 inches, 3
                    // meters, 4 US survey feet. Any other value keeps the factor at 1.0, so the
                    // coordinates are used as read.
                    switch (unitChoice)
                    {
                        case 1:
                            // For example, if the file is in feet and the drawing is in inches, a
                            // factor of 12 turns an easting of 100 into 1200 drawing units.
                            conversionFactor = UnitsConverter.GetConversionFactor(Autodesk.AutoCAD.DatabaseServices.UnitsValue.Feet, DWGUnit);
                            break;
                        case 2:
                            conversionFactor = UnitsConverter.GetConversionFactor(Autodesk.AutoCAD.DatabaseServices.UnitsValue.Inches, DWGUnit);
                            break;
                        case 3:
                            conversionFactor = UnitsConverter.GetConversionFactor(Autodesk.AutoCAD.DatabaseServices.UnitsValue.Meters, DWGUnit);
                            break;
                        case 4:
                            // Like the other cases, this one converts to DWGUnit, so the fallback
                            // for an undefined drawing unit is used here too.
                            conversionFactor = UnitsConverter.GetConversionFactor(Autodesk.AutoCAD.DatabaseServices.UnitsValue.USSurveyFeet, DWGUnit);
                            break;

                    }

                    // The product is formed in decimal and then turned back into double, so the
                    // scaled easting, northing and elevation carry no binary rounding from the
                    // multiply. Easting goes to X and northing to Y.
                    foreach (BuildingControlPoint ObjPt in FieldShots)
                    {
                        Point2d reference = new Point2d((double)((decimal)ObjPt.Easting * (decimal)conversionFactor), (double)((decimal)ObjPt.Northing * (decimal)conversionFactor));
                        ObjPt.Location = new Point3d(reference.X, reference.Y, (double)((decimal)ObjPt.Elevation * (decimal)conversionFactor));
                    }

                    // The UCS matrix is applied only when the dialog provides one and the
                    // Coordinates choice is "World". Its inverse maps every converted point, so
                    // all later location comparisons use the transformed points.
                    if (fImportPoints.UCS != null)
                    {
                        if (fImportPoints.Coordinates.Equals("World"))
                        {
                            Matrix3d MatInput = (Matrix3d)fImportPoints.UCS;
                            MatInput = MatInput.Inverse();
                            foreach (BuildingControlPoint ObjPt in FieldShots)
                            {
                                Point3d pt = ObjPt.Location;
                                ObjPt.Location = pt.TransformBy(MatInput);
                            }
                        }
                    }

                    // Only blocks the user selects here are compared. A null set skips matching
                    // entirely, and every import point goes on to insertion.
                    set = SelectionProvider.SelectLocationPoints(acApp.DocumentManager.MdiActiveDocument);


                    if (set != null)
                    {
                        // These three codes each remember one answer for the rest of the command:
                        // 0 means not asked yet, then 1 Skip, 2 Move, Rename or Renumber, and 3
                        // Import. Each kind of conflict is therefore prompted at most once.
                        int skip_ = 0;
                        int difloc_ = 0;
                        int skip2_ = 0;

                        // Each block is handled inside its own try. A failure on one block is
                        // reported and the loop goes on with the next, and changes already made to
                        // earlier blocks stay in the open transaction.
                        foreach (ObjectId Point in set.GetObjectIds())
                        {
                            try
                            {
                                // The hard cast throws for any selected object that is not a block
                                // reference. The catch below turns that into a message.
                                BlockReference AttRef = (BlockReference)AcTrans.GetObject(Point, OpenMode.ForRead);

                                foreach (ObjectId Att in AttRef.AttributeCollection)
                                {
                                    AttributeReference AttInfo = (AttributeReference)AcTrans.GetObject(Att, OpenMode.ForRead);

                                    // Only the POINTNUMBER attribute starts a comparison. The
                                    // break at the end of this branch stops the attribute loop
                                    // after it, so each block is compared once.
                                    if (AttInfo.Tag.ToUpper() == "POINTNUMBER")
                                    {
                                        //read as existing point
                                        LocationPoint ExistPoint = new LocationPoint();

                                        // The block is read again as a LocationPoint to get its
                                        // number, description and location. The returned flag is
                                        // not checked before these values are compared.
                                        error = ExistPoint.CreateLocationPointFromBlk(Point, acDoc, true);

                                        // The search stops at the first import point whose number
                                        // matches or whose location matches, so each existing
                                        // block settles at most one import point. Removing at n is
                                        // safe because every removal is followed by a break.
                                        for (int n = 0; n < FieldShots.Count; n++)
                                        {
                                            if (ExistPoint.PointNumber == FieldShots[n].PointNumber)
                                            {
                                                // Descriptions are compared without regard to case,
                                                // and an import point with an empty description
                                                // counts as matching any existing one.
                                                if (ExistPoint.PointDesc.ToUpper() == FieldShots[n].PointDesc.ToUpper() || string.IsNullOrEmpty(FieldShots[n].PointDesc))
                                                {
                                                    // When number, description and location all agree,
                                                    // the import point is dropped without any prompt.
                                                    if (ExistPoint.Location == FieldShots[n].Location)
                                                    {
                                                        //items have the same number, description and location, so the import point is not needed
                                                        FieldShots.RemoveAt(n);
                                                        break;
                                                    }

                                                    //items have the same number and apparently the same desciption, but the locations are different
                                                    if (skip_ == 0)
                                                    {
                                                        var KeyPOpts = new PromptKeywordOptions("\nOne of your import items has the same Number and Description, but different location, than an existing point in your file.  Would you like to SKIP the import point, MOVE the existing item to the import point location, or IMPORT the point anyways?  Your answer will be used for all other import points with the same issue.");
                                                        KeyPOpts.Keywords.Add("Skip");
                                                        KeyPOpts.Keywords.Add("Move");
                                                        KeyPOpts.Keywords.Add("Import");
                                                        KeyPOpts.AllowNone = false;
                                                        PromptResult SkipThese = acDoc.Editor.GetKeywords(KeyPOpts);

                                                        // Any answer other than Skip or Move sets 3. That
                                                        // case removes nothing, so the import point stays in
                                                        // the list and is inserted as a second point.
                                                        if (SkipThese.StringResult == "Skip")
                                                        {
                                                            skip_ = 1;
                                                        }
                                                        else if (SkipThese.StringResult == "Move")
                                                        {
                                                            skip_ = 2;
                                                        }
                                                        else
                                                        {
                                                            skip_ = 3;
                                                        }
                                                    }

                                                    // The remembered answer is applied to this pair and
                                                    // to every later pair with the same number and
                                                    // description but a different location.
                                                    if (skip_ == 1)
                                                    {
                                                        //skip this point
                                                        FieldShots.RemoveAt(n);
                                                    }
                                                    else if (skip_ == 2)
                                                    {
                                                        //move the existing point to the coordinates of the import point
                                                        AttRef.UpgradeOpen();
                                                        // Example: import at (105, 210, 12) and existing at
                                                        // (100, 200, 10) gives a displacement of (5, 10, 2),
                                                        // or (5, 10, 0) when includeScaleFactor is set.
                                                        double dz = !NewCoordSystem ? (FieldShots[n].Location.Z - ExistPoint.Location.Z) : 0d;
                                                        Vector3d v = new Vector3d((FieldShots[n].Location.X - ExistPoint.Location.X), (FieldShots[n].Location.Y - ExistPoint.Location.Y), dz);
                                                        // The whole block reference is displaced, and its
                                                        // attribute references move with it. The block is
                                                        // opened for write only for this one transform.
                                                        AttRef.TransformBy(Matrix3d.Displacement(v));
                                                        AttRef.DowngradeOpen();

                                                        //remove this item from the import list
                                                        FieldShots.RemoveAt(n);
                                                    }
                                                    // This break ends the search for this block whatever
                                                    // was chosen, including Import.
                                                    break;
                                                }

                                                // This point is reached when the numbers match but
                                                // the descriptions differ. Only an identical
                                                // location counts as a conflict; a differing
                                                // number-matched point with another location is left
                                                // alone and stays in the import list.
                                                if (ExistPoint.Location == FieldShots[n].Location)
                                                {
                                                    //items have the same number and location, but a different description
                                                    if (difloc_ == 0)
                                                    {
                                                        var KeyPOpts2 = new PromptKeywordOptions("\nOne of your import items has the same Number and Location, but different Description, than an existing point in your file.  Would you like to SKIP the import point, RENAME the existing item to the import point description, or IMPORT the point anyways?  Your answer will be used for all other import points with the same issue.");
                                                        KeyPOpts2.Keywords.Add("Skip");
                                                        KeyPOpts2.Keywords.Add("Rename");
                                                        KeyPOpts2.Keywords.Add("Import");
                                                        KeyPOpts2.AllowNone = false;
                                                        PromptResult SkipThese2 = acDoc.Editor.GetKeywords(KeyPOpts2);


                                                        // As with the first prompt, any answer other than
                                                        // Skip or Rename sets 3, which keeps the import
                                                        // point.
                                                        if (SkipThese2.StringResult == "Skip")
                                                        {
                                                            difloc_ = 1;
                                                        }
                                                        else if (SkipThese2.StringResult == "Rename")
                                                        {
                                                            difloc_ = 2;
                                                        }
                                                        else
                                                        {
                                                            difloc_ = 3;
                                                        }
                                                    }

                                                    if (difloc_ == 1)
                                                    {
                                                        //skip this point
                                                        FieldShots.RemoveAt(n);
                                                    }
                                                    else if (difloc_ == 2)
                                                    {
                                                        //rename the existing point to the description of the import point
                                                        foreach (ObjectId Att2 in AttRef.AttributeCollection)
                                                        {
                                                            AttributeReference AttInfo2 = AcTrans.GetObject(Att2, OpenMode.ForRead) as AttributeReference;
                                                            if (AttInfo2 != null)
                                                            {
                                                                if (AttInfo2.Tag.ToUpper() == "DESC")
                                                                {
                                                                    AttInfo2.UpgradeOpen();
                                                                    // The description is written exactly as imported,
                                                                    // without changing its case.
                                                                    AttInfo2.TextString = FieldShots[n].PointDesc;
                                                                    AttInfo2.DowngradeOpen();

                                                                    FieldShots.RemoveAt(n);
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }
                                            }
                                            else if (ExistPoint.Location == FieldShots[n].Location)
                                            {
                                                //items have the same location, but a different number
                                                if (skip2_ == 0)
                                                {
                                                    var KeyPOpts3 = new PromptKeywordOptions("\nOne of your import items has a different Number, but same location, as an existing point in your file.  Would you like to SKIP the import point, RENUMBER the existing item to the import point number and description, or IMPORT the point anyways?  Your answer will be used for all other import points with the same issue.");
                                                    KeyPOpts3.Keywords.Add("Skip");
                                                    KeyPOpts3.Keywords.Add("Renumber");
                                                    KeyPOpts3.Keywords.Add("Import");
                                                    KeyPOpts3.AllowNone = false;
                                                    PromptResult SkipThese3 = acDoc.Editor.GetKeywords(KeyPOpts3);

                                                    if (SkipThese3.StringResult == "Skip")
                                                    {
                                                        skip2_ = 1;
                                                    }
                                                    else if (SkipThese3.StringResult == "Renumber")
                                                    {
                                                        skip2_ = 2;
                                                    }
                                                    else
                                                    {
                                                        skip2_ = 3;
                                                    }
                                                }

                                                // Skip removes the import point. Renumber rewrites
                                                // the existing block's number and description with
                                                // the import values and then removes the import
                                                // point. Import leaves both in place.
                                                if (skip2_ == 1)
                                                {
                                                    //skip this point
                                                    FieldShots.RemoveAt(n);
                                                }
                                                else if (skip2_ == 2)
                                                {
                                                    //rename the existing point to the same number of the import point
                                                    AttInfo.UpgradeOpen();
                                                    // AttInfo is the POINTNUMBER attribute that started
                                                    // this comparison, so the new number goes straight
                                                    // into it.
                                                    AttInfo.TextString = FieldShots[n].PointString;
                                                    AttInfo.DowngradeOpen();

                                                    // Unlike the Rename branch, the import point here is
                                                    // removed after the DESC search whether or not a
                                                    // DESC attribute was found.
                                                    foreach (ObjectId Att2 in AttRef.AttributeCollection)
                                                    {
                                                        AttributeReference AttInfo2 = AcTrans.GetObject(Att2, OpenMode.ForRead) as AttributeReference;
                                                        if (AttInfo2 != null)
                                                        {
                                                            if (AttInfo2.Tag.ToUpper() == "DESC")
                                                            {
                                                                AttInfo2.UpgradeOpen();
                                                                AttInfo2.TextString = FieldShots[n].PointDesc;
                                                                AttInfo2.DowngradeOpen();
                                                                break;
                                                            }
                                                        }
                                                    }

                                                    //remove this item from the import list
                                                    FieldShots.RemoveAt(n);
                                                }
                                                // This break ends the search at the first import
                                                // point with the same location.
                                                break;
                                            }
                                        }
                                        // Breaking here means any later POINTNUMBER attribute on
                                        // the same block is ignored.
                                        break;
                                    }
                                }
                            }
                            catch (System.Exception Ess)
                            {
                                // The message gives only the exception text, not which block
                                // failed.
                                acDoc.Editor.WriteMessage("\nError Occured:" + Ess.Message);
                            }
                        }
                    }

                    //do the update
                    if (FieldShots.Count > 0)
                    {
                        // The uniform scale for every inserted point comes from the northing
                        // value, not from the unit conversion.
                        Scale3d scale_ = new Scale3d(Translate_Coord_North_);
                        PromptKeywordOptions opt = new PromptKeywordOptions("\nSelect what type of Location points these should be imported as.");

                        opt.Keywords.Add("Duct");
                        opt.Keywords.Add("Pipe");
                        opt.Keywords.Add("Sleeve");
                        opt.Keywords.Add("Elec");
                        opt.Keywords.Add("Wall");
                        opt.Keywords.Add("Controlpoint");

                        opt.AllowNone = false;
                        // A cancelled type prompt skips every insertion but still reaches Commit,
                        // so moves, renames and renumbers made above are kept.
                        PromptResult prtype = acDoc.Editor.GetKeywords(opt);
                        if (prtype.Status == PromptStatus.OK || prtype.Status == PromptStatus.Keyword)
                        {
                            // The choice is upper-cased. CONTROLPOINT uses the
                            // BuildingControlPoint routine, and every other choice is passed as
                            // the type name to the LocationPoint routine.
                            var General = prtype.StringResult.ToUpper();

                            string PType_ = "";
                            string customProperty = "";

                            foreach (BuildingControlPoint Pt in FieldShots)
                            {
                                // Every inserted point gets a fixed text height of 2, whatever the
                                // drawing units.
                                Pt.TextHeight = 2d;
                                Point3d pt = Pt.Location;
                                // A missing utility code or a code of "0" falls back to the dialog
                                // prefix, which was created as a sketch block earlier. Any other
                                // code becomes the block type.
                                if (string.IsNullOrEmpty(Pt.UtilityCode) || Pt.UtilityCode == "0")
                                {
                                    PType_ = pointName;
                                }
                                else
                                {
                                    if (Pt.UtilityCode.Equals(customProperty))
                                    {
                                        BlockInserter.CreateSketchBlock(acDoc, Pt.UtilityCode, AppUtils.ProjectColor(acApp.DocumentManager.MdiActiveDocument));
                                    }
                                    // The utility code is passed to the importer as the type name
                                    // for this point.
                                    PType_ = Pt.UtilityCode;
                                }

                                ErrorStatus importerr = new ErrorStatus();
                                if (General == "CONTROLPOINT")
                                {
                                    // pt and scale_ are passed by reference, so the routine
                                    // receives the converted location and the shared scale.
                                    // Northing, easting and elevation go in as text, and the
                                    // description is upper-cased.
                                    importerr = PointImporter.ImportBuildingCPViaLDDecoratorAndOldStyleLocationPoints(txtFileName, "BuildingControlPoint", ref pt, ref scale_, PType_, Pt.PointString, Pt.Northing.ToString(), Pt.Easting.ToString(), Pt.Elevation.ToString(), Pt.PointDesc.ToUpper(), Translate_Coord_East_, Pt.Angle);
                                }
                                else
                                {
                                    // The description is passed as imported, and the keyword
                                    // chosen above is passed as the point type.
                                    importerr = PointImportExport.ImportAcadBlockViaPointRecord(txtFileName, "LocationPoint", ref pt, ref scale_, PType_, Pt.PointString, General, Pt.PointDesc, Translate_Coord_East_, "", Pt.Angle, "");
                                }

                                // A failed insert shows a modal message for that point and the
                                // loop goes on, so several failures give several message boxes.
                                if (importerr != ErrorStatus.OK)
                                {
                                    MessageBox.Show("Error importing point " + Pt.PointString + " !!!");
                                }
                            }

                            acDoc.Editor.WriteMessage("\nImport Completed !!!");
                        }
                        else
                        {
                            acDoc.Editor.WriteMessage("\nImport Cancelled!!!");
                        }
                    }
                    else
                    {
                        // When every import point was matched, skipped or resolved, nothing is
                        // inserted, but the changes to existing blocks are still committed.
                        acDoc.Editor.WriteMessage("\nImport Completed !!!");
                    }

                    // Commit saves both the changes to existing blocks and the inserted points in
                    // one step.
                    AcTrans.Commit();
                    //clear the field shots list
                    FieldShots.Clear();
                }//end using db

                // The offsets are written under the same keys that were read at the start and then
                // saved. This happens after the transaction has closed but while the document lock
                // is still held.
                AppUtils.SetAttributeValue(h.InfoRecord, BlockDataReader.NORTHINGKEY, Translate_Coord_North_);
                AppUtils.SetAttributeValue(h.InfoRecord, BlockDataReader.EASTINGKEY, Translate_Coord_East_);
                h.Save();
            }
            }
            finally
            {
                // Releasing the lock here covers the early return on undefined units, the
                // cancelled dialog and any exception that leaves the command.
                docLock.Dispose();
            }
        }

        /// <summary>
        /// This command has no Session flag and so runs in the document context, where AutoCAD
        /// locks the document itself; no explicit lock is taken.
        /// </summary>
        [CommandMethod("GTPS_ComparePts", CommandFlags.NoBlockEditor)]
        public static void ComparePts()
        {
            if (!ModuleSecurity.DBEnterprise())
            {
                return;
            }

            Document acDoc = acApp.DocumentManager.MdiActiveDocument;

            ComparisonOptions fCompare = new ComparisonOptions(m_browser);

            fCompare.SecurityModule = ModuleSecurity;

            // Units are settled before any selection. If the units are still undefined after the
            // dialog, the command ends without asking for points.
            Autodesk.AutoCAD.DatabaseServices.UnitsValue DWGUnit = acApp.DocumentManager.MdiActiveDocument.Database.Insunits;
            if (DWGUnit == Autodesk.AutoCAD.DatabaseServices.UnitsValue.Undefined) { DWGUnit = BlockInserter.ShowUnitsDialog(); }
            if (DWGUnit == Autodesk.AutoCAD.DatabaseServices.UnitsValue.Undefined) { return; }
            fCompare.UnitValue = (int)DWGUnit;

            fCompare.project = acDoc.Name;

            //Collection to hold and organize existing points
            List<BuildingControlPoint> ExistingPoints = new List<BuildingControlPoint>();


            SelectionSet set = null;
            // An empty or null selection skips the transaction, and the code falls through to the
            // "no existing points" message.
            set = SelectionProvider.SelectLocationPoints(acDoc);

            if (set != null && set.Count > 0)
            {
                // The transaction only reads blocks. It is committed when the reads succeed and
                // aborted when any read throws.
                using (Transaction AcTrans = acDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (ObjectId Point in set.GetObjectIds())
                        {
                            //read as existing point

                            BuildingControlPoint ExistPoint = new BuildingControlPoint();

                            // Only blocks that convert successfully are kept. Others are passed
                            // over silently, so the count can be lower than the selection.
                            if (ExistPoint.CreateBuildingControlPointFromBlk(Point, acDoc, false))
                            {
                                ExistingPoints.Add(ExistPoint);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        // One exception throws away all points gathered so far and ends the
                        // command without showing the dialog or any message.
                        AcTrans.Abort();
                        return;
                    }

                    AcTrans.Commit();
                }
            }

            if (ExistingPoints.Count > 0)
            {
                // The dialog gets the collected points and does all the comparing itself. This
                // method takes no result back from ShowDialog.
                fCompare.existingPoints = ExistingPoints;
                fCompare.ShowDialog();
            }
            else
            {
                // With nothing to compare, the unused dialog is disposed before the user is told
                // why nothing happened.
                fCompare.Dispose();
                DialogResult dResult = MessageBox.Show("No existing points were found in the drawing to compare against.");
            }
        }
    }
}
