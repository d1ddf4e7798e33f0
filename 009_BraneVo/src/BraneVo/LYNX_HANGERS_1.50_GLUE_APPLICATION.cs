/*
 * Runs a session-level AutoCAD command that places numbered location point blocks at offsets typed
 * relative to a chosen base point. It loads stored counters, text, list and number settings
 * through a BlockDataReader, shows them in a DuctHangerForm, and writes back the values for the
 * chosen system type before any point is placed. When the form's IsCancelled flag is true, names
 * from a document data table are offered in a second dialog, and each picked name adds a point
 * raised by that row's height above every main point. Each placement is its own undo mark so the
 * Undo keyword can step back one placement at a time. The document lock taken before the form is
 * released on every return after it is taken.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Hangers;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace BraneVo
{
   public partial class GTPSCommands
   {
      [CommandMethod("GTPS_PointOffsetPts", CommandFlags.Session)]
      public void AddPointOffsetPts()
      {
         // When ModuleSecurity.IsAuthorized returns false the command ends before any form, lock
         // or database work.
         if (!ModuleSecurity.IsAuthorized()) return;

         // The path comes from path_ cut by PathTruncator with 6, normalized twice, and given a
         // trailing backslash before it is passed as the first argument to every
         // InsertLocationPoint call.
         string blockPath = PathTruncator.Truncate(path_, 6);
         blockPath = TextNormalizer.Normalize(PathNormalizer.Normalize(blockPath));
         blockPath = blockPath + "\\";

         DuctHangerForm form = new DuctHangerForm();
         form.Text = "Add Offset Location points";

         // Local copies of the stored counters, left at 0 when a key is missing; they decide later
         // whether the stored counter for the chosen system type is raised, and they are not
         // updated during the placement loop.
         int ductNumber = 0;
         int pipeNumber = 0;
         int sleeveNumber = 0;
         int wallNumber = 0;
         int elecNumber = 0;
         int hangerNumber = 0;

         BlockDataReader reader = new BlockDataReader(curDoc_);
         // Each counter present is shown as text in one form field and copied to its local
         // variable; a missing key leaves both the field and the local at their defaults.
         Dictionary<string, int> numbers = reader.ReadIntValues();
         if (numbers.Count > 0)
         {
            if (numbers.ContainsKey(BlockDataReader.DuctNumberKey))
            {
               form.Spacing = numbers[BlockDataReader.DuctNumberKey].ToString();
               ductNumber = numbers[BlockDataReader.DuctNumberKey];
            }
            if (numbers.ContainsKey(BlockDataReader.PipeNumberKey))
            {
               form.Elevation = numbers[BlockDataReader.PipeNumberKey].ToString();
               pipeNumber = numbers[BlockDataReader.PipeNumberKey];
            }
            if (numbers.ContainsKey(BlockDataReader.SleeveNumberKey))
            {
               form.RodLength = numbers[BlockDataReader.SleeveNumberKey].ToString();
               sleeveNumber = numbers[BlockDataReader.SleeveNumberKey];
            }
            if (numbers.ContainsKey(BlockDataReader.WallNumberKey))
            {
               form.ClampType = numbers[BlockDataReader.WallNumberKey].ToString();
               wallNumber = numbers[BlockDataReader.WallNumberKey];
            }
            if (numbers.ContainsKey(BlockDataReader.ElecNumberKey))
            {
               form.LoadRating = numbers[BlockDataReader.ElecNumberKey].ToString();
               elecNumber = numbers[BlockDataReader.ElecNumberKey];
            }
            if (numbers.ContainsKey(BlockDataReader.HangerNumberKey))
            {
               form.Notes = numbers[BlockDataReader.HangerNumberKey].ToString();
               hangerNumber = numbers[BlockDataReader.HangerNumberKey];
            }
         }

         // The six lists are loaded here so they can be copied into the form below; the same lists
         // are the ones extended after the dialog returns.
         reader.LoadDuctValues();
         reader.LoadPipeValues();
         reader.LoadSleeveValues();
         reader.LoadWallValues();
         reader.LoadElecValues();
         reader.LoadHangerValues();

         // Each stored text present is normalized into one form field; absent keys leave that
         // field as the form set it.
         Dictionary<string, string> texts = reader.ReadTextValues();
         if (texts.Count > 0)
         {
            if (texts.ContainsKey(BlockDataReader.DuctTextKey))
               form.Supplier = TextNormalizer.Normalize(texts[BlockDataReader.DuctTextKey]);
            if (texts.ContainsKey(BlockDataReader.PipeTextKey))
               form.Model = TextNormalizer.Normalize(texts[BlockDataReader.PipeTextKey]);
            if (texts.ContainsKey(BlockDataReader.SleeveTextKey))
               form.Finish = TextNormalizer.Normalize(texts[BlockDataReader.SleeveTextKey]);
            if (texts.ContainsKey(BlockDataReader.WallTextKey))
               form.Coating = TextNormalizer.Normalize(texts[BlockDataReader.WallTextKey]);
            if (texts.ContainsKey(BlockDataReader.ElecTextKey))
               form.Orientation = TextNormalizer.Normalize(texts[BlockDataReader.ElecTextKey]);
            if (texts.ContainsKey(BlockDataReader.HangerTextKey))
               form.Mount = TextNormalizer.Normalize(texts[BlockDataReader.HangerTextKey]);
         }

         // Each form list gets the stored values first, then values from a document-level reader
         // when that reader returns non-null; the reader is called twice, once for the check and
         // once for the values.
         form.Services.AddRange(reader.SleeveValues);
         if (DocumentAttributeReader.Read(AcApp.DocumentManager.MdiActiveDocument) != null)
            form.Services.AddRange(ValueConverter.ToStringList(DocumentAttributeReader.Read(AcApp.DocumentManager.MdiActiveDocument)));
         form.Finishes.AddRange(reader.WallValues);
         if (SharedInstance135.Read(AcApp.DocumentManager.MdiActiveDocument) != null)
            form.Finishes.AddRange(ValueConverter.ToStringList(SharedInstance135.Read(AcApp.DocumentManager.MdiActiveDocument)));
         form.Sizes.AddRange(reader.PipeValues);
         if (AlternateResolver.Resolve(AcApp.DocumentManager.MdiActiveDocument) != null)
            form.Sizes.AddRange(ValueConverter.ToStringList(AlternateResolver.Resolve(AcApp.DocumentManager.MdiActiveDocument)));
         form.Materials.AddRange(reader.DuctValues);
         if (QuaternaryFieldFinder.Find(AcApp.DocumentManager.MdiActiveDocument) != null)
            form.Materials.AddRange(ValueConverter.ToStringList(QuaternaryFieldFinder.Find(AcApp.DocumentManager.MdiActiveDocument)));
         form.Coatings.AddRange(reader.ElecValues);
         if (SharedInstance015.Read(AcApp.DocumentManager.MdiActiveDocument) != null)
            form.Coatings.AddRange(ValueConverter.ToStringList(SharedInstance015.Read(AcApp.DocumentManager.MdiActiveDocument)));
         // Orientations get only the stored hanger values and are the one list of the six left
         // unsorted.
         form.Orientations.AddRange(reader.HangerValues);

         // Sorting runs after both sources are added, so stored and document values are mixed in
         // one order, and AddRange keeps any value that appears in both sources twice.
         form.Materials.Sort();
         form.Sizes.Sort();
         form.Services.Sort();
         form.Finishes.Sort();
         form.Coatings.Sort();

         // Each stored location is read as a TypedValue with TypeCode.String and its Value
         // normalized into one form field.
         TypedValue storedValue = reader.GetValue(BlockDataReader.DuctLocationKey, TypeCode.String);
         form.AnchorType = TextNormalizer.Normalize(storedValue.Value);
         storedValue = reader.GetValue(BlockDataReader.PipeLocationKey, TypeCode.String);
         form.Zone = TextNormalizer.Normalize(storedValue.Value);
         storedValue = reader.GetValue(BlockDataReader.SleeveLocationKey, TypeCode.String);
         form.Level = TextNormalizer.Normalize(storedValue.Value);
         storedValue = reader.GetValue(BlockDataReader.WallLocationKey, TypeCode.String);
         form.Room = TextNormalizer.Normalize(storedValue.Value);
         storedValue = reader.GetValue(BlockDataReader.HangerLocationKey, TypeCode.String);
         form.Comment = TextNormalizer.Normalize(storedValue.Value);
         storedValue = reader.GetValue(BlockDataReader.ElecLocationKey, TypeCode.String);
         form.Reference = TextNormalizer.Normalize(storedValue.Value);

         // Scale and elevation are shown as text; after the dialog they are read back from the
         // same two form fields and parsed.
         Dictionary<string, double> doubles = reader.ReadDoubleValues();
         if (doubles.Count > 0)
         {
            if (doubles.ContainsKey(BlockDataReader.ScaleKey))
               form.Material = doubles[BlockDataReader.ScaleKey].ToString();
            if (doubles.ContainsKey(BlockDataReader.ElevationKey))
               form.HangerType = doubles[BlockDataReader.ElevationKey].ToString();
         }

         // The drawing's Insunits value, cast to int, selects the form's row, and the reader
         // itself is handed to the form as Candidate.
         form.SelectedRow = (int)curDoc_.Database.Insunits;
         form.Candidate = reader;

         // The lock is taken before the modal form and kept for the rest of the command; each
         // early return below disposes it first.
         DocumentLock docLock = curDoc_.LockDocument();
         if (AcApp.ShowModalDialog(form) != DialogResult.OK)
         {
            docLock.Dispose();
            return;
         }

         // A start number of 0 from the form becomes 1; any other value passes through unchanged.
         double startNumber = form.Size;
         if (startNumber == 0d) startNumber = 1d;

         // For the five types other than HANGER, a non-empty chosen text is stored, appended to
         // that type's list only when new, and the list written back under its list key; a
         // non-empty location is stored too. HANGER instead replaces its list with the form's
         // Orientations and its text with Mount, even when those are empty.
         switch (form.SystemType)
         {
            case DRADATOR.MEPsystem.DUCT:
               if (!string.IsNullOrEmpty(form.Supplier))
               {
                  reader.TextValues[BlockDataReader.DuctTextKey] = form.Supplier;
                  if (!reader.DuctValues.Contains(form.Supplier))
                  {
                     reader.DuctValues.Add(form.Supplier);
                     reader.ListValues[BlockDataReader.DuctListKey] = reader.DuctValues;
                  }
               }
               if (!string.IsNullOrEmpty(form.Location))
                  reader.SetValue(BlockDataReader.DuctLocationKey, new TypedValue(18, TextNormalizer.Normalize(form.Location)));
               break;
            case DRADATOR.MEPsystem.PIPE:
               if (!string.IsNullOrEmpty(form.Model))
               {
                  reader.TextValues[BlockDataReader.PipeTextKey] = form.Model;
                  if (!reader.PipeValues.Contains(form.Model))
                  {
                     reader.PipeValues.Add(form.Model);
                     reader.ListValues[BlockDataReader.PipeListKey] = reader.PipeValues;
                  }
               }
               if (!string.IsNullOrEmpty(form.Location))
                  reader.SetValue(BlockDataReader.PipeLocationKey, new TypedValue(18, TextNormalizer.Normalize(form.Location)));
               break;
            case DRADATOR.MEPsystem.SLEEVE:
               if (!string.IsNullOrEmpty(form.Finish))
               {
                  reader.TextValues[BlockDataReader.SleeveTextKey] = form.Finish;
                  if (!reader.SleeveValues.Contains(form.Finish))
                  {
                     reader.SleeveValues.Add(form.Finish);
                     reader.ListValues[BlockDataReader.SleeveListKey] = reader.SleeveValues;
                  }
               }
               if (!string.IsNullOrEmpty(form.Location))
                  reader.SetValue(BlockDataReader.SleeveLocationKey, new TypedValue(18, TextNormalizer.Normalize(form.Location)));
               break;
            case DRADATOR.MEPsystem.WALL:
               if (!string.IsNullOrEmpty(form.Coating))
               {
                  reader.TextValues[BlockDataReader.WallTextKey] = form.Coating;
                  if (!reader.WallValues.Contains(form.Coating))
                  {
                     reader.WallValues.Add(form.Coating);
                     reader.ListValues[BlockDataReader.WallListKey] = reader.WallValues;
                  }
               }
               if (!string.IsNullOrEmpty(form.Location))
                  reader.SetValue(BlockDataReader.WallLocationKey, new TypedValue(18, TextNormalizer.Normalize(form.Location)));
               break;
            case DRADATOR.MEPsystem.ELEC:
               if (!string.IsNullOrEmpty(form.Orientation))
               {
                  reader.TextValues[BlockDataReader.ElecTextKey] = form.Orientation;
                  if (!reader.ElecValues.Contains(form.Orientation))
                  {
                     reader.ElecValues.Add(form.Orientation);
                     reader.ListValues[BlockDataReader.ElecListKey] = reader.ElecValues;
                  }
               }
               if (!string.IsNullOrEmpty(form.Location))
                  reader.SetValue(BlockDataReader.ElecLocationKey, new TypedValue(18, TextNormalizer.Normalize(form.Location)));
               break;
            case DRADATOR.MEPsystem.HANGER:
               reader.ListValues[BlockDataReader.HangerListKey] = form.Orientations;
               reader.TextValues[BlockDataReader.HangerTextKey] = form.Mount;
               if (!string.IsNullOrEmpty(form.Location))
                  reader.SetValue(BlockDataReader.HangerLocationKey, new TypedValue(18, TextNormalizer.Normalize(form.Location)));
               break;
         }
         // These saves run before the base point prompt, so the settings above are kept even when
         // that prompt is cancelled.
         reader.SaveTextValues();
         reader.SaveValues();

         // Offset points are offered only when the form's IsCancelled is true; otherwise
         // offsetRows stays empty and each placement inserts the main point alone.
         bool includeOffsets = form.IsCancelled;
         List<int> offsetRows = new List<int>();
         System.Data.DataTable offsetTable = new System.Data.DataTable();
         if (includeOffsets)
         {
            offsetTable = ActiveDataTableReader.Read(AcApp.DocumentManager.MdiActiveDocument);
            if (offsetTable != null && offsetTable.Rows.Count > 0)
            {
               List<string> offsetNames = new List<string>();
               List<int> firstRows = new List<int>();
               // Only the first row for each name in column 0 is kept: rows named A, B, A give
               // offsetNames A, B and firstRows 0, 1, so the second A row is never used. Column 0
               // is cast to string, so it must hold strings.
               for (int i = 0; i < offsetTable.Rows.Count; i++)
               {
                  string offsetName = (string)offsetTable.Rows[i][0];
                  if (!offsetNames.Contains(offsetName))
                  {
                     offsetNames.Add(offsetName);
                     firstRows.Add(i);
                  }
               }
               // Copy before sorting; the copy keeps first-seen order and is run through
               // ExtensionXmlChecker.Apply so it can be matched against the dialog's selected
               // items.
               List<string> lookup = new List<string>(offsetNames);
               for (int i = 0; i < lookup.Count; i++)
                  lookup[i] = ExtensionXmlChecker.Apply(lookup[i]);
               // Sorting runs after firstRows and lookup are built, so the sorted list only feeds
               // the dialog and its indexes do not line up with firstRows.
               offsetNames.Sort();

               OffsetPointsDialog offsetDialog = new OffsetPointsDialog(curDoc_);
               offsetDialog.Text = "Included Offset Pts";
               offsetDialog.Mode = 2;
               offsetDialog.Items.AddRange(offsetNames);
               // The dialog's result is not checked; whatever SelectedItems holds after it closes
               // is used.
               AcApp.ShowModalDialog(offsetDialog);
               foreach (string selected in offsetDialog.SelectedItems)
               {
                  // The name is converted the same way and looked up in the unsorted, converted
                  // copy; firstRows turns its index into the first table row that has that name.
                  int index = lookup.IndexOf(ExtensionXmlChecker.Apply(selected));
                  // A selection whose converted name is not found in lookup adds no row.
                  if (index > -1) offsetRows.Add(firstRows[index]);
               }
            }
         }

         // Block references in the selection with an attribute whose normalized tag is POINTNUMBER
         // seed placedPoints, so a new point at one of their positions is skipped later. A null
         // selection leaves the list empty.
         SelectionSet selection = SelectionProvider.Select(curDoc_);
         List<Point3d> placedPoints = new List<Point3d>();
         using (Transaction tr = curDoc_.TransactionManager.StartTransaction())
         {
            if (selection != null)
            {
               foreach (ObjectId id in selection.GetObjectIds())
               {
                  try
                  {
                     // An object that is not a block reference makes this cast throw; the message
                     // is written and the loop moves to the next object.
                     BlockReference blockRef = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
                     foreach (ObjectId attId in blockRef.AttributeCollection)
                     {
                        AttributeReference attRef = (AttributeReference)tr.GetObject(attId, OpenMode.ForRead);
                        if (TextNormalizer.Normalize(attRef.Tag) == "POINTNUMBER")
                        {
                           placedPoints.Add(blockRef.Position);
                           break;
                        }
                     }
                  }
                  catch (System.Exception ex)
                  {
                     curDoc_.Editor.WriteMessage("\nError Occured:" + ex.Message);
                  }
               }
            }
            // The transaction only reads, and is committed once every selected object has been
            // visited.
            tr.Commit();
         }

         DRADATOR.Model.LocationPoint anchor = form.Anchor;
         // The anchor's block is imported into the active space before placement. Scale and
         // elevation text that fails to parse gives 0, so a blank scale field yields a zero
         // Scale3d.
         BlockInserter.ImportBlock(curDoc_, anchor.LocationPointName, ActiveSpaceReader.Read(AcApp.DocumentManager.MdiActiveDocument));
         double scale = 0d;
         double.TryParse(form.Material, out scale);
         anchor.Scale = new Scale3d(scale);
         double elevation = 0d;
         double.TryParse(form.HangerType, out elevation);
         anchor.Elevation = elevation;
         // The parsed numbers, not the typed text, are saved as doubles for the next run.
         reader.DoubleValues[BlockDataReader.ScaleKey] = scale;
         reader.DoubleValues[BlockDataReader.ElevationKey] = elevation;
         reader.SaveDoubleValues();

         Editor editor = curDoc_.Editor;
         PromptPointOptions pointOptions = new PromptPointOptions("\nSelect Base point:");
         // Cancelling here ends the command after the settings saves above but before any counter
         // change or insertion.
         PromptPointResult pointResult = curDoc_.Editor.GetPoint(pointOptions);
         if (pointResult.Status != PromptStatus.OK)
         {
            docLock.Dispose();
            return;
         }
         Point3d basePoint = pointResult.Value;

         // When the counter read at the start is below startNumber, the dictionary entry is raised
         // to it; the cast truncates, so a start of 3.7 with a stored 3 stores 3. The entry is
         // saved by SaveIntValues after a placement.
         switch (form.SystemType)
         {
            case DRADATOR.MEPsystem.DUCT:
               if (ductNumber < startNumber)
                  reader.IntValues[BlockDataReader.DuctNumberKey] = (int)startNumber;
               break;
            case DRADATOR.MEPsystem.PIPE:
               if (pipeNumber < startNumber)
                  reader.IntValues[BlockDataReader.PipeNumberKey] = (int)startNumber;
               break;
            case DRADATOR.MEPsystem.SLEEVE:
               if (sleeveNumber < startNumber)
                  reader.IntValues[BlockDataReader.SleeveNumberKey] = (int)startNumber;
               break;
            case DRADATOR.MEPsystem.WALL:
               if (wallNumber < startNumber)
                  reader.IntValues[BlockDataReader.WallNumberKey] = (int)startNumber;
               break;
            case DRADATOR.MEPsystem.ELEC:
               if (elecNumber < startNumber)
                  reader.IntValues[BlockDataReader.ElecNumberKey] = (int)startNumber;
               break;
            case DRADATOR.MEPsystem.HANGER:
               if (hangerNumber < startNumber)
                  reader.IntValues[BlockDataReader.HangerNumberKey] = (int)startNumber;
               break;
         }

         // acadDoc is the late-bound document object used for the undo marks and SendCommand. The
         // offset prompt reuses the base point options with a new message and a keyword.
         object acadDoc = curDoc_.GetAcadDocument();
         pointOptions.Message = "Enter offsets for new point:";
         pointOptions.Keywords.Add("Set new base");
         Point3d newPoint = default(Point3d);
         // blockScale is copied from the anchor once and passed by ref to each insertion;
         // PointNumber starts at startNumber and rises by one per placement.
         Scale3d blockScale = anchor.Scale;
         anchor.PointNumber = startNumber;
         int placedCount = 0;

         pointResult = curDoc_.Editor.GetPoint(pointOptions);
         // The loop runs until the prompt returns a status other than OK or Keyword, such as a
         // cancel; only keywords equal to Undo or Set are acted on, and any other keyword just
         // prompts again.
         while (pointResult.Status == PromptStatus.OK || pointResult.Status == PromptStatus.Keyword)
         {
            if (pointResult.Status == PromptStatus.Keyword)
            {
               string keyword = pointResult.StringResult;
               if (keyword == "Undo")
               {
                  if (placedCount > 0)
                  {
                     placedCount--;
                     docLock.Dispose();
                     // The document lock is released before running UNDO 1 and taken again
                     // afterwards; from this session command the document's SendCommand runs it
                     // at once. Undo runs at most once per point placed in this run, so it cannot
                     // step back into work done before the command. The undone main and offset
                     // positions leave the list and the number steps back with them.
                     acadDoc.GetType().InvokeMember("SendCommand", BindingFlags.InvokeMethod, null, acadDoc, new object[] { "_.UNDO 1\n" });
                     docLock = curDoc_.LockDocument();
                     // With two offset rows and 10 recorded positions, RemoveRange(7, 3) drops the
                     // last main point and its two offsets.
                     placedPoints.RemoveRange(placedPoints.Count - 1 - offsetRows.Count, 1 + offsetRows.Count);
                     anchor.PointNumber = anchor.PointNumber - 1d;
                  }
               }
               else if (keyword == "Set")
               {
                  PromptPointOptions baseOptions = new PromptPointOptions("\nSelect Base point:");
                  PromptPointResult baseResult = curDoc_.Editor.GetPoint(baseOptions);
                  // A cancelled base point prompt keeps the previous base point.
                  if (baseResult.Status == PromptStatus.OK) basePoint = baseResult.Value;
               }
            }
            else
            {
               Point3d offset = pointResult.Value;
               // The picked point is used as a vector added to the base: base (10,5,0) and input
               // (2,3,0) give (12,8,0).
               newPoint = basePoint + new Vector3d(offset.X, offset.Y, offset.Z);
               // A result already in placedPoints is skipped without a message: no undo mark,
               // insertion or counter step.
               if (!placedPoints.Contains(newPoint))
               {
                  placedCount++;
                  Transaction tr = curDoc_.TransactionManager.StartTransaction();
                  // Each placement is wrapped in its own undo mark, closed after the counter is
                  // saved. This lets the Undo keyword remove one main point, its offset points and
                  // the number step together. The marks are called by late binding on the object
                  // from GetAcadDocument.
                  acadDoc.GetType().InvokeMember("StartUndoMark", BindingFlags.InvokeMethod, null, acadDoc, null);
                  using (tr)
                  {
                     // On a failed main insertion the lock is released, the undo mark closed and
                     // the command ends; the using block disposes the transaction without a
                     // commit, and no counter is saved.
                     if (LocationPointInserter.InsertLocationPoint(blockPath, "LocationPoint", ref newPoint, ref blockScale, anchor.LocationPointName, anchor.PointString, anchor.GetWallSizeSummary(), anchor.GetServiceType(), anchor.GetWallSize(), "", anchor.GetRefScheme(), "") != ErrorStatus.OK)
                     {
                        editor.WriteMessage("\nError placing LocationPoint block !!!");
                        docLock.Dispose();
                        acadDoc.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, acadDoc, null);
                        return;
                     }
                     placedPoints.Add(newPoint);
                     foreach (int row in offsetRows)
                     {
                        string offsetName = (string)offsetTable.Rows[row][0];
                        double offsetHeight = (double)offsetTable.Rows[row][1];
                        // Offset points keep the main point's X and Y and add the row's column 1
                        // height to Z: height 2.5 above (12,8,0) gives (12,8,2.5). Column 1 is
                        // cast to double, and these insertion results are not checked.
                        Point3d offsetPoint = newPoint + new Vector3d(0d, 0d, 1d) * offsetHeight;
                        // The description gets the row index as a suffix, so "D12" with row 2
                        // becomes "D12.2". The offset name from column 0 takes the place of the
                        // main point's GetServiceType() value.
                        LocationPointInserter.InsertLocationPoint(blockPath, "LocationPoint", ref offsetPoint, ref blockScale, anchor.LocationPointName, anchor.PointString + "." + row.ToString(), anchor.GetWallSizeSummary(), offsetName, anchor.GetWallSize(), "", anchor.GetRefScheme(), "");
                        placedPoints.Add(offsetPoint);
                     }
                     // PointNumber rises once per main point; the offset points inserted with it
                     // do not advance the number.
                     anchor.PointNumber = anchor.PointNumber + 1d;
                     tr.Commit();
                  }

                  // The counter is compared against the value read at the start, not the current
                  // stored one, and set to the number after the last placed point: starting at 5,
                  // the first placement stores 6.
                  int lastNumber = (int)anchor.PointNumber;
                  switch (form.SystemType)
                  {
                     case DRADATOR.MEPsystem.DUCT:
                        if (ductNumber < lastNumber)
                        {
                           reader.IntValues.Remove(BlockDataReader.DuctNumberKey);
                           reader.IntValues[BlockDataReader.DuctNumberKey] = lastNumber;
                        }
                        break;
                     case DRADATOR.MEPsystem.PIPE:
                        if (pipeNumber < lastNumber)
                        {
                           reader.IntValues.Remove(BlockDataReader.PipeNumberKey);
                           reader.IntValues[BlockDataReader.PipeNumberKey] = lastNumber;
                        }
                        break;
                     case DRADATOR.MEPsystem.SLEEVE:
                        if (sleeveNumber < lastNumber)
                        {
                           reader.IntValues.Remove(BlockDataReader.SleeveNumberKey);
                           reader.IntValues[BlockDataReader.SleeveNumberKey] = lastNumber;
                        }
                        break;
                     case DRADATOR.MEPsystem.WALL:
                        if (wallNumber < lastNumber)
                        {
                           reader.IntValues.Remove(BlockDataReader.WallNumberKey);
                           reader.IntValues[BlockDataReader.WallNumberKey] = lastNumber;
                        }
                        break;
                     case DRADATOR.MEPsystem.ELEC:
                        if (elecNumber < lastNumber)
                        {
                           reader.IntValues.Remove(BlockDataReader.ElecNumberKey);
                           reader.IntValues[BlockDataReader.ElecNumberKey] = lastNumber;
                        }
                        break;
                     case DRADATOR.MEPsystem.HANGER:
                        if (hangerNumber < lastNumber)
                        {
                           reader.IntValues.Remove(BlockDataReader.HangerNumberKey);
                           reader.IntValues[BlockDataReader.HangerNumberKey] = lastNumber;
                        }
                        break;
                  }
                  reader.SaveIntValues();
                  acadDoc.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, acadDoc, null);
                  // The screen is redrawn so each new point shows before the next prompt.
                  editor.UpdateScreen();
               }
            }
            pointResult = curDoc_.Editor.GetPoint(pointOptions);
         }
         // Leaving the loop normally releases the lock taken before the form.
         docLock.Dispose();
      }
   }
}
