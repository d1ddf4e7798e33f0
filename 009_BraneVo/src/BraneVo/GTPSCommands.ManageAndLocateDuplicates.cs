/*
 * Three AutoCAD commands work on the location-point blocks the user selects, and each one first
 * checks ModuleSecurity.GetPass and then gets its blocks from GTPSUtilityCommands.GetSelectionSet
 * on the shared curDoc_. ManagePoints loads the blocks as LocationPoint objects and shows them in
 * a palette table whose filter columns list the distinct values found. ZoomNum and
 * LocateDuplicateNumbs read the first attribute whose tag contains POINTNUMBER on each block.
 * ZoomNum zooms to the first block whose number matches typed text. LocateDuplicateNumbs finds
 * point numbers used more than once and either renumbers them automatically or walks the user
 * through each copy, and it reports success through the shared DupesResolved flag.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using DRADATOR.Model;
using System.Linq;
using System.Text.RegularExpressions;
using Hangers;

namespace BraneVo
{
	public partial class GTPSCommands : Autodesk.AutoCAD.Runtime.IExtensionApplication
	{
		/// <summary>
		/// Builds the point table in a fixed order: load the selected blocks, bind them into a
		/// PointTableBuilder, gather the distinct values per column, add the fields, finalize the
		/// controls, and only then show the palette.
		/// </summary>
		[CommandMethod("GTPS_ManagePoints", CommandFlags.Session | CommandFlags.NoBlockEditor)]
		public void ManagePoints()
		{
			if (!ModuleSecurity.GetPass())
			{
				return;
			}

			List<LocationPoint> locPoints = new List<LocationPoint>();

			// A null selection ends the command without any message.
			SelectionSet locationPointSel = GTPSUtilityCommands.GetSelectionSet(curDoc_);
			if (locationPointSel == null)
			{
				return;
			}
			foreach (ObjectId bref in locationPointSel.GetObjectIds())
			{
				LocationPoint locPoint = new LocationPoint();

				// Only blocks that CreateLocationPointFromBlk accepts become rows; any other
				// selected object is skipped.
				if (locPoint.CreateLocationPointFromBlk(bref, curDoc_, false))
				{
					locPoints.Add(locPoint);
				}
			}

			PointTableBuilder showLocPanel = new PointTableBuilder(DRADATOR.Library.GTPLBINDINGLIBRARY.gtplLibraryManager.BindingPoints(curDoc_, locPoints));
			showLocPanel.SetItems<LocationPoint>(locPoints);

			List<string> PointDescs = new List<string>();
			List<string> PointPrefixes = new List<string>();
			List<string> PointNumbers = new List<string>();
			List<string> SystemDescs = new List<string>();
			List<string> Elevations = new List<string>();
			List<string> Roles = new List<string>();
			List<string> Layers = new List<string>();

			// Duplicates are dropped with case-sensitive List.Contains, except for prefixes, which
			// are upper-cased first so that "a" and "A" give one entry.
			foreach (LocationPoint lp in showLocPanel.Items)
			{
				if (!PointDescs.Contains(lp.PointDesc))
				{
					PointDescs.Add(lp.PointDesc);
				}
				if (!PointPrefixes.Contains(lp.PointPrefix.ToUpper()))
				{
					PointPrefixes.Add(lp.PointPrefix.ToUpper());
				}
				if (!PointNumbers.Contains(lp.PointNumber.ToString()))
				{
					PointNumbers.Add(lp.PointNumber.ToString());
				}
				if (!SystemDescs.Contains(lp.SystemDesc))
				{
					SystemDescs.Add(lp.SystemDesc);
				}
				if (!Layers.Contains(lp.Layer))
				{
					Layers.Add(lp.Layer);
				}
				// Elevations are compared as two-decimal text, so 3.456 and 3.459 both become
				// "3.46" and give a single entry, and 0.5 becomes "0.50".
				if (!Elevations.Contains(lp.Elevation.ToString("#0.00")))
				{
					Elevations.Add(lp.Elevation.ToString("#0.00"));
				}
				if (!Roles.Contains(lp.Role))
				{
					Roles.Add(lp.Role);
				}
			}
			// The prefix column is added only when at least two distinct upper-cased prefixes
			// exist.
			if (PointPrefixes.Count() > 1)
			{
				TableField PointPrefixInfo = TableField.Create("PointPrefix", PointPrefixes);
				showLocPanel.Fields.Add(PointPrefixInfo);
			}

			TableField PointNumberInfo = TableField.Create("PointNumber", PointNumbers);
			PointNumberInfo.CbType = TableField.FieldType.ALPHANUMERIC;
			showLocPanel.Fields.Add(PointNumberInfo);

			TableField PointDescInfo = TableField.Create("PointDesc", PointDescs);
			showLocPanel.Fields.Add(PointDescInfo);

			TableField SystemDescInfo = TableField.Create("SystemDesc", SystemDescs);
			showLocPanel.Fields.Add(SystemDescInfo);
			
			TableField RoleInfo = TableField.Create("Role", Roles);
			showLocPanel.Fields.Add(RoleInfo);

			TableField LayerInfo = TableField.Create("Layer", Layers);
			showLocPanel.Fields.Add(LayerInfo);

			TableField ElevationInfo = TableField.Create("Elevation", Elevations);
			showLocPanel.Fields.Add(ElevationInfo);

			// Easting and Northing start with empty value lists and are typed as NUMBER.
			TableField EastingInfo = TableField.Create("Easting", new List<string>());
			EastingInfo.CbType = TableField.FieldType.NUMBER;
			showLocPanel.Fields.Add(EastingInfo);

			TableField NorthingInfo = TableField.Create("Northing", new List<string>());
			NorthingInfo.CbType = TableField.FieldType.NUMBER;
			showLocPanel.Fields.Add(NorthingInfo);

			// A second field named "Elevation" is added with the same values, this time typed
			// ALPHANUMERIC.
			TableField ElevationCBInfo = TableField.Create("Elevation", Elevations);
			ElevationCBInfo.CbType = TableField.FieldType.ALPHANUMERIC;
			showLocPanel.Fields.Add(ElevationCBInfo);

			showLocPanel.FINALIZE_CONTROLS();

			GTPSUtilityCommands.ShowPalette(showLocPanel);
		}


		/// <summary>
		/// Prompts for a point number and zooms (margin factor 5) to the first selected block whose
		/// POINTNUMBER attribute matches it, first as case-insensitive text and then as a number.
		/// </summary>
		[CommandMethod("GTPS_ZoomO", CommandFlags.Session | CommandFlags.NoBlockEditor)]
		public void ZoomNum()
		{
			if (!ModuleSecurity.GetPass())
			{
				return;
			}

			PromptStringOptions pso = new PromptStringOptions("");
			pso.Message = "\nLocation Point #:";
			pso.AllowSpaces = true;
			PromptResult pr = curDoc_.Editor.GetString(pso);
			if (pr.Status != PromptStatus.OK) return;
			string pointNumb = pr.StringResult;
			double pointNumb2;
			// isNum allows the numeric fallback below to run only when the whole input parses as a
			// double.
			bool isNum = double.TryParse(pointNumb, out pointNumb2);

			bool foundPoint = false;

			SelectionSet zoomPointSs = GTPSUtilityCommands.GetSelectionSet(curDoc_);
			if (zoomPointSs == null)
			{
				curDoc_.Editor.WriteMessage("\nNo Point locations found!");
				return;
			}
			Transaction zoom = curDoc_.Database.TransactionManager.StartTransaction();
			try
			{
				foreach (ObjectId id in zoomPointSs.GetObjectIds())
				{
					try
					{
						BlockReference bRef = (BlockReference)zoom.GetObject(id, OpenMode.ForRead);

						foreach (ObjectId ids in bRef.AttributeCollection)
						{
							AttributeReference attRef = (AttributeReference)zoom.GetObject(ids, OpenMode.ForRead);
							// The tag test is a case-insensitive substring test, so a tag such as
							// "POINTNUMBER2" also qualifies.
							if (attRef.Tag.ToUpper().Contains("POINTNUMBER"))
							{
								// This is a substring test, so the input "7" also matches "17" or
								// "A7"; the loop takes whichever qualifying block comes first in
								// the selection.
								if(attRef.TextString.ToUpper().Contains(pointNumb.ToUpper()))
								{
									BlockInserter.Zoom(curDoc_, bRef.GeometricExtents.MinPoint, bRef.GeometricExtents.MaxPoint, new Point3d(0, 0, 0), 5);
									foundPoint = true;
									break;
								}
								else
								{
									// Every branch here ends with break, so on each block only the
									// first attribute tagged POINTNUMBER is ever tested.
									if (!isNum) break;

									double attrT = 0.00;
									// The split keeps the text before the first space, so with
									// input "7.0" the text "7 North" gives "7", which parses as 7
									// and equals 7.0, and the view zooms there.
									if (!double.TryParse(Regex.Split(attRef.TextString, "( )", RegexOptions.IgnoreCase)[0], out attrT)) break;
									if (attrT != pointNumb2) break;

									BlockInserter.Zoom(curDoc_, bRef.GeometricExtents.MinPoint, bRef.GeometricExtents.MaxPoint, new Point3d(0, 0, 0), 5);
									foundPoint = true;
									break;
								}
							}
						}
					}
					catch (System.Exception ex)
					{
					   // An error on one block is reported and the search goes on with the next
					   // block.
					   curDoc_.Editor.WriteMessage("\nError Occured:" + ex.ToString());
					}
					// The search stops at the first match; when nothing matches, the command ends
					// without a message.
					if(foundPoint == true)
					{
						break;
					}
				}
				zoom.Commit();
			}
			finally
			{
				if (zoom != null)
				{
                    ((IDisposable)zoom).Dispose();
				}
			}
			
		}

		/// <summary>
		/// Finds point-number texts that occur more than once (ignoring case) among the selected
		/// blocks, then renumbers them automatically or runs an interactive loop of renumbering,
		/// deleting and browsing.
		/// </summary>
		[CommandMethod("GTPS_LocDupes", CommandFlags.Session | CommandFlags.NoBlockEditor)]
		public void LocateDuplicateNumbs()
		{
			if (!ModuleSecurity.GetPass())
			{
				return;
			}

			// DupesResolved is set back to true only on the paths that finish; cancelling the
			// interactive prompt leaves it false.
			DupesResolved = false;

			SelectionSet dupeLocPointSs = GTPSUtilityCommands.GetSelectionSet(curDoc_);
			if (dupeLocPointSs == null)
			{
				curDoc_.Editor.WriteMessage("\nNo Point locations found!");
				DupesResolved = true;
				return;
			}
			int numOfLocPoint = 0;
			// dupes and PointNumbersStr are parallel lists indexed together, with one entry for
			// every block that has a POINTNUMBER attribute, whether or not it is duplicated.
			List<ObjectId> dupes = new List<ObjectId>();
			List<string> PointNumbersStr = new List<string>();
			List<string> dupeNames = new List<string>();
			List<string> pointChars = new List<string>();
			double scaleMultiplier = 10.0;


			Transaction dupe = curDoc_.Database.TransactionManager.StartTransaction();
			try
			{
				foreach (ObjectId id in dupeLocPointSs.GetObjectIds())
				{
					try
					{
						BlockReference bRef = (BlockReference)dupe.GetObject(id, OpenMode.ForRead);

						foreach (ObjectId ids in bRef.AttributeCollection)
						{
							AttributeReference attRef = (AttributeReference)dupe.GetObject(ids, OpenMode.ForRead);
							if (attRef.Tag.ToUpper().Contains("POINTNUMBER"))
							{
								double ptNum = 0;
								// SplitPointNumber's element 0 is used below as the text prefix
								// and element 1 as the numeric part, and the two are joined again
								// to rebuild new numbers.
								pointChars = GTPSUtilityCommands.SplitPointNumber(attRef.TextString);
								// Only texts with a numeric part can become duplicate names, but
								// every text is still recorded, so later searches for free numbers
								// also take non-numeric texts into account.
								if (double.TryParse(pointChars[1], out ptNum))
								{
									// A name is added when its second copy turns up; later copies
									// leave dupeNames unchanged.
									if (PointNumbersStr.Contains(attRef.TextString, StringComparer.OrdinalIgnoreCase))
									{
										if (!dupeNames.Contains(attRef.TextString, StringComparer.OrdinalIgnoreCase))
										{
											dupeNames.Add(attRef.TextString);
										}
									}
								}
								dupes.Add(id);
								PointNumbersStr.Add(attRef.TextString);
								numOfLocPoint += 1;
								// Only the first POINTNUMBER attribute of a block is recorded.
								break;
							}
						}
					}
					catch (System.Exception ex)
					{
						curDoc_.Editor.WriteMessage("\nError Occured:" + ex.ToString());
					}
				}

				// With no duplicates the read-only transaction is aborted and the command reports
				// success.
				if (dupeNames.Count() == 0)
				{
					curDoc_.Editor.WriteMessage("\nNo duplicates were found.");
					DupesResolved = true;
					dupe.Abort();
					return;
				}
				else
				{
					string question = dupeNames.Count + " duplicates detected:  Would you like Manual or Automated renumbering.";
					string title = "Duplicates";
					List<string> choices = new List<string>();
					choices.Add(DRADATOR.Models.GTPLMANUALC.GTPLC_BUTTON_CHOICE_TEXT());
					choices.Add(DRADATOR.Models.GTPLAUTOC.GTPLC_BUTTON_CHOICE_TEXT());
					int answer = DRADATOR.Models.GTPLQUESTIONYESNO.ANSWER_QUESTION(question, title, choices);
					// An answer of 1 renumbers every extra copy automatically; any other answer
					// falls through to the interactive walk-through below.
					if (answer == 1)
					{
						// The document is locked so that the attributes can be opened for write
						// during the session command.
						DocumentLock lockMan = curDoc_.LockDocument();
						for(int dn = 0; dn < dupeNames.Count ; dn++)
						{
							string dupeName = dupeNames[dn];
							pointChars = GTPSUtilityCommands.SplitPointNumber(dupeName);
							// The number part is parsed as a double, as in the collection pass.
							double startNum = double.Parse(pointChars[1]);
							List<int> dupeLocs = new List<int>();
							for (int pn = 0; pn < PointNumbersStr.Count; pn++)
							{
								// A whole-text match ignoring case; each match counts as a copy of
								// this name.
								if (string.Equals(PointNumbersStr[pn], dupeName, StringComparison.OrdinalIgnoreCase))
								{
									dupeLocs.Add(pn);
								}
							}
							// dl starts at 1, so the first copy in selection order keeps its
							// number and each later copy gets a new one.
							for (int dl = 1; dl < dupeLocs.Count; dl++)
							{
								// Searches upward for the first free number: with three copies of
								// "A5" and an existing "A6", the second copy becomes "A7", and the
								// third starts again at 6 and skips the now-used 7 to become "A8".
								double nextNum = startNum + 1;
								while (PointNumbersStr.Contains(pointChars[0] + nextNum.ToString(), StringComparer.OrdinalIgnoreCase))
								{
									nextNum += 1;
								}
								try
								{
									BlockReference bRef = (BlockReference)dupe.GetObject(dupes[dupeLocs[dl]], OpenMode.ForRead);

									foreach (ObjectId ids in bRef.AttributeCollection)
									{
										AttributeReference attRef = (AttributeReference)dupe.GetObject(ids, OpenMode.ForRead);
										if (attRef.Tag.ToUpper().Contains("POINTNUMBER"))
										{
											bRef.UpgradeOpen();
											attRef.UpgradeOpen();
											attRef.TextString = pointChars[0] + nextNum.ToString();
											// The list is updated at once so that the free-number
											// search for the next copy sees this number as taken.
											PointNumbersStr[dupeLocs[dl]] = pointChars[0] + nextNum.ToString();
											break;
										}
									}
								}
								catch (Autodesk.AutoCAD.Runtime.Exception ex)
								{
									curDoc_.Editor.WriteMessage("\nError Occured:" + ex.ToString());
								}
							}
						}
						lockMan.Dispose();
						dupe.Commit();
						curDoc_.Editor.WriteMessage("\nAll Duplicates Resolved.");
						DupesResolved = true;
						return;
					}
				}

				// Interactive mode: zooms to the first copy of the first duplicate name, with a
				// margin factor of 10.
				Editor ed = curDoc_.Editor;
				ed.WriteMessage("\n" + dupeNames.Count() + " duplicates detected\n");

				// IndexOf matches case exactly, which works here because dupeNames[0] was itself
				// taken from PointNumbersStr.
				BlockReference bRef1 = (BlockReference)dupe.GetObject(dupes[PointNumbersStr.IndexOf(dupeNames[0])], OpenMode.ForRead);

				BlockInserter.Zoom(curDoc_, bRef1.GeometricExtents.MinPoint, bRef1.GeometricExtents.MaxPoint, new Point3d(0, 0, 0), scaleMultiplier);

				dupe.Commit();
			}
            finally
            {
                if (dupe != null)
                {
                    ((IDisposable)dupe).Dispose();
                }
            }

            int counter = 0;
			double newNum = 0.00;
			// Erased points get their slot text replaced with "-100", "-101" and so on, so they no
			// longer match any duplicate name.
			double Ydemention = -100.00;
			string currentDupe = dupeNames[0];
			pointChars = GTPSUtilityCommands.SplitPointNumber(currentDupe);
			// counter selects the current name in dupeNames, iDupeLocs holds the indexes of that
			// name's copies in PointNumbersStr and dupes, and iCounter selects the copy being
			// shown.
			List<int> iDupeLocs = new List<int>();
			int iCounter = 0;
			string oldDupe = currentDupe;
			// Holds the last accepted renumber value, which is used to offer the next number as
			// the default; -1 means none yet.
			double newScaleMultiplier = -1.00;
			//find dupe locations
			for (int dl = 0; dl < PointNumbersStr.Count; dl++)
			{
				// Like the collection pass, this match ignores case and compares the whole text.
				if (string.Equals(PointNumbersStr[dl], currentDupe, StringComparison.OrdinalIgnoreCase))
				{
					iDupeLocs.Add(dl);
				}
			}
			PromptKeywordOptions pko = new PromptKeywordOptions("");
			pko.Message = "\nCurrent Duplicate #" + dupeNames[0] + " (" + dupeNames.Count + ")-(" + (iCounter + 1) + "/" + iDupeLocs.Count + ")";
			pko.Keywords.Add("Renumber");
			pko.Keywords.Add("Delete");
			// The answers are told apart by case-sensitive Contains, so "(Prev" and "Next" step
			// between names while "(preV" and "neXt" step between copies of one name.
			pko.Keywords.Add("(Prev #");
			pko.Keywords.Add("Next #)");
			pko.Keywords.Add("(preV " + dupeNames[0]);
			pko.Keywords.Add("neXt " + dupeNames[0] + ")");
			pko.AllowNone = false;
			PromptResult res = curDoc_.Editor.GetKeywords(pko);

			// Any non-OK result, such as Escape, ends the loop without marking the duplicates
			// resolved.
			while (res.Status == PromptStatus.OK)
			{
				if (res.StringResult.Contains("Delete"))
				{
					// Deletion happens only after a Yes in the confirmation box.
					if (System.Windows.Forms.MessageBox.Show(
						"Are you sure you would like to delete this location point?", "Delete?",
						System.Windows.Forms.MessageBoxButtons.YesNo,
						System.Windows.Forms.MessageBoxIcon.Question,
						System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
					{
						Transaction deleteDupe = curDoc_.Database.TransactionManager.StartTransaction();
						try
						{
							try
							{
								DocumentLock lockMan = curDoc_.LockDocument();
								deleteDupe.GetObject(dupes[iDupeLocs[iCounter]], OpenMode.ForWrite).Erase();
								PointNumbersStr[iDupeLocs[iCounter]] = Ydemention.ToString();
								Ydemention -= 1;

								// With more than two copies, only this copy leaves the list; with
								// two, one copy remains, so the name is no longer a duplicate and
								// is dropped, and counter wraps to 0 if it ran past the end.
								if (iDupeLocs.Count > 2)
								{
									iDupeLocs.RemoveAt(iCounter);
									if (iCounter == iDupeLocs.Count) iCounter = 0;
								}
								else
								{
									dupeNames.Remove(dupeNames[counter]);
									if (counter == dupeNames.Count) counter = 0;
									if (dupeNames.Count > 0)
									{
										currentDupe = dupeNames[counter];
										pointChars = GTPSUtilityCommands.SplitPointNumber(currentDupe);
										Application.UpdateScreen();
										Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
									}
								}
								lockMan.Dispose();
							}
							catch
							{

							}
							deleteDupe.Commit();
						}
						finally
						{
							if (deleteDupe != null)
							{
								((IDisposable)deleteDupe).Dispose();
							}
						}
					}
				}
				if(res.StringResult.Contains("Renumber"))
				{
					PromptDoubleOptions pdo = new PromptDoubleOptions("");
					pdo.Message = "\nNew Location Point #:";
					// The += runs before the assignment: after renumbering to 12 the next prompt
					// offers 13.
					if(newScaleMultiplier > -1) pdo.DefaultValue = newScaleMultiplier += 1;
					PromptDoubleResult resNum = curDoc_.Editor.GetDouble(pdo);
					if(resNum.Status == PromptStatus.OK)
					{
						// Math.Round rounds halves to even, so entering 2.5 gives 2 and entering
						// 3.5 gives 4.
						newNum = Math.Round(resNum.Value);
						int existing = 0;
						// The search runs over every recorded point, not only over duplicates, so
						// a number already used by any selected point is refused.
						for (existing = 0; existing < PointNumbersStr.Count; existing++)
						{
							// A whole-text match ignoring case, as in the collection pass.
							if (string.Equals(PointNumbersStr[existing], pointChars[0] + newNum.ToString(), StringComparison.OrdinalIgnoreCase))
							{
								break;
							}
						}
						// A refused number leaves the drawing and all the lists unchanged.
						if (existing < PointNumbersStr.Count)
						{
							curDoc_.Editor.WriteMessage("\nInvalid # entered, already in use.");
							
						}
						else
						{
							Transaction renumber = curDoc_.Database.TransactionManager.StartTransaction();
							try
							{
								try
								{
									DocumentLock lockMan = curDoc_.LockDocument();
									BlockReference bRef = (BlockReference)renumber.GetObject(dupes[iDupeLocs[iCounter]], OpenMode.ForRead);

									foreach (ObjectId ids in bRef.AttributeCollection)
									{
										AttributeReference attRef = (AttributeReference)renumber.GetObject(ids, OpenMode.ForRead);
										if (attRef.Tag.ToUpper().Contains("POINTNUMBER"))
										{
											bRef.UpgradeOpen();
											attRef.UpgradeOpen();
											attRef.TextString = pointChars[0] + newNum.ToString();
											PointNumbersStr[iDupeLocs[iCounter]] = pointChars[0] + newNum.ToString();
											newScaleMultiplier = newNum;
											if (iDupeLocs.Count > 2)
											{
												iDupeLocs.RemoveAt(iCounter);
												if (iCounter == iDupeLocs.Count) iCounter = 0;
											}
											else
											{
												dupeNames.Remove(dupeNames[counter]);
												if (counter == dupeNames.Count) counter = 0;
												if (dupeNames.Count > 0)
												{
													currentDupe = dupeNames[counter];
													pointChars = GTPSUtilityCommands.SplitPointNumber(currentDupe);
													Application.UpdateScreen();
													Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
												}
											}
											break;
										}
									}
									lockMan.Dispose();
								}
								catch (Autodesk.AutoCAD.Runtime.Exception ex)
								{
									curDoc_.Editor.WriteMessage("\nError Occured:" + ex.ToString());
								}
								renumber.Commit();
							}
							finally
							{
								if (renumber != null)
								{
									((IDisposable)renumber).Dispose();
								}
							}
						}
					}
				}
				else if(res.StringResult.Contains("(Prev"))
				{
					// Previous and next wrap around at both ends of dupeNames.
					if (counter != 0) counter -= 1;
					else counter = dupeNames.Count - 1;
					currentDupe = dupeNames[counter];
					pointChars = GTPSUtilityCommands.SplitPointNumber(currentDupe);
				}
				else if(res.StringResult.Contains("Next"))
				{
					if (counter != dupeNames.Count - 1) counter += 1;
					else counter = 0;
					currentDupe = dupeNames[counter];
					pointChars = GTPSUtilityCommands.SplitPointNumber(currentDupe);
				}
				else if (res.StringResult.Contains("(preV"))
				{
					// Stepping between copies wraps around in the same way within iDupeLocs.
					if (iCounter != 0) iCounter -= 1;
					else iCounter = iDupeLocs.Count - 1;
				}
				else if (res.StringResult.Contains("neXt"))
				{
					if (iCounter != iDupeLocs.Count - 1) iCounter += 1;
					else iCounter = 0;
				}
				

				//zoom in to next dupe location
				if (dupeNames.Count > 0)
				{
					// When the current name changes, its copy indexes are rebuilt from
					// PointNumbersStr and display starts again at the first copy.
					if (currentDupe != oldDupe)
					{
						oldDupe = currentDupe;
						iDupeLocs.Clear();
						for (int dl = 0; dl < PointNumbersStr.Count; dl++)
						{
							if (string.Equals(PointNumbersStr[dl], currentDupe, StringComparison.OrdinalIgnoreCase))
							{
								iDupeLocs.Add(dl);
							}
						}
						iCounter = 0;
					}

					Transaction zoomDupe = curDoc_.Database.TransactionManager.StartTransaction();
					try
					{
						// Opens the shown copy only to read its extents for the zoom.
						BlockReference bRef1 = (BlockReference)zoomDupe.GetObject(dupes[iDupeLocs[iCounter]], OpenMode.ForRead);

						//zoom in
						BlockInserter.Zoom(curDoc_, bRef1.GeometricExtents.MinPoint, bRef1.GeometricExtents.MaxPoint, new Point3d(0, 0, 0), scaleMultiplier);
						zoomDupe.Commit();
					}
					finally
					{
						if (zoomDupe != null)
						{
							((IDisposable)zoomDupe).Dispose();
						}
					}

					pko.Keywords.Clear();
					pko.Keywords.Add("Renumber");
					pko.Keywords.Add("Delete");
					pko.Keywords.Add("(Prev #");
					pko.Keywords.Add("Next #)");
					// The per-copy keywords are rebuilt with the current name in upper case, so
					// they follow the name selected.
					pko.Keywords.Add("(preV " + currentDupe.ToUpper());
					pko.Keywords.Add("neXt " + currentDupe.ToUpper() + ")");

					pko.Message = "\nCurrent Duplicate #" + dupeNames[counter] + " (" + dupeNames.Count + ")-(" + (iCounter + 1) + "/" + iDupeLocs.Count + ")";
					res = curDoc_.Editor.GetKeywords(pko);
				}
				else
				{
					// Once every name has been resolved the loop ends and success is reported.
					curDoc_.Editor.WriteMessage("\nAll Duplicates Resolved.");
					DupesResolved = true;
					return;
				}
			}
		}
	}
}
