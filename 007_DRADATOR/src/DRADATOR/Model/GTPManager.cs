/*
 * Wraps operations on a list of LocationPoint objects whose BlockId_ refers to block references in
 * an AutoCAD drawing: selecting them, recoloring them, erasing them, zooming to one, and finding
 * which ones can no longer be opened. Each public operation takes the items as a
 * BindingList<object> and casts each one to LocationPoint, so every item is expected to be one.
 * Every operation works through the stored Document, opening its own transaction. The operations
 * that write lock the document first, and SetColor and DeletePoints take a new lock and
 * transaction for each point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GtpData;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using DialogResult = System.Windows.Forms.DialogResult;

namespace DRADATOR.Model
{
    internal sealed class GTPManager
    {
        private List<LocationPoint> allPoints;
        private Document acadDocument;
        private List<LocationPoint> selectedPoints;

        public List<LocationPoint> SelectedPoints { get => selectedPoints; set => selectedPoints = value; }

        /// <summary>
        /// Keeps the given document and list as they are; selectedPoints stays null until the
        /// SelectedPoints setter is used.
        /// </summary>
        public GTPManager(Document doc, List<LocationPoint> points)
        {
            this.allPoints = points;
            this.acadDocument = doc;
        }

        public void HidePoints(BindingList<object> parameters)
        {
        }

        public void ShowPoints(BindingList<object> parameters)
        {
        }

        public void SelectPoints(BindingList<object> parameters)
        {
            using (Transaction trans = acadDocument.TransactionManager.StartTransaction())
            {
                // Clears the current pickfirst set first, so afterwards the selection holds only
                // the given points and not anything the user had selected before.
                acadDocument.Editor.SetImpliedSelection(new ObjectId[0]);
                ObjectId[] objectIds = new ObjectId[parameters.Count];
                for (int i = 0; i < parameters.Count; i++)
                {
                    // A non-LocationPoint item makes current null, and reading BlockId_ then
                    // throws before any selection is made.
                    LocationPoint current = parameters[i] as LocationPoint;
                    objectIds[i] = current.BlockId_;
                }
                acadDocument.Editor.SetImpliedSelection(objectIds);
                trans.Commit();
            }
        }

        // Handles nested block references recursively for each content block; returns count updated.
        private int ChangeNestedEntitiesToColor(ObjectId btrId, short colorIndex)
        {
            // Each recursion level opens its own transaction, nested inside the caller's, and
            // commits it before returning its count.
            int changed = 0;
            Database db = acadDocument.Database;
            Editor ed = acadDocument.Editor;
            using (Transaction trans = acadDocument.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ((BlockTableRecord)trans.GetObject(btrId, OpenMode.ForRead)))
                {
                    Entity e = trans.GetObject(id, OpenMode.ForRead) as Entity;
                    if (e != null)
                    {
                        // A nested reference is not recolored itself; the count comes from its
                        // block definition instead, so a definition with one line of another color
                        // and a nested block holding three such circles returns 1 + 3 = 4.
                        if (e is BlockReference)
                        {
                            BlockReference nested = e as BlockReference;
                            if (nested != null)
                            {
                                changed += ChangeNestedEntitiesToColor(nested.BlockTableRecord, colorIndex);
                            }
                        }
                        else if (e.ColorIndex != colorIndex)
                        {
                            // Entities that already carry the target index are neither written nor
                            // counted, so a definition reached twice through different references
                            // counts its entities only once.
                            changed++;
                            e.UpgradeOpen();
                            e.ColorIndex = colorIndex;
                            e.RecordGraphicsModified(true);
                        }
                    }
                }
                trans.Commit();
            }
            return changed;
        }

        public void SetColor(BindingList<object> parameters)
        {
            // Cancelling the dialog returns before any document lock or transaction is taken.
            ColorDialog cd = new ColorDialog();
            DialogResult result = cd.ShowDialog();
            if (result != DialogResult.OK) return;
            Database db = acadDocument.Database;
            Editor ed = acadDocument.Editor;
            for (int i = 0; i < parameters.Count; i++)
            {
                // Each point gets its own lock and transaction, so points handled before a failure
                // keep their committed color.
                using (DocumentLock docLock = acadDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                {
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        LocationPoint current = parameters[i] as LocationPoint;
                        BlockReference bRef = trans.GetObject(current.BlockId_, OpenMode.ForRead) as BlockReference;
                        if (bRef != null)
                        {
                            bRef.UpgradeOpen();
                            // Only the reference gets the chosen color; the loops below set its
                            // definition entities and attributes to ByBlock so that they show this
                            // color.
                            bRef.Color = cd.Color;
                            // The block definition is shared, so every other reference to the same
                            // block also has its contents switched to ByBlock.
                            foreach (ObjectId id in ((BlockTableRecord)trans.GetObject(bRef.BlockTableRecord, OpenMode.ForRead)))
                            {
                                ((Entity)trans.GetObject(id, OpenMode.ForWrite)).Color = Color.FromColorIndex(ColorMethod.ByBlock, 0);
                            }
                            foreach (ObjectId id in bRef.AttributeCollection)
                            {
                                ((AttributeReference)trans.GetObject(id, OpenMode.ForWrite)).Color = Color.FromColorIndex(ColorMethod.ByBlock, 0);
                            }
                        }
                        trans.Commit();
                    }
                }
            }
        }

        public void DeletePoints(BindingList<object> parameters)
        {
            // The first exception stops the loop; erasures already committed for earlier points
            // stay, and the error is logged and its message copied to the clipboard.
            try
            {
                for (int i = 0; i < parameters.Count; i++)
                {
                    using (DocumentLock docLock = acadDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                    {
                        using (Transaction trans = acadDocument.TransactionManager.StartTransaction())
                        {
                            LocationPoint current = parameters[i] as LocationPoint;
                            // A non-entity object makes the as-cast null, and Erase then throws
                            // into the catch below.
                            Entity myObjectToChange = trans.GetObject(current.BlockId_, OpenMode.ForWrite) as Entity;
                            myObjectToChange.Erase();
                            trans.Commit();
                        }
                    }
                }
            }
            catch (Exception ex) { Selection.CopyToClipboard(GTPUtilities.LogErrorAndMessage(ex)); }
        }

        /// <summary>
        /// Returns the items whose block can no longer be opened, for example because it was
        /// erased; items that open normally are left out, so an empty result means all of them
        /// still resolve.
        /// </summary>
        public List<object> DelList(BindingList<object> parameters)
        {
            List<object> result = new List<object>();
            using (DocumentLock docLock = acadDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
            {
                using (Transaction trans = acadDocument.TransactionManager.StartTransaction())
                {
                    for (int i = 0; i < parameters.Count; i++)
                    {
                        LocationPoint current = parameters[i] as LocationPoint;
                        // Any failure is caught, including a null current from a non-LocationPoint
                        // item, and the item is added to the result.
                        try
                        {
                            DBObject myObjectToChange = trans.GetObject(current.BlockId_, OpenMode.ForRead);
                        }
                        catch
                        {
                            result.Add(parameters[i]);
                        }
                    }
                    trans.Commit();
                }
            }
            return result;
        }

        public void ZoomToPoint(BindingList<object> parameters)
        {
            // Only the first item is used, so an empty list throws here.
            LocationPoint current = parameters[0] as LocationPoint;
            using (Transaction trans = acadDocument.Database.TransactionManager.StartTransaction())
            {
                // The direct cast throws if the id is not a block reference.
                BlockReference bRef = (BlockReference)trans.GetObject(current.BlockId_, OpenMode.ForRead);
                acadDocument.Editor.Zoom(new Extents3d(bRef.GeometricExtents.MinPoint, bRef.GeometricExtents.MaxPoint));
                trans.Commit();
            }
        }
    }
}
