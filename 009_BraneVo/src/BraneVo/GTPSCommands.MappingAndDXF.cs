/*
 * Registers AutoCAD commands on the partial GTPSCommands class for building name-mapping dialogs,
 * starting a DXF export, and handling dimensions whose text is overridden. Every command except
 * GTPS_About returns at once when ModuleSecurity.IsLicensed() is false. The two mapping commands
 * build two lists and show them in a MappingOptions dialog. One list holds design names from the
 * BlockDataReader sections and several document readers. The other holds drawing names from the
 * DESC/DESCRIPTION attributes of selected blocks plus further text readers. The three dimension
 * commands share one test for an override: non-empty DimensionText that holds no "<>" placeholder.
 */
using Hangers;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BraneVo
{
    public partial class GTPSCommands : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        /// <summary>
        /// GTPS_AutoMap fills a MappingOptions form with design names and drawing names and shows
        /// it. With CommandFlags.Session it runs in the application context, but it only reads the
        /// drawing, so it takes no document lock.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_AutoMap", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void AutoMapVALRELIO()
        {
            // An unlicensed session leaves the command before any reader or dialog is created.
            if (!ModuleSecurity.IsLicensed())
            {
                return;
            }

            MappingOptions FormRef = new MappingOptions();

            System.Collections.Generic.List<string> MapXNames = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> OtherNames = new System.Collections.Generic.List<string>();

            // The reader is bound to curDoc_, while the readers further down take
            // ActiveDocumentProvider.Get() as their document.
            BlockDataReader VALRELIODesignInfo = new BlockDataReader(curDoc_);

            System.Collections.Generic.Dictionary<string, int> MapXURENames = VALRELIODesignInfo.GetNameIndex();

            // All six sections are read here, before any of the Section1Names to Section6Names
            // lists is appended below.
            VALRELIODesignInfo.ReadSection1();
            VALRELIODesignInfo.ReadSection2();
            VALRELIODesignInfo.ReadSection3();
            VALRELIODesignInfo.ReadSection4();
            VALRELIODesignInfo.ReadSection5();
            VALRELIODesignInfo.ReadSection6();

            // Names are appended in a fixed order: each reader section is followed by one document
            // reader's result. The list is sorted afterwards, so this order does not reach the
            // form.
            OtherNames.AddRange(VALRELIODesignInfo.Section1Names);

            // A reader that returns null contributes nothing. A non-null result goes through
            // ValueConverter.ToNames before it is appended.
            if (DocumentAttributeReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                OtherNames.AddRange(ValueConverter.ToNames(DocumentAttributeReader.Read(ActiveDocumentProvider.Get())));
            }

            OtherNames.AddRange(VALRELIODesignInfo.Section2Names);

            if (SharedInstance135.Read(ActiveDocumentProvider.Get()) != null)
            {
                OtherNames.AddRange(ValueConverter.ToNames(SharedInstance135.Read(ActiveDocumentProvider.Get())));
            }

            OtherNames.AddRange(VALRELIODesignInfo.Section3Names);

            if (AlternateResolver.Resolve(ActiveDocumentProvider.Get()) != null)
            {
                OtherNames.AddRange(ValueConverter.ToNames(AlternateResolver.Resolve(ActiveDocumentProvider.Get())));
            }

            OtherNames.AddRange(VALRELIODesignInfo.Section4Names);

            if (QuaternaryFieldFinder.Find(ActiveDocumentProvider.Get()) != null)
            {
                OtherNames.AddRange(ValueConverter.ToNames(QuaternaryFieldFinder.Find(ActiveDocumentProvider.Get())));
            }

            OtherNames.AddRange(VALRELIODesignInfo.Section5Names);

            if (SharedInstance015.Read(ActiveDocumentProvider.Get()) != null)
            {
                OtherNames.AddRange(ValueConverter.ToNames(SharedInstance015.Read(ActiveDocumentProvider.Get())));
            }

            OtherNames.AddRange(VALRELIODesignInfo.Section6Names);

            // OtherNames may hold the same name several times, since sections and readers can
            // overlap. Sorting puts duplicates next to each other before they are copied.
            OtherNames.Sort();

            // Copies each name into DesignNames unless it is already there. For example,
            // OtherNames ["B","A","B"] sorts to ["A","B","B"], and an empty DesignNames ends up as
            // ["A","B"].
            foreach (string a1 in OtherNames)
            {
                if (!FormRef.DesignNames.Contains(a1))
                {
                    FormRef.DesignNames.Add(a1);
                }
            }

            // Collect the description attribute values of the selected blocks
            Autodesk.AutoCAD.EditorInput.SelectionSet SS = SelectionProvider.Select(curDoc_);
            // When no selection set comes back, no attribute values are collected, but the reader
            // results below are still added.
            if (SS != null)
            {
                // The transaction only opens objects ForRead. Committing it ends it without
                // changing the drawing.
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tx = curDoc_.Database.TransactionManager.StartTransaction())
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId obj in SS.GetObjectIds())
                    {
                        // An object that is not a BlockReference fails the cast and lands in the
                        // catch, so it is skipped. A failure partway through a block's attributes
                        // keeps any values already added from that block.
                        try
                        {
                            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId ent in ((Autodesk.AutoCAD.DatabaseServices.BlockReference)tx.GetObject(obj, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)).AttributeCollection)
                            {
                                Autodesk.AutoCAD.DatabaseServices.AttributeReference attRef = (Autodesk.AutoCAD.DatabaseServices.AttributeReference)tx.GetObject(ent, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                                // The tag test is an exact, case-sensitive match on "DESC" or
                                // "DESCRIPTION". Any other tag, for example "Desc", is ignored.
                                if (attRef.Tag.ToString() == "DESC" || attRef.Tag.ToString() == "DESCRIPTION")
                                {
                                    // Null or empty attribute text is never added. Each distinct
                                    // text is added once, however many blocks carry it.
                                    if (!string.IsNullOrEmpty(attRef.TextString))
                                    {
                                        if (!MapXNames.Contains(attRef.TextString))
                                        {
                                            MapXNames.Add(attRef.TextString);
                                        }
                                    }
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            // Continue with next object
                        }
                    }
                    tx.Commit();
                }
            }

            // Unlike the attribute values above, the names from these readers are appended without
            // a Contains check. Duplicates are removed only when the list is copied into
            // DrawingNames.
            if (DescriptionTextReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                MapXNames.AddRange(ValueConverter.ToNames(DescriptionTextReader.Read(ActiveDocumentProvider.Get())));
            }

            if (Marker398.Read(ActiveDocumentProvider.Get()) != null)
            {
                MapXNames.AddRange(ValueConverter.ToNames(Marker398.Read(ActiveDocumentProvider.Get())));
            }

            if (SheetTextReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                MapXNames.AddRange(ValueConverter.ToNames(SheetTextReader.Read(ActiveDocumentProvider.Get())));
            }

            if (ClientTextReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                MapXNames.AddRange(ValueConverter.ToNames(ClientTextReader.Read(ActiveDocumentProvider.Get())));
            }

            if (ContractTextReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                MapXNames.AddRange(ValueConverter.ToNames(ContractTextReader.Read(ActiveDocumentProvider.Get())));
            }

            // After sorting, duplicate drawing names sit side by side. The loop below keeps one of
            // each, the same way DesignNames is filled.
            MapXNames.Sort();

            foreach (string a1 in MapXNames)
            {
                if (!FormRef.DrawingNames.Contains(a1))
                {
                    FormRef.DrawingNames.Add(a1);
                }
            }

            // The dialog result is not inspected after the form closes.
            System.Windows.Forms.DialogResult dresult = DialogRunner.Run(FormRef);
        }


        /// <summary>
        /// GTPS_CodeMap collects the same two name lists in the same order as GTPS_AutoMap. Its one
        /// difference is the StartPage value set on the form before it is shown.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_CodeMap", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void CodeMapVALRELIO()
        {
            if (!ModuleSecurity.IsLicensed())
            {
                return;
            }

            MappingOptions FormRef = new MappingOptions();

            System.Collections.Generic.List<string> MapXNames = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> OtherNames = new System.Collections.Generic.List<string>();

            // The sections are read here before their name lists are used, as in GTPS_AutoMap.
            BlockDataReader VALRELIODesignInfo = new BlockDataReader(curDoc_);

            System.Collections.Generic.Dictionary<string, int> MapXURENames = VALRELIODesignInfo.GetNameIndex();

            VALRELIODesignInfo.ReadSection1();
            VALRELIODesignInfo.ReadSection2();
            VALRELIODesignInfo.ReadSection3();
            VALRELIODesignInfo.ReadSection4();
            VALRELIODesignInfo.ReadSection5();
            VALRELIODesignInfo.ReadSection6();

            // The sections and readers are interleaved as in GTPS_AutoMap. The sort below makes
            // their order irrelevant to the form.
            OtherNames.AddRange(VALRELIODesignInfo.Section1Names);

            if (DocumentAttributeReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                OtherNames.AddRange(ValueConverter.ToNames(DocumentAttributeReader.Read(ActiveDocumentProvider.Get())));
            }

            OtherNames.AddRange(VALRELIODesignInfo.Section2Names);

            if (SharedInstance135.Read(ActiveDocumentProvider.Get()) != null)
            {
                OtherNames.AddRange(ValueConverter.ToNames(SharedInstance135.Read(ActiveDocumentProvider.Get())));
            }

            OtherNames.AddRange(VALRELIODesignInfo.Section3Names);

            if (AlternateResolver.Resolve(ActiveDocumentProvider.Get()) != null)
            {
                OtherNames.AddRange(ValueConverter.ToNames(AlternateResolver.Resolve(ActiveDocumentProvider.Get())));
            }

            OtherNames.AddRange(VALRELIODesignInfo.Section4Names);

            if (QuaternaryFieldFinder.Find(ActiveDocumentProvider.Get()) != null)
            {
                OtherNames.AddRange(ValueConverter.ToNames(QuaternaryFieldFinder.Find(ActiveDocumentProvider.Get())));
            }

            OtherNames.AddRange(VALRELIODesignInfo.Section5Names);

            if (SharedInstance015.Read(ActiveDocumentProvider.Get()) != null)
            {
                OtherNames.AddRange(ValueConverter.ToNames(SharedInstance015.Read(ActiveDocumentProvider.Get())));
            }

            OtherNames.AddRange(VALRELIODesignInfo.Section6Names);

            // Sorting first puts repeated names together. The Contains check below then keeps one
            // of each.
            OtherNames.Sort();

            foreach (string a1 in OtherNames)
            {
                if (!FormRef.DesignNames.Contains(a1))
                {
                    FormRef.DesignNames.Add(a1);
                }
            }

            // Collect the description attribute values of the selected blocks
            Autodesk.AutoCAD.EditorInput.SelectionSet SS = SelectionProvider.Select(curDoc_);
            // With no selection set, the drawing names come only from the text readers further
            // down.
            if (SS != null)
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tx = curDoc_.Database.TransactionManager.StartTransaction())
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId obj in SS.GetObjectIds())
                    {
                        // An object that is not a block reference throws on the cast and is
                        // skipped. Values already taken from earlier attributes of that object
                        // stay in the list.
                        try
                        {
                            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId ent in ((Autodesk.AutoCAD.DatabaseServices.BlockReference)tx.GetObject(obj, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)).AttributeCollection)
                            {
                                Autodesk.AutoCAD.DatabaseServices.AttributeReference attRef = (Autodesk.AutoCAD.DatabaseServices.AttributeReference)tx.GetObject(ent, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                                // Only the tags "DESC" and "DESCRIPTION" match, compared exactly
                                // and case-sensitively.
                                if (attRef.Tag.ToString() == "DESC" || attRef.Tag.ToString() == "DESCRIPTION")
                                {
                                    if (!string.IsNullOrEmpty(attRef.TextString))
                                    {
                                        if (!MapXNames.Contains(attRef.TextString))
                                        {
                                            MapXNames.Add(attRef.TextString);
                                        }
                                    }
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            // Continue with next object
                        }
                    }
                    tx.Commit();
                }
            }

            // These reader results are appended without a Contains check. They are de-duplicated
            // only when copied into DrawingNames.
            if (DescriptionTextReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                MapXNames.AddRange(ValueConverter.ToNames(DescriptionTextReader.Read(ActiveDocumentProvider.Get())));
            }

            if (Marker398.Read(ActiveDocumentProvider.Get()) != null)
            {
                MapXNames.AddRange(ValueConverter.ToNames(Marker398.Read(ActiveDocumentProvider.Get())));
            }

            if (SheetTextReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                MapXNames.AddRange(ValueConverter.ToNames(SheetTextReader.Read(ActiveDocumentProvider.Get())));
            }

            if (ClientTextReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                MapXNames.AddRange(ValueConverter.ToNames(ClientTextReader.Read(ActiveDocumentProvider.Get())));
            }

            if (ContractTextReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                MapXNames.AddRange(ValueConverter.ToNames(ContractTextReader.Read(ActiveDocumentProvider.Get())));
            }

            MapXNames.Sort();

            foreach (string a1 in MapXNames)
            {
                if (!FormRef.DrawingNames.Contains(a1))
                {
                    FormRef.DrawingNames.Add(a1);
                }
            }

            // StartPage is the one setting that differs from GTPS_AutoMap. It is assigned before
            // DialogRunner.Run shows the form.
            FormRef.StartPage = 2;
            System.Windows.Forms.DialogResult dresult = DialogRunner.Run(FormRef);
        }


        /// <summary>
        /// GTPS_About has no license check, so it opens even in an unlicensed session. The form
        /// receives ModuleSecurity through its Host property.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_About", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void AboutVALRELIO()
        {
            System.Windows.Forms.DialogResult result = DialogRunner.Run(new AboutForm
            {
                Host = ModuleSecurity
            });

        }

        /// <summary>
        /// GTPS_CreateDXF calls DialogResetter.Reset before the export runs. It then passes the
        /// current document in a DxfExportOptions object, with AppWinIntPtr as the second argument.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_CreateDXF", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void CreateDXF()
        {
            if (!ModuleSecurity.IsLicensed())
            {
                return;
            }

            DialogResetter.Reset();

            DxfExportRunner.Run(new DxfExportOptions
            {
                Document = curDoc_
            }, AppWinIntPtr);
        }

        /// <summary>
        /// GTPS_RemoveDimOverRides clears the override text of each selected dimension and reports
        /// how many were changed. Because the command runs in session context and writes to the
        /// drawing, the document is locked for the whole transaction.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_RemoveDimOverRides", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void DimRemoveOverRides()
        {
            if (!ModuleSecurity.IsLicensed())
            {
                return;
            }

            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection selectedIds = BlockInserter.GetSelectedIds(curDoc_);

            // An empty selection ends the command silently, without a message and before the
            // document is locked.
            if (selectedIds.Count == 0)
            {
                return;
            }

            int modifiedCount = 0;
            // The lock is released in the finally block, so it is freed even if the transaction
            // throws. Any such exception still leaves the method, and no message is shown.
            Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = curDoc_.LockDocument();
            try
            {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tx = curDoc_.Database.TransactionManager.StartTransaction())
            {
                var bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tx.GetObject(curDoc_.Database.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false);
                var btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tx.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false);

                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in selectedIds)
                {
                    // The `as` cast turns any non-dimension entity into null. Such entities are
                    // passed over without being counted.
                    var ent = tx.GetObject(objId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Dimension;
                    if (ent != null)
                    {
                        try
                        {
                            // An empty DimensionText means AutoCAD shows the measured value. "<>"
                            // stands for that value inside custom text. So "<> TYP" is left alone,
                            // while "12 FT" counts as an override and is reset to "".
                            if (ent.DimensionText != "" && !ent.DimensionText.Contains("<>"))
                            {
                                if (!ent.IsWriteEnabled) ent.UpgradeOpen();
                                ent.DimensionText = "";
                                AttributeSaver.Save(ent);
                                // The count rises only after the text is cleared and saved without
                                // an exception. It therefore counts dimensions actually changed,
                                // not dimensions selected.
                                modifiedCount++;
                            }
                        }
                        catch
                        {
                            // Skip dimensions that don't support DimensionText property
                        }
                    }
                }
                tx.Commit();
            }
            }
            finally
            {
                docLock.Dispose();
            }

            // The summary is shown after the lock is released. A zero count gives the "none found"
            // message instead of "0 ... were removed".
            if (modifiedCount == 0)
            {
                DialogResult ResultNoDims = MessageBox.Show("No dimensions with text overrides could be found.");
                return;
            }

            string ModifiedCountStr = modifiedCount.ToString();
            DialogResult Result = MessageBox.Show(ModifiedCountStr + " Dimension Text Overrides were removed.");
        }


        /// <summary>
        /// GTPS_DimLayerOverRides moves dimensions with overridden text onto a layer the user
        /// names. It uses the same override test as GTPS_RemoveDimOverRides, but leaves the text as
        /// it is.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_DimLayerOverRides", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void DimLayerOverRides()
        {
            if (!ModuleSecurity.IsLicensed())
            {
                return;
            }

            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection selectedIds = BlockInserter.GetSelectedIds(curDoc_);

            // An empty selection returns before the user is asked for a layer name.
            if (selectedIds.Count == 0)
            {
                return;
            }

            string TargetLayerName = BlockSelectionDialogRunner.InputBox("Enter LayerName to move Dimensions with overridden text onto.", "Layer Name", "Dimmension_OverRides");

            // An empty or null answer from the input box cancels the command before the document
            // is locked or any layer is created.
            if (string.IsNullOrEmpty(TargetLayerName))
            {
                return;
            }

            int modifiedCount = 0;
            Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = curDoc_.LockDocument();
            try
            {
            // The layer is created inside the document lock but before the transaction starts. Its
            // ObjectId is then valid for every SetLayerId call in the loop.
            Autodesk.AutoCAD.DatabaseServices.ObjectId createdLayerObjectId = BlockInserter.CreateLayer(curDoc_, TargetLayerName, ActiveSpaceReader.Read(ActiveDocumentProvider.Get()));

            using (Autodesk.AutoCAD.DatabaseServices.Transaction tx = curDoc_.Database.TransactionManager.StartTransaction())
            {
                var bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tx.GetObject(curDoc_.Database.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false);
                var btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tx.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false);

                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in selectedIds)
                {
                    var ent = tx.GetObject(objId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Dimension;
                    if (ent != null)
                    {
                        try
                        {
                            // The override test matches the removal command's: non-empty text
                            // without the "<>" placeholder. Dimensions that only add text around
                            // "<>" keep their layer.
                            if (ent.DimensionText != "" && !ent.DimensionText.Contains("<>"))
                            {
                                if (!ent.IsWriteEnabled) ent.UpgradeOpen();
                                ent.SetLayerId(createdLayerObjectId, true);
                                AttributeSaver.Save(ent);
                                // Only dimensions that were moved and saved without an exception
                                // are counted. That count appears in the final message along with
                                // the layer name.
                                modifiedCount++;
                            }
                        }
                        catch
                        {
                            // Skip dimensions that don't support DimensionText property
                        }
                    }
                }
                tx.Commit();
            }
            }
            finally
            {
                docLock.Dispose();
            }

            // The zero case shows the same "none found" message as the removal command. The layer
            // created above stays in the drawing.
            if (modifiedCount == 0)
            {
                DialogResult ResultNoDims = MessageBox.Show("No dimensions with text overrides could be found.");
                return;
            }

            string ModifiedCountStr = modifiedCount.ToString();
            DialogResult Result = MessageBox.Show(ModifiedCountStr + " Dimension Text Overrides were moved to layer " + TargetLayerName + ".");
        }


        /// <summary>
        /// GTPS_DimListOverRides builds a two-column table of each overridden dimension's measured
        /// value and its override text. It passes the table and the matching ids to a dimension
        /// list dialog. It only reads the drawing, so it takes no document lock.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_DimListOverRides", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void DimOverRidesList()
        {
            if (!ModuleSecurity.IsLicensed())
            {
                return;
            }

            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection selectedIds = BlockInserter.GetSelectedIds(curDoc_);

            // Unlike the other two dimension commands, an empty selection here shows a message
            // rather than returning silently.
            if (selectedIds.Count == 0)
            {
                DialogResult NoSelectedDims = MessageBox.Show("No Dimensions were found.");
                return;
            }

            System.Data.DataTable Tbl = new System.Data.DataTable("DimsList");
            System.Data.DataColumn ValueColumn = Tbl.Columns.Add("Value", typeof(string));
            System.Data.DataColumn OverRideColumn = Tbl.Columns.Add("OverRide", typeof(string));

            // Ids is filled in step with the table rows, so the i-th id belongs to the i-th row
            // that the dialog receives.
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection Ids = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();

            using (Autodesk.AutoCAD.DatabaseServices.Transaction tx = curDoc_.Database.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.BlockTable bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tx.GetObject(curDoc_.Database.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false);
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tx.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false);

                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in selectedIds)
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity ent = (Autodesk.AutoCAD.DatabaseServices.Entity)tx.GetObject(objId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    Autodesk.AutoCAD.DatabaseServices.Dimension dim = ent as Autodesk.AutoCAD.DatabaseServices.Dimension;
                    if (dim != null)
                    {
                        try
                        {
                            // Uses the same override rule as the other dimension commands.
                            // Dimensions showing their measured value, or text built around "<>",
                            // get no row.
                            if (dim.DimensionText != "" && !dim.DimensionText.Contains("<>"))
                            {
                                System.Data.DataRow Row = Tbl.NewRow();

                                // The switch compares the runtime type's full name. A dimension
                                // type not listed falls to the default branch.
                                string DType = ent.GetType().ToString();
                                string MeasurementString;

                                switch (DType)
                                {
                                    // Aligned, rotated, arc, diametric and radial dimensions
                                    // format Measurement as a decimal distance rounded to four
                                    // places.
                                    case "Autodesk.AutoCAD.DatabaseServices.AlignedDimension":
                                        MeasurementString = Autodesk.AutoCAD.Runtime.Converter.DistanceToString(dim.Measurement, Autodesk.AutoCAD.Runtime.DistanceUnitFormat.Decimal, 4);
                                        break;
                                    case "Autodesk.AutoCAD.DatabaseServices.RotatedDimension":
                                        MeasurementString = Autodesk.AutoCAD.Runtime.Converter.DistanceToString(dim.Measurement, Autodesk.AutoCAD.Runtime.DistanceUnitFormat.Decimal, 4);
                                        break;
                                    // Both angular dimension types share
                                    // DimensionValueFormatterShort instead of the distance
                                    // conversion.
                                    case "Autodesk.AutoCAD.DatabaseServices.LineAngularDimension2":
                                    case "Autodesk.AutoCAD.DatabaseServices.Point3AngularDimension":
                                        MeasurementString = DimensionValueFormatterShort.Format(dim.Measurement);
                                        break;
                                    case "Autodesk.AutoCAD.DatabaseServices.ArcDimension":
                                    case "Autodesk.AutoCAD.DatabaseServices.DiametricDimension":
                                    case "Autodesk.AutoCAD.DatabaseServices.RadialDimension":
                                    case "Autodesk.AutoCAD.DatabaseServices.RadialDimensionLarge":
                                        MeasurementString = Autodesk.AutoCAD.Runtime.Converter.DistanceToString(dim.Measurement, Autodesk.AutoCAD.Runtime.DistanceUnitFormat.Decimal, 4);
                                        break;
                                    default:
                                        // Any other dimension type shows Measurement through plain
                                        // double.ToString(), without unit formatting or rounding.
                                        MeasurementString = dim.Measurement.ToString();
                                        break;
                                }

                                // The row is added to the table before its ObjectId is added to
                                // Ids. Both happen only after the measurement string has been
                                // built.
                                Row["Value"] = MeasurementString;
                                Row["OverRide"] = dim.DimensionText;
                                Tbl.Rows.Add(Row);
                                Ids.Add(objId);
                            }
                        }
                        catch
                        {
                            // Skip dimensions that don't support DimensionText property
                        }
                    }
                }
                tx.Commit();
            }

            // The dialog opens only when at least one override was found. It is given the table,
            // the parallel id collection and curDoc_, with null as the second argument.
            if (Tbl.Rows.Count != 0)
            {
                DxfExportRunner.Run(new DimensionListDialogOptions
                {
                    Table = Tbl,
                    DimensionIds = Ids,
                    Document = curDoc_
                }, null);
                return;
            }

            // This message is reached both when the selection held dimensions without overrides
            // and when every selected dimension failed the override test.
            DialogResult NoDims = MessageBox.Show("No dimensions with text overrides could be found.");
        }
    }
}
