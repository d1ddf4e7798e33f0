/*
 * Provides three AutoCAD commands that work on surveying point block inserts, and each one returns
 * at once unless ModuleSecurity.HasModelSetup passes. The show/hide command flips the description
 * attribute's visibility in a block definition and copies the new state onto matching attribute
 * references in the pickfirst set. The tagging command keeps prompting for inserts and adds a
 * multileader at each valid point, labelled with the point's Z value. The selection command
 * gathers hanger blocks and/or inserts carrying a POINTNUMBER attribute from the whole drawing and
 * leaves them selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using DRADATOR.Model;
using Autodesk.AutoCAD.LayerManager;
using System.Collections;
using System.Reflection;
using Hangers;

namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        /// <summary>
        /// Only one definition is changed per run: LocationPoint is checked first, and
        /// BuildingControlPoint is looked at only when no LocationPoint block exists. Within the
        /// chosen definition, only the first attribute definition with the matching tag is flipped.
        /// </summary>
        [CommandMethod("GTPS_ShowHideDesc", CommandFlags.Session)]
        public void DescShowHideVALRELIO()
        {
            if (!ModuleSecurity.HasModelSetup()) return;

            Database acCurDb = curDoc_.Database;
            // Stays null when neither block exists or no attribute definition has the expected
            // tag, and in that case no reference is touched.
            bool? visFlag = null;
            // With CommandFlags.Session the command runs in the application context, so the
            // document must be locked by hand before the transaction can write to it.
            DocumentLock mLock = curDoc_.LockDocument();
            using (Transaction acTrans = curDoc_.Database.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl = (BlockTable)acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);

                // Check to see if the LocationPoint block is defined
                if (acBlkTbl.Has("LocationPoint"))
                {
                    // The enumerator walks every entity in the block definition, so the DXF name
                    // test below skips anything that is not an attribute definition.
                    BlockTableRecordEnumerator iter = ((BlockTableRecord)acTrans.GetObject(acBlkTbl["LocationPoint"], OpenMode.ForRead)).GetEnumerator();
                    
                    // Iterate the block definition to find the ATTDEF that DESC needs to be toggled on
                    while (iter.MoveNext())
                    {
                        ObjectId pId = iter.Current;
                        if (pId.ObjectClass.DxfName == "ATTDEF")
                        {
                            Autodesk.AutoCAD.DatabaseServices.AttributeDefinition pAtt = (Autodesk.AutoCAD.DatabaseServices.AttributeDefinition)acTrans.GetObject(pId, OpenMode.ForRead);

                            if (pAtt != null)
                            {
                                if (pAtt.Tag == "DESC")
                                {
                                    pAtt.UpgradeOpen();

                                    // The new state is the opposite of the definition's current
                                    // state: a visible DESC (Invisible false) gives visFlag true
                                    // and becomes hidden.
                                    visFlag = !pAtt.Invisible;

                                    pAtt.Invisible = (bool)visFlag;

                                    // The transaction already tracks this object, so the loop ends
                                    // here once the single match has been changed.
                                    pAtt.Dispose();

                                    break;
                                }
                            }
                        }
                    }
                }
                // Check to see if the BuildingControlPoint block is defined
                else if (acBlkTbl.Has("BuildingControlPoint"))
                {
                    BlockTableRecordEnumerator iter = ((BlockTableRecord)acTrans.GetObject(acBlkTbl["BuildingControlPoint"], OpenMode.ForRead)).GetEnumerator();

                    // Iterate the block definition to find the ATTDEF that DESC needs to be toggled on
                    while (iter.MoveNext())
                    {
                        ObjectId pId = iter.Current;
                        if (pId.ObjectClass.DxfName == "ATTDEF")
                        {
                            Autodesk.AutoCAD.DatabaseServices.AttributeDefinition pAtt = (Autodesk.AutoCAD.DatabaseServices.AttributeDefinition)acTrans.GetObject(pId, OpenMode.ForRead);

                            if (pAtt != null)
                            {
                                if (pAtt.Tag == "DESCRIPTION")
                                {
                                    pAtt.UpgradeOpen();

                                    visFlag = !pAtt.Invisible;

                                    pAtt.Invisible = (bool)visFlag;

                                    pAtt.Dispose();

                                    break;
                                }
                            }
                        }
                    }
                }

                // with the block definition changed, all instances need to be updated.
                if (visFlag != null)
                {
                    BlockReference pRef;
                    // Existing attribute references keep their own Invisible value when the
                    // definition changes, so each selected insert is updated here with the same
                    // flag. Inserts outside the pickfirst set keep their old visibility.
                    SelectionSet pSet = curDoc_.GetPickSet();
                    if(pSet != null)
                    {
                        foreach (ObjectId pId in pSet.GetObjectIds())
                        {
                            // Anything in the pickfirst set other than a block reference is
                            // skipped.
                            pRef = acTrans.GetObject(pId, OpenMode.ForRead) as BlockReference;
                            if (pRef == null) continue;
                            // Iterate the Block attributes to find the one we're toggling
                            IEnumerator atRef = pRef.AttributeCollection.GetEnumerator();
                            while (atRef.MoveNext())
                            {
                                ObjectId aId = (ObjectId)atRef.Current;
                                // Either tag is accepted on each reference, so the same pass
                                // covers both block types no matter which definition was flipped.
                                AttributeReference pAttRef = (AttributeReference)acTrans.GetObject(aId, OpenMode.ForRead);

                                // the attribute id handles whether this is a locpt or bldgcpt
                                if (pAttRef.Tag.CompareTo("DESC") == 0 || pAttRef.Tag.CompareTo("DESCRIPTION") == 0)
                                {
                                    pAttRef.UpgradeOpen();

                                    pAttRef.Invisible = (bool)visFlag;

                                    pAttRef.Dispose();

                                    break;
                                }
                            }
                            // this should be last so that it is redrawn properly
                            pRef.RecordGraphicsModified(true);
                        }
                    }
                }

                // Commits before the lock is released, so the changes are written while the
                // document is still locked.
                acTrans.Commit();

                mLock.Dispose();
            }
        }
        /// <summary>
        /// Command that tags a new Elevation note from the existing Location Points selected by the user.
        /// </summary>
        [CommandMethod("GTPS_TagElev", CommandFlags.Session)]
        public void TagElevations()
        {
            if (!ModuleSecurity.HasModelSetup()) return;

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // This COM document object is called through reflection only to start and end an undo
            // mark, so all leaders made from one selection are undone as a single step.
            object acadApp = doc.GetAcadDocument();

            //Start a selection
            PromptSelectionResult selres = null;
            // The filter only lets block inserts through, so every selected id can be opened as a
            // BlockReference.
            SelectionFilter acSelFtr = new SelectionFilter(
                                       new TypedValue[] { new TypedValue((int)DxfCode.Start, "INSERT") });
            PromptSelectionOptions pSelOpts = new PromptSelectionOptions();
            pSelOpts.MessageForAdding = "\nSelect Location Points to tag";
            selres = doc.Editor.GetSelection(pSelOpts, acSelFtr);

            SelectionSet acSSet = selres.Value;
            // An empty or failed first selection ends the command before the document is locked.
            if (acSSet == null || acSSet.Count < 1) return;

            DocumentLock mLock = doc.LockDocument();

            // The first pass handles the initial selection, and later passes handle each new
            // selection made at the prompt near the bottom of the loop.
            do
            {
                if (selres.Status == PromptStatus.OK)
                {
                    //Add each selected Point to a list
                    List<LocationPoint> pts = new List<LocationPoint>();
                    Database pCurDb = doc.Database;
                    using (Transaction acTrans = pCurDb.TransactionManager.StartTransaction())
                    {
                        foreach (ObjectId pId in acSSet.GetObjectIds())
                        {
                            try
                            {
                                // An insert counts as a point only if it has a POINTNUMBER
                                // attribute and CreateLocationPointFromBlk returns true. Otherwise
                                // nothing is added for it, and any exception is written to the
                                // command line so the other inserts are still processed.
                                LocationPoint pt = new LocationPoint();
                                BlockReference br = acTrans.GetObject(pId, OpenMode.ForRead) as BlockReference;
                                IEnumerator atRef = br.AttributeCollection.GetEnumerator();
                                while (atRef.MoveNext())
                                {
                                    ObjectId aId = (ObjectId)atRef.Current;
                                    AttributeReference pAttRef = acTrans.GetObject(aId, OpenMode.ForRead) as AttributeReference;

                                    if (pAttRef.Tag.CompareTo("POINTNUMBER") == 0)
                                    {
                                        if(!pt.CreateLocationPointFromBlk(pId, doc, false))
                                        {
                                            break;
                                        }
                                        pts.Add(pt);
                                        break;
                                    }
                                }
                            }
                            catch (System.Exception ex)
                            {
                                doc.Editor.WriteMessage("\nError Occured:" + ex.ToString());
                            }
                        }
                        // This first transaction only reads; the leaders are created in a separate
                        // transaction after the points are collected.
                        acTrans.Commit();
                    }

                    if (pts.Count == 0)
                    {
                        MessageBox.Show("No valid Location points found");
                    }
                    else
                    {
                        // Mark the Begining line of an ExcecuteMethod Command for the Undo function
                        acadApp.GetType().InvokeMember("StartUndoMark", BindingFlags.InvokeMethod, null, acadApp, null);

                        int count = pts.Count;
                        using (Transaction acTrans = pCurDb.TransactionManager.StartTransaction())
                        {
                            BlockTable acBlkTbl;
                            BlockTableRecord acBlkTblRec;
                            acBlkTbl = acTrans.GetObject(pCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                            acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                            OpenMode.ForWrite) as BlockTableRecord;
                            for (int i = 0; i < count; i++)
                            {
                                Point3d ptTo = pts[i].Location;
                                // The leader runs from the point to a spot one unit up and right
                                // at the same Z. For example, a point at (10, 20, 5) gives an end
                                // at (11, 21, 5) and the text "5".
                                Point3d ptOrig = new Point3d(ptTo.X + 1, ptTo.Y + 1, ptTo.Z); 

                                // The label is the raw Z value from double.ToString with no
                                // rounding, so 5.25 shows as "5.25".
                                string txt = ptTo.Z.ToString();

                                MLeader ml = new MLeader();
                                
                                ml.SetDatabaseDefaults();
                                // A leader cluster is added first, and then a line is added inside
                                // it; ld and ln are the indexes the vertex and dogleg calls need.
                                int ld = ml.AddLeader();
                                
                                //the leader needs 2 vertexes, where to start and where to end
                                int ln = ml.AddLeaderLine(ld);
                                ml.SetFirstVertex(ln, ptTo);
                                ml.SetLastVertex(ln, ptOrig);

                                //At this point the leader exists with a line, but no text yet.

                                //set the text on the MLeader
                                MText mtext = new MText();
                                mtext.Contents = txt;

                                // Force the attachment on the correct side based on the leader position
                                double attU = 1.0;
                                // The dogleg points toward the side the leader end lies on, taken
                                // from the sign of the X component. With the fixed +1 X offset
                                // above, the dot product is 1, so attU stays 1.0.
                                Vector3d norm = ptOrig - ptTo;
                                if (norm.DotProduct(Vector3d.XAxis) < 0)
                                {
                                    attU = -1.0;
                                }

                                ml.SetDogleg(ld, new Vector3d(attU, 0, 0));

                                ml.MText = mtext;

                                // Appending to model space and then registering with the
                                // transaction is what makes the leader persist when the commit
                                // runs.
                                ObjectId modId = acBlkTblRec.AppendEntity(ml);

                                acTrans.AddNewlyCreatedDBObject(ml, true);
                            }


                            acTrans.Commit();
                        }

                        // Mark the End line of an ExcecuteMethod Command for the Undo function
                        object cnt = acadApp.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, acadApp, null);
                    }
                }
                // Restart the selection for any additional, but DO NOT RESTART IF THE USER ESCAPES 
                selres = doc.Editor.GetSelection(pSelOpts, acSelFtr);
                // Escape (Cancel) or an empty answer (None) ends the loop. A null set also ends
                // it, and otherwise the loop repeats for OK or Keyword.
                if (selres.Status == PromptStatus.None)
                {
                    //There are no objects in the selection set
                    break;
                }
                else if (selres.Status == PromptStatus.Cancel)
                {
                    //the process was canceled DO NOT RESTART
                    break;
                }
                acSSet = selres.Value;
                if (acSSet == null) break;

            } while (selres.Status == PromptStatus.OK || selres.Status == PromptStatus.Keyword);
            // The lock is held across every prompt and pass of the loop and is released only here.
            mLock.Dispose();
            return;
        }

        /// <summary>
        /// The Redraw flag lets the implied selection made at the end remain the active selection
        /// after the command finishes.
        /// </summary>
        [CommandMethod("GTPS_SelLocPts", CommandFlags.Session | CommandFlags.Redraw)]
        public void SelectLocationPts()
        {
            if (!ModuleSecurity.HasModelSetup()) return;

            // The placeholder list is read only when useLayers becomes true.
            string[] layerlist = new string[] { "" };
            bool useLayers = false;
            DialogResult specLayers = MessageBox.Show("Select Location points and Hanger blocks only on Specific Layers?",
                                                      "",
                                                      MessageBoxButtons.YesNoCancel,
                                                      MessageBoxIcon.Question,
                                                      MessageBoxDefaultButton.Button2);

            // Yes opens the layer dialog, but an empty layer list leaves useLayers false, so every
            // layer is searched. Cancel ends the command, and No searches every layer.
            switch (specLayers)
            {
                case DialogResult.Yes:
                    OffsetPointsDialog lyrFrm = new OffsetPointsDialog(curDoc_);
                    DialogResult lr = lyrFrm.ShowDialog();
                    layerlist = lyrFrm.Layerlist.ToArray();
                    if (layerlist.Length == 0) break;
                    useLayers = true;
                    break;
                case DialogResult.Cancel:
                    return;
                case DialogResult.No:
                    break;
                default:
                    break;
            }

            string kWord = "Select Location Points, Hanger Blocks, or Both?";
            List<string> Oarray = new List<string> { "Both", "Points", "Blocks" };
            // The returned value is used as an index into Oarray: 0 collects hangers and points, 1
            // collects points only, 2 collects hanger blocks only, and -1 aborts.
            int cr = BlockSelectionDialogRunner.getKeyWordUsingWindowsForms(kWord, "APL", Oarray);
            if (cr == -1) return;

            TypedValue[] acTypValAr = new TypedValue[] { new TypedValue((int)DxfCode.Start, "INSERT") };
            // modify the filter if layers were selected
            if (useLayers)
            {
                // The size is the layer count plus the base filter plus four operator entries.
                // With two layers this gives seven entries: <and, INSERT, <or, layer1, layer2,
                // or>, and>.
                TypedValue[] tempAr = new TypedValue[layerlist.Length + acTypValAr.Length + 4];
                int cIdx = 0;
                tempAr[cIdx++] = new TypedValue((int)DxfCode.Operator, "<and");
                Array.Copy(acTypValAr, 0, tempAr, cIdx, acTypValAr.Length);
                cIdx += acTypValAr.Length;
                acTypValAr = tempAr;

                // filter only specified layers
                acTypValAr[cIdx++] = new TypedValue((int)DxfCode.Operator, "<or");
                foreach (string layer in layerlist)
                {
                    // Each layer name passes through UT.setStringForAutocad before being used as a
                    // filter value.
                    acTypValAr[cIdx++] = new TypedValue((int)DxfCode.LayerName, UT.setStringForAutocad(layer));
                }
                acTypValAr[cIdx++] = new TypedValue((int)DxfCode.Operator, "or>");
                acTypValAr[cIdx++] = new TypedValue((int)DxfCode.Operator, "and>");
            }

            // Select the LocationPoint inserts
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            // SelectAll searches the whole drawing without prompting, and its Value is null when
            // nothing matches.
            SelectionSet acSSet = curDoc_.Editor.SelectAll(acSelFtr).Value;

            if (acSSet == null || acSSet.Count < 1) return;

            Database pCurDb = curDoc_.Database;
            using (Transaction acTrans = pCurDb.TransactionManager.StartTransaction())
            {
                BlockCatalog bConst = new BlockCatalog();

                // Sized to the full selection, which is enough because each id is added at most
                // once: the hanger branch continues, and the attribute loop breaks after its first
                // match.
                ObjectId[] tempIds = new ObjectId[acSSet.Count];
                int addIdx = 0;
                ObjectId[] ClctIds;

                foreach (ObjectId pId in acSSet.GetObjectIds())
                {
                    // The hanger test comes first, so in "Both" mode a hanger block is never
                    // checked for a POINTNUMBER attribute.
                    if (cr == 0 || cr == 2)
                    {
                        if (bConst.isHangerBlock(pId))
                        {
                            tempIds[addIdx++] = pId;
                            continue;
                        }
                    }
                    if (cr == 0 || cr == 1)
                    {
                        // A failure on one insert is reported on the command line and that insert
                        // is skipped, while the loop goes on with the rest.
                        try
                        {
                            BlockReference br = acTrans.GetObject(pId, OpenMode.ForRead) as BlockReference;
                            IEnumerator atRef = br.AttributeCollection.GetEnumerator();
                            while (atRef.MoveNext())
                            {
                                ObjectId aId = (ObjectId)atRef.Current;
                                AttributeReference pAttRef = acTrans.GetObject(aId, OpenMode.ForRead) as AttributeReference;

                                if (pAttRef.Tag.CompareTo("POINTNUMBER") == 0)
                                {
                                    tempIds[addIdx++] = pId;
                                    break;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            curDoc_.Editor.WriteMessage("\nError Occured:" + ex.ToString());
                        }
                    }
                }

                // Copies only the filled part of tempIds, so no empty ObjectId entries go into the
                // implied selection.
                ClctIds = new ObjectId[addIdx];


                for (int i = 0; i < addIdx; i++)
                {
                    ClctIds[i] = tempIds[i];
                }
                // The gathered inserts become the pickfirst set, so a following command can act on
                // them directly.
                curDoc_.Editor.SetImpliedSelection(ClctIds);

                // The count includes any hanger blocks collected, not only location points.
                curDoc_.Editor.WriteMessage("\n" + ClctIds.Length + " Location Points selected.");
                acTrans.Commit();
            }
            return;
        }
    }
}
