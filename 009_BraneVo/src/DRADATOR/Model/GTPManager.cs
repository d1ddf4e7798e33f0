/*
 * Acts on drawing block references that LocationPoint entries point to through their BlockId_:
 * selecting them, recoloring them, erasing them, listing the ones that no longer open, and zooming
 * to one. Every public method takes a BindingList<object> whose entries it casts to LocationPoint.
 * SetColor and DeletePoints lock the document and open a new transaction for each entry, so each
 * entry's change commits on its own. DelList and ZoomToPoint work inside one transaction, and
 * SelectPoints only replaces the editor's implied selection.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.ComponentModel;
using Autodesk.AutoCAD.Windows;
using Exception = System.Exception;

namespace DRADATOR.Model
{
    internal sealed class GTPManager
    {

        Document acadDocument;
        /// <summary>
        /// Holds the list passed to the constructor; the methods here act only on the list each
        /// call receives.
        /// </summary>
        List<LocationPoint> allPoints;
        List<LocationPoint> selectedPoints;

        public GTPManager(Document doc, List<LocationPoint> points)
        {
            allPoints = points;
            acadDocument = doc;
        }

        public void HidePoints(BindingList<object> parameters)
        {
        }
        public void ShowPoints(BindingList<object> parameters)
        {
        }

        public void SelectPoints(BindingList<object> parameters)
        {
            using (Transaction transaction = acadDocument.TransactionManager.StartTransaction())
            {
                Editor ed = acadDocument.Editor;

                ed.SetImpliedSelection(new ObjectId[] { });

                // The array has one slot per entry, so an empty parameter list ends with an empty
                // implied selection.
                ObjectId[] blockIds = new ObjectId[parameters.Count];
                for (int i = 0; i < parameters.Count; i++)
                {
                    LocationPoint locPoint = parameters[i] as LocationPoint;

                    blockIds[i] = locPoint.BlockId_;
                }
                // Replaces the pickfirst set with the block reference IDs in list order; the
                // transaction around it opens no objects.
                ed.SetImpliedSelection(blockIds);

                transaction.Commit();
            }
        }

        /// <summary>
        /// Walks a block definition and recolors its leaf entities to colorIndex, returning how
        /// many it changed. A nested BlockReference is not recolored itself; the method recurses
        /// into that reference's definition instead, opening a transaction nested inside the
        /// caller's. For example, a definition holding two lines, one already at the target index,
        /// plus a nested block whose three entities all differ, returns 1 + 3 = 4.
        /// </summary>
        int ChangeNestedEntitiesToColor(ObjectId btrId, short colorIndex)
        {
            int nestedEntitiesChangedCount = 0;
            Database db = acadDocument.Database;
            Editor ed = acadDocument.Editor;
            using (Transaction transaction = acadDocument.TransactionManager.StartTransaction())
            {
                using (BlockTableRecordEnumerator iter = ((BlockTableRecord)transaction.GetObject(btrId, OpenMode.ForRead)).GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        ObjectId id = iter.Current;
                        Entity ent = transaction.GetObject(id, OpenMode.ForRead) as Entity;
                        if (ent != null)
                        {
                            BlockReference blockRef = ent as BlockReference;
                            if (blockRef != null)
                            {


                                nestedEntitiesChangedCount += ChangeNestedEntitiesToColor(blockRef.BlockTableRecord, colorIndex);
                            }
                            else
                            {
                                // Entities already at the target index are skipped, so they
                                // neither count nor get opened for write.
                                if (ent.Color.ColorIndex != colorIndex)
                                {

                                    nestedEntitiesChangedCount += 1;
                                    // The entity was opened ForRead, so it must be upgraded before
                                    // its color can be set, then downgraded again.
                                    ent.UpgradeOpen();
                                    ent.ColorIndex = colorIndex;
                                    ent.DowngradeOpen();
                                }
                            }


                        }
                    }
                }
                transaction.Commit();
            }
            return nestedEntitiesChangedCount;
        }

        /// <summary>
        /// Shows the color dialog once, then applies the chosen color to each entry's block
        /// reference. Every entity in the referenced definition and every attribute of the
        /// reference are set to ByBlock so that they display the reference's color. Because the
        /// definition is shared, its entities become ByBlock for every other reference of the same
        /// block too.
        /// </summary>
        public void SetColor(BindingList<object> parameters)
        {
            //Invoke a Color Selection Dialog
            Autodesk.AutoCAD.Windows.ColorDialog colorDialog = new Autodesk.AutoCAD.Windows.ColorDialog();
            DialogResult selColorResult = colorDialog.ShowDialog();

            //If user did not respond with new color, exit method
            if (selColorResult != DialogResult.OK)
            {
                // A cancelled or closed dialog leaves the drawing unchanged.
                return;
            }
            //user must have responded with a custom color
            Database db = acadDocument.Database;
            Editor ed = acadDocument.Editor;
            for (int i = 0; i < parameters.Count; i++)
            {
                // Each entry gets its own write lock and transaction, so entries processed before
                // an exception stay committed.
                DocumentLock docLock = acadDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true);
                using (docLock)
                {
                    using (Transaction transaction = db.TransactionManager.StartTransaction())
                    {
                        LocationPoint locPoint = parameters[i] as LocationPoint;

                        // `as` yields null when the ID is not a block reference, and such entries
                        // are skipped without error.
                        BlockReference blockRef = (transaction.GetObject(locPoint.BlockId_, OpenMode.ForRead) as BlockReference);

                        if (blockRef != null)
                        {
                            blockRef.UpgradeOpen();
                            blockRef.Color = colorDialog.Color;
                            //Open each nested entity
                            using (BlockTableRecordEnumerator iter = ((BlockTableRecord)transaction.GetObject(blockRef.BlockTableRecord, OpenMode.ForRead)).GetEnumerator())
                            {
                                while (iter.MoveNext())
                                {
                                    ObjectId id = iter.Current;


                                    Entity ent = (transaction.GetObject(id, OpenMode.ForWrite)) as Entity;
                                    // Color index 0 with the ByBlock method makes the entity
                                    // inherit the color of the reference it is drawn through.
                                    ent.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByBlock, 0);


                                }
                            }
                            //Loop through attributes
                            foreach (ObjectId attId in blockRef.AttributeCollection)
                            {
                                AttributeReference attRef = transaction.GetObject(attId, OpenMode.ForWrite) as AttributeReference;

                                attRef.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByBlock, 0);
                            }
                        }

                        transaction.Commit();
                    }

                }
            }
        }
        /// <summary>
        /// Erases each entry's block reference in its own locked transaction. The single try block
        /// wraps the whole loop, so the first exception stops the remaining entries. Erasures that
        /// already committed stay in place, and the exception text is shown in a message box.
        /// </summary>
        public void DeletePoints(BindingList<object> parameters)
        {
            try
            {
                for (int i = 0; i < parameters.Count; i++)
                {
                    DocumentLock docLock = acadDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true);
                    using (docLock)
                    {
                        using (Transaction transaction = acadDocument.TransactionManager.StartTransaction())
                        {
                            LocationPoint locPoint = parameters[i] as LocationPoint;
                            Entity blockRef = transaction.GetObject(locPoint.BlockId_, OpenMode.ForWrite) as Entity;
                            blockRef.Erase(true);
                            transaction.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Returns the entries whose BlockId_ can no longer be opened, keeping their input order.
        /// All entries share one lock and one transaction. Any exception from GetObject, not only
        /// one for an erased object, counts as missing. An empty input returns an empty list.
        /// </summary>
        public List<object> DelList(BindingList<object> parameters)
        {
            List<object> missingList = new List<object> { };
            DocumentLock docLock = acadDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true);
            using (docLock)
            {
                using (Transaction transaction = acadDocument.TransactionManager.StartTransaction())
                {
                    for (int j = 0; j < parameters.Count; j++)
                    {
                        LocationPoint locPoint = parameters[j] as LocationPoint;
                        try
                        {
                            //Check if BlockReference with BlockId exists
                            DBObject dbObj = transaction.GetObject(locPoint.BlockId_, OpenMode.ForRead);
                        }
                        catch
                        {
                            // Point not found in dwg
                            missingList.Add(parameters[j]);
                        }
                    }
                    transaction.Commit();
                }
            }
            return missingList;
        }
        public void ZoomToPoint(BindingList<object> parameters)
        {

            // Only the first entry is used; an empty list throws before any transaction starts,
            // and the cast to BlockReference below throws if the ID is some other type.
            LocationPoint locPoint = parameters[0] as LocationPoint;
            using (Transaction transaction = acadDocument.TransactionManager.StartTransaction())
            {
                BlockReference blockRef = (BlockReference)transaction.GetObject(locPoint.BlockId_, OpenMode.ForRead);

                // The geometric extents are the reference's world-space bounding box, so the zoom
                // frames the whole inserted block.
                Point3d minPoint = blockRef.GeometricExtents.MinPoint;


                // Zooms to the reference's extents. The 5.0 value is passed to Zoom unchanged.
                Hangers.BlockInserter.Zoom(acadDocument, minPoint, blockRef.GeometricExtents.MaxPoint, new Point3d(), 5.0);

                transaction.Commit();
            }
        }

        public List<LocationPoint> SelectedPoints
        {
            get { return selectedPoints; }
            set { selectedPoints = value; }
        }
    }
}
