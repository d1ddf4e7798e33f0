/*
 * Places a point at every corner of the chosen rooms in the active document. Execute wraps the
 * work in one transaction, which is committed only when AddRoomPts succeeds. initialize picks the
 * rooms from the current selection, a fenced pick or every room element. AddRoomPts then collects
 * each boundary segment's endpoints, skips places that already hold a point, and creates one
 * adaptive Wall Pt instance at each remaining location, each with the next free numeric id. The
 * advanced id counter is saved through ProjectParameterWriter for later runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using JalreTec;
using Support;

namespace PelviDex
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdAddRoomPts : IExternalCommand
    {
        /// <summary>
        /// Kept from Execute so the helper methods can reach the active document.
        /// </summary>
        ExternalCommandData m_revit;
        const double precision = 0.0000001;
        /// <summary>
        /// Collects failure reasons, one per line after the leading space, and Execute returns them
        /// to Revit as the failure message.
        /// </summary>
        String m_errorMessage = " ";
        private List<Element> rooms = new List<Element>();

        /// <summary>
        /// Without a license the command fails before any transaction starts. An exception from the
        /// work, such as the one Revit raises on ESC during PickObjects, sets the message and the
        /// Failed result, so the transaction is rolled back.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            if (!RevitMainApp.ModuleSecurity.CheckLicense())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            m_revit = cmdData;
            Result res = Result.Succeeded;
            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            using (Transaction transaction = new Transaction(doc))
            {
                transaction.Start("Room Points");
                try
                {
                    if (!AddRoomPts())
                    {
                        msg = m_errorMessage;
                        res = Result.Failed;
                    }
                }
                catch (Exception ex)
                {
                    msg = ex.Message;        // display the exception message
                    res = Result.Failed;   // and return Result.Failed indicator to Revit
                }

                if (res == Result.Succeeded)
                {
                    TransactionStatus status = transaction.Commit();
                }
                else
                {
                    transaction.RollBack();
                }
            }

            return res;
        }

        /// <summary>
        /// Gathers rooms from the current selection first, and a third Selected button is offered
        /// only if any were found. The chosen button index means 0 Fence, 1 All and 2 Selected. A
        /// result of -1 returns true with only the pre-selected rooms, possibly none.
        /// </summary>
        private bool initialize()
        {
            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Document doc = uidoc.Document;

            foreach (Element el in RevitConstants.Get_Elements(uidoc.Selection.GetElementIds(), doc))
            {
                Room room = el as Room;
                if (room != null)
                {
                    rooms.Add(room);
                }
            }

            int result;
            if (rooms.Count() == 0)
            {
                result = UserPrompt.CommandButtons("Select all rooms in view or Fence off a selection?",
                    "Room Selection", new List<String> { "Fence", "All" });
            }
            else
            {
                result = UserPrompt.CommandButtons(
                    "Use currently selected rooms, select all rooms in view, or Fence off a selection?", "Room Selection",
                    new List<String> { "Fence", "All", "Selected" });
            }

            if (result == -1)
            {
                return true;
            }

            if (result == 0)
            {
                rooms.Clear();
                // The earlier selection is dropped, and only elements that pass the room filter
                // can be picked.
                ISelectionFilter selFilter = new Utils.BasicRoomFilter();
                foreach (Reference item in uidoc.Selection.PickObjects(ObjectType.Element, selFilter, "Please select Rooms. ESC for Cancel."))
                {
                    rooms.Add(RevitConstants.LoadElementFromRef(item, doc));
                }
            }
            else if (result == 1)
            {
                rooms.Clear();
                foreach (Element el in RevitConstants.GetElementsOfCategory(doc, BuiltInCategory.OST_Rooms))
                {
                    if (el is Room)
                    {
                        rooms.Add(el);
                    }
                }
            }
            else if (result != 2)
            {
                m_errorMessage = JalreTec.Utilities.appendWithNewline(m_errorMessage, "Canceled");
                return false;
            }

            // Checked after every branch, so an empty fence or a model without rooms fails here.
            if (rooms.Count() == 0)
            {
                m_errorMessage = JalreTec.Utilities.appendWithNewline(m_errorMessage, "Please select some rooms");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false if initialize fails or the Wall Pt symbol is missing, and true otherwise.
        /// </summary>
        private bool AddRoomPts()
        {
            if (!initialize())
            {
                return false;
            }

            // Fixed at 2, so the boundary branch below is always taken.
            int result = 2;

            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Document doc = uidoc.Document;

            // Positions of existing point blocks go into chkLocs to prevent doubled points, and
            // their id strings go into wIds so new ids do not collide with them.
            List<Element> ectmpDocEls = DRADATOR.ModelRev.LocationPointRev.GetBlocks(doc, false, false);
            List<XYZ> chkLocs = new List<XYZ>();
            HashSet<string> wIds = new HashSet<string>();
            RevitConstants.CollectPointData(ectmpDocEls, ref chkLocs, ref wIds);

            Options opt = new Options();

            ProjectParameterWriter wInfo = new ProjectParameterWriter(doc);
            // Ids start at 3000 unless a start number is stored under WallStartKey.
            // origWallCounter keeps that value so the counter is saved only when ids were used.
            int wallCounter = 3000;
            Dictionary<string, int> results = wInfo.TagStartNumbers;
            if (results.Count > 0)
            {
                if (results.ContainsKey(ProjectParameterWriter.WallStartKey))
                {
                    wallCounter = results[ProjectParameterWriter.WallStartKey];
                }
            }
            int origWallCounter = wallCounter;
            opt.ComputeReferences = true;
            List<XYZ> wLocs = new List<XYZ>();

            foreach (Element el in rooms)
            {
                Room room = (Room)el;
                if (result == 2)
                {
                    SpatialElementBoundaryOptions sp = new SpatialElementBoundaryOptions();
                    // Boundaries come back as one list of segments per boundary loop. A null or
                    // empty result adds no points for that room.
                    IList<IList<BoundarySegment>> boundaryLists = room.GetBoundarySegments(sp);
                    if (boundaryLists != null)
                    {
                        if (boundaryLists.Count() > 0)
                        {
                            foreach (var boundaryList in boundaryLists)
                            {
                                foreach (var boundary in boundaryList)
                                {
                                    // Adjacent segments share endpoints, so the Find check keeps
                                    // each corner only once. Example: the four segments of a
                                    // rectangular room give eight endpoints but only four
                                    // locations.
                                    XYZ start = boundary.GetCurve().GetEndPoint(0);
                                    XYZ end = boundary.GetCurve().GetEndPoint(1);
                                    if (RevitConstants.Find(start, wLocs) == -1)
                                    {
                                        wLocs.Add(start);
                                    }
                                    if (RevitConstants.Find(end, wLocs) == -1)
                                    {
                                        wLocs.Add(end);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            FamilySymbol fSym = null;
            fSym = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilySymbols(doc), "Wall Pt");

            if (fSym != null)
            {
                for (int i = 0; i < wLocs.Count(); i++)
                {
                    // Corners that already hold a point are skipped. Each placed location joins
                    // chkLocs, so a corner shared by two rooms gets only one point.
                    if (RevitConstants.Find(wLocs[i], chkLocs) == -1)
                    {
                        // Moves to the first unused id and reserves it. The post-increment then
                        // leaves the counter one past that id.
                        while (!wIds.Add((wallCounter).ToString()))
                        {
                            wallCounter++;
                        }
                        RevitConstants.CreateAdaptiveInstance(wLocs[i], fSym, doc, (wallCounter++).ToString(), "Room Pt", Properties.Settings.Default.PointLevelParam, "");
                        chkLocs.Add(wLocs[i]);
                    }
                }
                RevitConstants.FinishUpdate(doc);

                // Saved only when ids were used. Remove comes first because Dictionary.Add throws
                // on an existing key.
                if (wallCounter > origWallCounter)
                {
                    wInfo.TagStartNumbers.Remove(ProjectParameterWriter.WallStartKey);
                    wInfo.TagStartNumbers.Add(ProjectParameterWriter.WallStartKey, wallCounter);
                    wInfo.SaveFile();
                }
                return true;
            }
            return false;
        }
    }
}
