using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows;
using DRADATOR.Model;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.Windows;
using System.Drawing;
using Autodesk.AutoCAD.Windows;
using Autodesk.Aec.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = System.Exception;
using Autodesk.AutoCAD.Colors;
using System.Reflection;
using Utils = JalreTec.Utils;


namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
    #region AddCivilPts

        #region GTPS_AddCivilPts
        [CommandMethod("GTPS_AddCivilPts", CommandFlags.NoMultiple)]
        public void AddCivilPts()
        {
            if (!ModuleSecurity.ConfigureComplete())
                return;

            string blockPath = path_;

            blockPath = Utils.path_Right(blockPath, 6);
            blockPath = Utils.fixEnviroText(Utils.FullPath(blockPath));
            blockPath = blockPath + "\\";
    
            // The user's UCS is saved here and set again at every exit after this point, so the
            // command can work in world coordinates and still leave the view as it found it.
            Matrix3d ucs = Utils.getUCS(curDoc_.Editor);
            // Civil point coordinates are world values, so the UCS is switched to world before any
            // block is placed.
            Matrix3d currentUCS = Utils.setUCStoWorld();
            Utils.setUCS(curDoc_.Editor, currentUCS);
    
            LocationPoint lPt = new LocationPoint();
            double angle = 0;
            
            Scale3d scale = new Scale3d(1);
            
            lPt.Scale = scale;
            lPt.pt_scaleFactor = 3;
    
            lPt.Layer = Utils.path_getLastFolder(Utils.curDocName());
    
            DocumentLock docLock = Utils.lockDoc(curDoc_);
            SelectionSet ss = Utils.SelectAllBlockRefs(curDoc_);
            List<Point3d> excludePts = new List<Point3d>();

            Transaction tr = curDoc_.Database.TransactionManager.StartTransaction();
            try
            {
                if (ss != null)
                {
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        try
                        {
                            BlockReference br = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
                            foreach (ObjectId attribId in br.AttributeCollection)
                            {
                                if (Utils.checkIfStringsEqual(Convert.ToString(((AttributeReference)tr.GetObject(attribId, OpenMode.ForRead)).Tag),
                                    "POINTNUMBER"))
                                {
                                    // One position per block is enough, so the attribute scan
                                    // stops at the first POINTNUMBER tag.
                                    excludePts.Add(br.Position);
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A bad entry in the selection is reported and skipped, so one
                            // unreadable block does not stop the scan of the rest.
                            Utils.WriteMessage(curDoc_.Editor, "\nError Occured:" + ex.ToString());
                        }
                    }
                }
                // This transaction only reads, so the commit changes nothing in the drawing; it
                // just closes the transaction cleanly before the prompts.
                tr.Commit();

            }
            finally
            {
                tr.Dispose();
            }
                string PointDesc = "Civil Point";
                int iResult = Utils.promptforChoice(
                "Use custom description, standard Description (Civil Point), or extract description from civil point?",
                "Point Description", new List<string> { "Custom", "Standard", "Extract" });

            // -1 means the prompt was cancelled; the document lock is released and the UCS restored
            // before returning so the drawing is not left locked. Choice 1 (Standard) keeps "Civil Point", and choice
            // 2 (Extract) reads each point's own description further down.
            switch (iResult)
            {
                case -1:
                    Utils.unlockDoc(docLock);
                    Utils.setUCS(curDoc_.Editor, ucs);
                    return;
                case 0:
                    PointDesc = Utils.promptForString("Enter custom Point description.", "Custom Point description", PointDesc);
                    break;
            }

            string PointType = "";

            PointTypeOptions txtBox = new PointTypeOptions();
            txtBox.txt_MaxWords = 20;
            txtBox.btn_Texts.AddRange(new List<string> { "Duct", "Pipe", "Sleeve", "Elec", "Wall", "ControlPoint" });
            txtBox.Text = "Select Point Type:";
            
            DialogResult result1 = txtBox.ShowDialog();
            // Closing the dialog without picking a button leaves selectedBtn_txt empty, which
            // cancels the command and restores the UCS. Only the first picked type is used.
            if (txtBox.selectedBtn_txt.Count == 0)
            {
                Utils.unlockDoc(docLock);
                Utils.setUCS(curDoc_.Editor, ucs);
                return;
            }
            else
            {
                PointType = Utils.List_getItem_str(txtBox.selectedBtn_txt, 0);
            }
            txtBox.Close();

            // The civil layer is created and locked if it is missing, then used as the layer for
            // every marker placed below.
            ObjectId geoId = InsertHelper.createRefGeoLayer_AndLockIfNone(curDoc_, "APL_Civil", Utils.GetCurPtRL(Utils.curDocName()));

            lPt.Layer = "APL_Civil";

            Editor editor = curDoc_.Editor;

            PromptSelectionResult selResult = null;

            // DXF code 0 filters by entity type, so only civil point objects can be picked.
            TypedValue[] acTypValAr = new TypedValue[] { 
                new TypedValue(0, "AECC_POINT,AECC_COGO_POINT")};
            SelectionFilter filter = new SelectionFilter(acTypValAr);

            PromptSelectionOptions pOptions = new PromptSelectionOptions();

            pOptions.AllowDuplicates = false;
            pOptions.AllowSubSelections = false;

            pOptions.MessageForAdding = "\nSelect Civil Points to add Location points to";

            selResult = editor.GetSelection(pOptions, filter);
            SelectionSet selBlRef = selResult.Value;
            bool selectAgain = true;
            dynamic adoc = Utils.GetAcadDoc();
            Point3d addPt = new Point3d();
            Scale3d prevScale = lPt.Scale;
            ErrorStatus es = ErrorStatus.OK;

            // The loop keeps prompting so the user can convert several batches in one run. It ends
            // on None or Cancel, or when the selection has no value.
            while (selBlRef != null && (selResult.Status == PromptStatus.OK || selResult.Status == PromptStatus.Keyword))
            {
                if (selResult.Status == PromptStatus.Keyword)
                {
                    // selectAgain is only false after a batch has been converted, so a keyword
                    // response at that point undoes the last step instead of starting over. The
                    // lock is released first so the queued command can run.
                    if (selectAgain == false)
                    {
                        Utils.unlockDoc(docLock);
                        curDoc_.SendStringToExecute("_Undo 1", true, false, false);
                        docLock = Utils.lockDoc(curDoc_);
                    
                    }
                }
                else
                {
                    int ptsAdded = 0;
                    List<DBPoint> civPts = new List<DBPoint>();
                    tr = curDoc_.TransactionManager.StartTransaction();
                    // Each batch is wrapped in its own undo mark, so one undo removes all the
                    // markers added in that batch.
                    adoc.StartUndoMark();

                    try
                    {
                        foreach (ObjectId id in selBlRef.GetObjectIds())
                        {
                            ObjectId ptId = id;
                            try
                            {
                                DBObject dbOb = tr.GetObject(id, OpenMode.ForRead);
                                // This branch handles objects that cast to Geo. Their values come
                                // from the entity's filed data rather than from named properties.
                                if (dbOb as Geo != null)
                                {
                                    GTP_Entity.EntFiler ent = new GTP_Entity.EntFiler();
                                    try
                                    {
                                        Autodesk.AutoCAD.DatabaseServices.Entity temp = (Autodesk.AutoCAD.DatabaseServices.Entity)tr.GetObject(id, OpenMode.ForRead);
                                        Utils.setEntPropfromEntDatabse(temp, ent);
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                    // The label is the integer at index 9 and the extracted
                                    // description is the string at index 4 of the filed data.
                                    lPt.PointNumber = Utils.getIntAtPosition(ent.entIntegers, 9);
                                    if (iResult == 2)
                                        lPt.PointDesc = Utils.List_getItem_str(ent.entStrings, 4);
                                    else
                                        lPt.PointDesc = PointDesc;
                                    // X is read from the first point's 'y' component and Y from
                                    // its 'x' component, so the filed values are swapped into
                                    // easting and northing order.
                                    lPt.Location = new Point3d(Utils.getPntValueAtPosition(ent.entPoints, 1, 'y'),
                                                                        Utils.getPntValueAtPosition(ent.entPoints, 1, 'x'),
                                                                        Utils.getPntValueAtPosition(ent.entPoints, 2, 'z'));
                                    addPt = lPt.Location;

                                    // Every point in this branch shows its coordinates in a dialog
                                    // that has to be acknowledged before placement.
                                    Utils.promptforChoice(lPt.Location.ToString(), "", new List<string> { "Ok" });

                                    // A point is skipped when its position matches an existing
                                    // marker, or one placed earlier in this run, so running the
                                    // command again does not duplicate markers.
                                    if (!Utils.list_contains(excludePts, addPt))
                                    {
                                        // The "ControlPoint" choice places a BuildingControlPoint
                                        // block with its X, Y and Z written as text. Every other
                                        // type places a LocationPoint block tagged with that type
                                        // and the source object's id.
                                        if (Utils.checkIfStringsEqual(PointType, "CONTROLPOINT"))
                                        {
                                            es = LocationPointJigger.CreateBuildingControlPoint(blockPath,
                                        "BuildingControlPoint", ref addPt, ref prevScale,
                                        lPt.PointDesc, lPt.Layer, lPt.Location.X.ToString(), lPt.Location.Y.ToString(),
                                        lPt.Location.Z.ToString(), Convert.ToString(lPt.pt_scaleFactor), angle, lPt.PointNumber);
                                        }
                                        else
                                        {
                                            es = LocationPointJigger.CreateLoacationPoit(blockPath,
                                       "LocationPoint", ref addPt, ref prevScale,
                                       lPt.PointDesc, lPt.Layer, PointType, lPt.pt_scaleFactor, angle, "", lPt.PointNumber, ptId.OldIdPtr.ToString());
                                        }
                                        // The first failed placement ends the whole command. The
                                        // lock is released and the UCS restored, but the current
                                        // transaction is disposed without a commit.
                                        if (es != ErrorStatus.OK)
                                        {
                                            Utils.WriteMessage(editor, "\nError placing LocationPoint block !!!");
                                            Utils.unlockDoc(docLock);
                                            Utils.setUCS(curDoc_.Editor, ucs);
                                            return;
                                        }
                                        else
                                        {
                                            ptsAdded++;
                                            // The new position is added to excludePts so a second
                                            // point at the same coordinates in this batch is not
                                            // placed twice.
                                            excludePts.Add(addPt);
                                        }
                                    }


                                }
                                else
                                {
                                    // Other civil point types are read by reflection through their
                                    // Northing, Easting, Elevation and PointNumber properties. Any
                                    // missing property or null value skips that point with
                                    // continue.
                                    try
                                    {
                                        var objType = dbOb.GetType();

                                        var objNorthing = objType.GetProperty("Northing");
                                        if (Utils.checkIfNull(objNorthing))
                                            continue;
                                        var objNorthing_PropertyValue = objNorthing.GetValue(dbOb);
                                        if (objNorthing_PropertyValue == null)
                                            continue;
                                        double pointNorthing = (double)objNorthing_PropertyValue;

                                        var objEasting = objType.GetProperty("Easting");
                                        if (Utils.checkIfNull(objEasting))
                                            continue;
                                        var objEasting_PropertyValue = objEasting.GetValue(dbOb);
                                        if (objEasting_PropertyValue == null)
                                            continue;
                                        double pointEaseting = (double)objEasting_PropertyValue;

                                        var objElevation = objType.GetProperty("Elevation");
                                        if (Utils.checkIfNull(objElevation))
                                            continue;
                                        var objElevation_PropertyValue = objElevation.GetValue(dbOb);
                                        if (objElevation_PropertyValue == null)
                                            continue;
                                        double pointEleveation = (double)objElevation_PropertyValue;

                                        var objPointNumber = objType.GetProperty("PointNumber");
                                        if (Utils.checkIfNull(objPointNumber))
                                            continue;
                                        var objPointNumber_PropertyValue = objPointNumber.GetValue(dbOb);
                                        if (objPointNumber_PropertyValue == null)
                                            continue;
                                        // The boxed value is unboxed directly to UInt32, so a
                                        // PointNumber of any other runtime type throws and the
                                        // point is skipped by the empty catch below.
                                        lPt.PointNumber = (UInt32) objPointNumber_PropertyValue;

                                        if (iResult == 2)
                                        {
                                            // RawDescription is only needed in Extract mode; when
                                            // it is missing, the point is skipped rather than
                                            // given the default text.
                                            var objRawDescription = objType.GetProperty("RawDescription");
                                            if (Utils.checkIfNull(objRawDescription))
                                                continue;
                                            var objRawDescription_PropertyValue = objRawDescription.GetValue(dbOb);
                                            if (objRawDescription_PropertyValue == null)
                                                continue;
                                            lPt.PointDesc = (string)objRawDescription_PropertyValue;
                                        }
                                        else
                                            lPt.PointDesc = PointDesc;

                                        // Easting becomes X and northing becomes Y, so a point at
                                        // N 5000, E 2000, elevation 10 is placed at (2000, 5000,
                                        // 10).
                                        lPt.Location = new Point3d(pointEaseting, pointNorthing, pointEleveation);

                                        addPt = lPt.Location;

                                        if (!Utils.list_contains(excludePts, addPt))
                                        {
                                            if (Utils.checkIfStringsEqual(PointType, "CONTROLPOINT"))
                                            {
                                                es = LocationPointJigger.CreateBuildingControlPoint(blockPath,
                                            "BuildingControlPoint", ref addPt, ref prevScale,
                                            lPt.PointDesc, lPt.Layer, lPt.Location.X.ToString(), lPt.Location.Y.ToString(),
                                            lPt.Location.Z.ToString(), Convert.ToString(lPt.pt_scaleFactor), angle, lPt.PointNumber);
                                            }
                                            else
                                            {
                                                es = LocationPointJigger.CreateLoacationPoit(blockPath,
                                           "LocationPoint", ref addPt, ref prevScale,
                                           lPt.PointDesc, lPt.Layer, PointType, lPt.pt_scaleFactor, angle, "", lPt.PointNumber, ptId.OldIdPtr.ToString());
                                            }
                                            
                                            
                                            
                                            if (es != ErrorStatus.OK)
                                            {
                                                Utils.WriteMessage(editor, "\nError placing LocationPoint block !!!");
                                                Utils.unlockDoc(docLock);
                                                Utils.setUCS(curDoc_.Editor, ucs);
                                                return;
                                            }
                                            else
                                            {
                                                ptsAdded++;
                                                excludePts.Add(addPt);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    { 
                                    }


                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        // Points that threw an exception were skipped without a message, so the
                        // count shows only the markers actually placed.
                        tr.Commit();
                        
                        DialogResult result = Utils.AlertBox(ptsAdded.ToString() + " Civil Points converted to Point Layout points.");
                    }
                    finally
                    {
                        tr.Dispose();
                    }
                    // After the first converted batch, a keyword response at the next prompt
                    // triggers the undo above.
                    selectAgain = false;
                    adoc.EndUndoMark();
                    Utils.regenAll(editor);
                }
                selResult = editor.GetSelection(pOptions, filter);
                if (selResult.Status == PromptStatus.None || selResult.Status == PromptStatus.Cancel)
                    break;
                selBlRef = selResult.Value;
            }
            // On a normal exit the lock and the saved UCS are restored here, the same as on the
            // early-return paths.
            Utils.unlockDoc(docLock);
            Utils.setUCS(curDoc_.Editor, ucs);
        }
        #endregion
    #endregion
    }
}
