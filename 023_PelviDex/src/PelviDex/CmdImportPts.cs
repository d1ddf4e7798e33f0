/*
 * Imports a set of points chosen in a dialog into the active Revit document as point family
 * instances. Execute checks a license, stores the command data and calls ImportPts, which returns
 * false only on hard failures and keeps their reason in m_errorMessage. ImportPts first drops
 * import points already in the model. It then rotates the rest and moves them by one alignment:
 * paired model points, a custom offset, a dialog matrix, or two grid intersections. It settles
 * clashes with existing point elements through Skip/Move/Rename/Import prompts and then places
 * instances for whatever remains. Each stage that changes the document starts and commits the same
 * Transaction object again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using DRADATOR.ModelRev;
using Support;

namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode lets the command open and commit its own transactions, which
    /// ImportPts does several times with one Transaction object.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdImportPts : IExternalCommand
    {
        /// <summary>
        /// Command data from the current call, stored by Execute so ImportPts can reach the active
        /// document; it is null until Execute runs.
        /// </summary>
        Autodesk.Revit.UI.ExternalCommandData m_revit = null;
        /// <summary>
        /// Text reported back to Revit when ImportPts returns false; each failure path overwrites
        /// it with an exception message or a reason such as an empty category.
        /// </summary>
        string m_errorMessage = " ";

        public CmdImportPts()
        {
        }

        /// <summary>
        /// Checks the license first and fails without touching the document if none is found.
        /// ImportPts returning true maps to Succeeded, which includes every path where the user
        /// cancels a dialog; returning false maps to Failed with m_errorMessage. Any exception that
        /// escapes ImportPts is caught here and its message becomes the failure text.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData cmdData, ref string msg, Autodesk.Revit.DB.ElementSet elems)
        {
            try
            {
                if (!RevitMainApp.ModuleSecurity.Checklicense())
                {
                    msg = "License could not be found.";
                    return Autodesk.Revit.UI.Result.Failed;
                }

                // Must be set before ImportPts runs, because ImportPts reads the active document
                // through it.
                m_revit = cmdData;

                bool ret = ImportPts();

                if (!ret)
                {
                    msg = m_errorMessage;
                    return Autodesk.Revit.UI.Result.Failed;
                }

                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
        }

        /// <summary>
        /// Returns false only when an exception is caught while checking existing points or when no
        /// usable family is found for a nested import. Every cancel or alignment that cannot be
        /// made returns true after a message or silently. The import list passes through these
        /// stages in order: removal of flagged alignment points, optional pair matching, removal of
        /// points already in the model, rotation, one transform, reconciliation with existing point
        /// elements, and creation of new instances.
        /// </summary>
        public bool ImportPts()
        {
            // Filled only when the user picks a custom elevation during grid alignment.
            double customElevation = 0;
            Document newDoc = m_revit.Application.ActiveUIDocument.Document;
            // The first use of this transaction only regenerates the document when RevitConstants
            // reports it is needed, and it is committed before the import dialog opens; later
            // stages start it again under other names.
            Autodesk.Revit.DB.Transaction t = new Autodesk.Revit.DB.Transaction(newDoc);
            t.Start("NumberNested");

            if (RevitConstants.NeedsRegeneration(newDoc))
            {
                newDoc.Regenerate();
            }

            t.Commit();

            // Configures the import dialog with the document, browser, progress callback and
            // license object; its results (UsedList, rotation, align, bPairs, bMatch, customPoint,
            // matrix3d) drive everything below.
            ImportOptions pb = new ImportOptions(newDoc, RevitMainApp.m_browser, JalreTec.ProgressBarForm.Run);
            pb.ModuleSecurity = RevitMainApp.ModuleSecurity;
            pb.m_total = 1;
            pb.iCount = 0;

            // A point family name stored as a project parameter takes precedence: if it is set and
            // an instance with that name exists, the dialog starts with it selected. Otherwise the
            // active project location, wrapped in a SiteTransform, is preselected. When the name
            // is set but no instance is found, nothing is preselected.
            string f = (string)new ProjectParameterWriter(newDoc).GetValue(ProjectParameterWriter.PointFamilyName, TypeCode.String);

            if (!string.IsNullOrEmpty(f))
            {
                object instance = RevitConstants.GetFamilyInstanceByName(newDoc, f);
                if (instance != null)
                {
                    pb.sSelect = f;
                    pb.fsDoc = instance;
                }
            }
            else
            {
                ProjectLocation projLoc = newDoc.ActiveProjectLocation;
                if (projLoc != null)
                {
                    object projectLocation = new SiteTransform(projLoc);
                    pb.sSelect = projLoc.Name;
                    pb.fsDoc = projectLocation;
                }
            }

            // Closing the dialog without OK ends the command as a success with no change to the
            // model.
            if (pb.ShowDialog() != DialogResult.OK)
            {
                return true;
            }

            // bMatch decides later whether Z differences are applied when moving points: when
            // true, only X and Y move.
            bool bMatch = pb.bMatch;
            List<BuildingControlPoint> list = pb.UsedList;
            List<BuildingControlPoint> existingCps = new List<BuildingControlPoint>();
            int iRotation = pb.rotation;
            string sAlign = pb.align;
            bool isNested = false;
            bool bPairs = pb.bPairs;
            // Stays the identity until a pair match or a grid match replaces it.
            Matrix3D transform = Matrix3D.Identity;
            BuildingControlPoint sDS2Pt = null;
            BuildingControlPoint sDS3DPt = null;

            // With SDS2 alignment two import points are flags rather than points to place:
            // elevation -1.0 marks the first coordinate point and -2.0 the second. If several
            // points share a flag elevation, the last one seen wins. Both are taken out of the
            // import list so they are never placed, and they feed the grid alignment branch
            // further down.
            if (sAlign == "SDS2")
            {
                foreach (BuildingControlPoint tmpCPpt2 in list)
                {
                    if (tmpCPpt2.Elevation == -1.0)
                    {
                        sDS2Pt = tmpCPpt2;
                        continue;
                    }

                    if (tmpCPpt2.Elevation == -2.0)
                    {
                        sDS3DPt = tmpCPpt2;
                    }
                }

                // Removal happens after the scan so the list is not modified while it is being
                // enumerated.
                if (sDS2Pt != null)
                    list.Remove(sDS2Pt);

                if (sDS3DPt != null)
                    list.Remove(sDS3DPt);
            }

            // Pair matching needs model control points at two distinct elevations. Model blocks
            // are keyed by elevation, then import points are paired, in list order, with model
            // points at the same elevation.
            if (bPairs)
            {
                Hashtable htSplines = new Hashtable();
                List<BuildingControlPoint> sLines = new List<BuildingControlPoint>();
                List<BuildingControlPoint> sPts = new List<BuildingControlPoint>();
                List<Element> splines = BuildingControlPoint.GetBlocks(newDoc, true);

                foreach (Element spline in splines)
                {
                    BuildingControlPoint cpPt = new BuildingControlPoint();

                    if (cpPt.CreateBuildingControlPointFromBlk(spline, newDoc, true))
                    {
                        // Model points are keyed on Elevation. When several share an elevation,
                        // the first one found is kept.
                        if (!htSplines.ContainsKey(cpPt.Elevation))
                            htSplines.Add(cpPt.Elevation, cpPt);
                    }
                }

                // With fewer than two distinct model elevations, pair matching is switched off and
                // the other alignments are tried instead.
                bPairs = htSplines.Count > 1;

                // The first two import points that find a partner decide the transform. Example:
                // imports at elevations 10, 99 and 20 with model points at 10 and 20 pair the
                // first and third imports. If the list ends before two pairs are found, matched
                // stays false and bPairs is turned off.
                if (bPairs)
                {
                    bool matched = false;
                    foreach (BuildingControlPoint tmpCPpt in list)
                    {
                        if (htSplines.ContainsKey(tmpCPpt.Elevation))
                        {
                            sLines.Add(htSplines[tmpCPpt.Elevation] as BuildingControlPoint);
                            sPts.Add(tmpCPpt);
                        }

                        // sMatchPts holds the two import points followed by their two model
                        // partners, in matching order. A successful match stops the scan; a failed
                        // one ends the whole command without importing anything.
                        if (sLines.Count > 1)
                        {
                            List<Point3D> sMatchPts = new List<Point3D>();
                            sMatchPts.Add(new Point3D(sPts[0].Location.X, sPts[0].Location.Y, sPts[0].Location.Z));
                            sMatchPts.Add(new Point3D(sPts[1].Location.X, sPts[1].Location.Y, sPts[1].Location.Z));
                            sMatchPts.Add(new Point3D(sLines[0].Location.X, sLines[0].Location.Y, sLines[0].Location.Z));
                            sMatchPts.Add(new Point3D(sLines[1].Location.X, sLines[1].Location.Y, sLines[1].Location.Z));
                            matched = PointMatcher.MatchUpTwoPoints(sMatchPts, ref transform);
                            if (matched)
                                break;

                            return true;
                        }
                    }

                    bPairs = matched;
                }
            }

            // A second pass over the model's control point blocks drops every import point whose
            // PointString equals that of an existing block, so numbers already present are not
            // imported again. Indices are gathered without duplicates first because one import
            // point can match several blocks.
            List<Element> cpPts = (BuildingControlPoint.GetBlocks(newDoc, true));

            if (cpPts != null && cpPts.Count > 0)
            {
                try
                {
                    List<int> integerList = new List<int>();
                    foreach (Element cpElem in cpPts)
                    {
                        BuildingControlPoint cpPoint = new BuildingControlPoint();

                        if (cpPoint.CreateBuildingControlPointFromBlk(cpElem, newDoc, true))
                        {
                            existingCps.Add(cpPoint);
                            int i = 0;

                            while ((i < list.Count))
                            {
                                if (cpPoint.PointString == list[i].PointString)
                                {
                                    if (!integerList.Contains(i))
                                    {
                                        integerList.Add(i);
                                    }
                                }

                                i = (i + 1);
                            }
                        }
                    }

                    // Removing from the highest index down keeps the lower indices valid. Example:
                    // indices [1, 3] in a list of five remove item 3 first, then item 1; removing
                    // 1 first would shift the old item 3 to index 2.
                    integerList.Sort();
                    for (int i = (integerList.Count - 1); (i >= 0); i--)
                    {
                        list.RemoveAt(integerList[i]);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while reading blocks aborts the command as Failed with the
                    // exception text.
                    m_errorMessage = ex.Message;
                    return false;
                }
            }

            // A rotation value of 1 leaves locations as they are; any other value is handed to
            // RotatePoint for each remaining import point, before any transform below.
            if (iRotation != 1)
            {
                foreach (BuildingControlPoint tmpPt in list)
                {
                    tmpPt.Location = MathXMethods.RotatePoint(tmpPt.Location, iRotation, 1);
                }
            }

            // Only one transform is applied, chosen in this order: the pair-match matrix, then the
            // dialog's custom point as a plain offset added to each location, then the inverse of
            // the dialog's matrix. The grid alignment in the else-if branch runs only when none of
            // these is available and both flag points were found.
            if (bPairs || ((pb.customPoint != null) || (pb.matrix3d != null)))
            {
                foreach (BuildingControlPoint tmpCPpt in list)
                {
                    XYZ tp = tmpCPpt.Location;

                    if (bPairs)
                    {
                        // Multiplying a Point3D by a Matrix3D applies the full affine transform,
                        // translation included.
                        Point3D p3 = new Point3D(tp.X, tp.Y, tp.Z) * transform;
                        tmpCPpt.Location = new XYZ(p3.X, p3.Y, p3.Z);
                    }
                    else if (pb.customPoint != null)
                    {
                        tmpCPpt.Location = pb.customPoint.Point.Add(tp);
                    }
                    else if (pb.matrix3d != null)
                    {
                        // Matrix3D is a value type, so inverting the local copy leaves the
                        // dialog's matrix unchanged; the inverse is rebuilt for every point.
                        Matrix3D a = pb.matrix3d.Matrix;
                        a.Invert();
                        Point3D p3 = new Point3D(tp.X, tp.Y, tp.Z) * a;
                        tmpCPpt.Location = new XYZ(p3.X, p3.Y, p3.Z);
                    }
                }
            }
            else if (sDS2Pt != null && sDS3DPt != null)
            {
                // Each flag point's PointDesc names two grids separated by its first hyphen.
                // Example: "A - 3" gives "A" and "3". Without a hyphen IndexOf returns -1, so the
                // first Substring throws and that name stays empty, while the second becomes
                // Substring(0), the whole trimmed description.
                string sDSgrid = "";
                string sDSpt = "";
                string sDS3Dgrid = "";
                string sDS3Dpt = "";
                try
                {
                    sDSgrid = sDS2Pt.PointDesc.Substring(0, sDS2Pt.PointDesc.IndexOf("-")).Trim();
                }
                catch
                {
                }

                try
                {
                    sDSpt = sDS2Pt.PointDesc.Substring(sDS2Pt.PointDesc.IndexOf("-") + 1).Trim();
                }
                catch
                {
                }

                try
                {
                    sDS3Dgrid = sDS3DPt.PointDesc.Substring(0, sDS3DPt.PointDesc.IndexOf("-")).Trim();
                }
                catch
                {
                }

                try
                {
                    sDS3Dpt = sDS3DPt.PointDesc.Substring(sDS3DPt.PointDesc.IndexOf("-") + 1).Trim();
                }
                catch
                {
                }

                List<Grid> grids = new List<Grid>();
                List<Element> elements = RevitConstants.GetAllGridsFromModel(newDoc);
                foreach (Element element in elements)
                {
                    grids.Add(element as Grid);
                }

                // Grid names are compared after trimming; when several grids match one name, the
                // last one in the collection is kept.
                Grid sdsX = null;
                Grid sdsY = null;
                Grid _3dX = null;
                Grid _3dY = null;
                int i = 0;

                while (i <= (grids.Count - 1))
                {
                    if (grids[i].Name.Trim() == sDSgrid)
                    {
                        sdsX = grids[i];
                    }

                    if (grids[i].Name.Trim() == sDSpt)
                    {
                        sdsY = grids[i];
                    }

                    if (grids[i].Name.Trim() == sDS3Dgrid)
                    {
                        _3dX = grids[i];
                    }

                    if (grids[i].Name.Trim() == sDS3Dpt)
                    {
                        _3dY = grids[i];
                    }

                    i = (i + 1);
                }

                // All four grids must be found; otherwise a message lists both flag descriptions
                // and the command ends without importing.
                if (sdsX == null || sdsY == null || _3dX == null || _3dY == null)
                {
                    MessageBox.Show("Could not find matching GridLines for one of the following Coordinate Control Points: \n" + sDS2Pt.PointDesc + "\n" + sDS3DPt.PointDesc);
                    return true;
                }

                Curve c1 = sdsX.Curve;
                Curve c2 = sdsY.Curve;
                IntersectionResultArray ix = new IntersectionResultArray();
                // Only an Overlap or Subset result counts as a crossing; any other result stops
                // the command. A pair that meets more than once is rejected because one crossing
                // point is needed as an alignment target.
                SetComparisonResult result = c1.Intersect(c2, out ix);
                // Returns the first intersection point, or the origin when the result array is
                // empty.
                Func<IntersectionResultArray, XYZ> getPoint = (IntersectionResultArray rs) =>
                {
                    if (rs.Size <= 0)
                    {
                        return XYZ.Zero;
                    }

                    return rs.get_Item(0).XYZPoint;
                };
                Func<IntersectionResultArray, int> countIntersections = (IntersectionResultArray ir) =>
                {
                    return ir.Size;
                };
                XYZ dsint1 = null;
                XYZ dsint2 = null;
                if (result == SetComparisonResult.Overlap || result == SetComparisonResult.Subset)
                {
                    if (countIntersections(ix) > 1)
                    {
                        MessageBox.Show("The following Grids intersect more than once, therefore they cannot be used for coordinate alignment: \n" + sdsX.Name + "\n" + sdsY.Name);
                        return true;
                    }
                    else
                    {
                        dsint1 = getPoint(ix);
                    }
                }
                else
                {
                    MessageBox.Show("The following Grids do not intersect, therefore they cannot be used for coordinate alignment: \n" + sdsX.Name + "\n" + sdsY.Name);
                    return true;
                }

                // The second flag point's grids are intersected the same way to give the second
                // target point.
                Curve c3 = _3dX.Curve;
                Curve c4 = _3dY.Curve;
                ix = new IntersectionResultArray();
                result = c3.Intersect(c4, out ix);
                if (result == SetComparisonResult.Overlap || result == SetComparisonResult.Subset)
                {
                    if (countIntersections(ix) > 1)
                    {
                        MessageBox.Show("The following Grids intersect more than once, therefore they cannot be used for coordinate alignment: \n" + _3dX.Name + "\n" + _3dY.Name);
                        return true;
                    }
                    else
                    {
                        dsint2 = getPoint(ix);
                    }
                }
                else
                {
                    MessageBox.Show("The following Grids do not intersect, therefore they cannot be used for coordinate alignment: \n" + _3dX.Name + "\n" + _3dY.Name);
                    return true;
                }

                if (dsint1 == null || dsint2 == null)
                {
                    MessageBox.Show("A coordinate match could not be made.");
                    return true;
                }

                // Button indices are 0 Grid, 1 Custom and 2 Choose Level. The -999999.0 sentinel
                // means no override: with Grid or any other answer the crossing points keep their
                // own Z.
                string uselevel = "Use Grid elevations(commonly 0), specify custom elevation, or set elevations to a specific Levels elevation?";
                string duh = "Elevation";
                List<string> glopts = new List<string>();
                glopts.Add("Grid");
                glopts.Add("Custom");
                glopts.Add("Choose Level");
                int grLev = UserPrompt.CommandButtons(uselevel, duh, glopts);
                double elevation = -999999.0;
                if (grLev == 1)
                {
                    bool goodvalue = false;

                    // Keeps asking until the entry parses as a double; an empty or non-numeric
                    // entry simply prompts again.
                    while (!goodvalue)
                    {
                        string customel = UserPrompt.CustomInput("Enter elevation value for grid points (Relative Coordinates).", "Custom Elevation", "");
                        goodvalue = double.TryParse(customel, out customElevation);
                    }

                    elevation = customElevation;
                }
                else if (grLev == 2)
                {
                    List<double> levelelevs = new List<double>();
                    List<string> levstrs = new List<string>();
                    // Labels show each level's Elevation formatted with "00.#" (3 becomes "03",
                    // 12.5 stays "12.5"), but the stored value is ProjectElevation, which is what
                    // the grid points receive.
                    foreach (Element le in new FilteredElementCollector(newDoc).WhereElementIsNotElementType().OfClass(typeof(Autodesk.Revit.DB.Level)).ToElements())
                    {
                        Autodesk.Revit.DB.Level l = (Autodesk.Revit.DB.Level)le;
                        levstrs.Add(l.Name + " (" + l.Elevation.ToString("00.#") + "FT)");
                        levelelevs.Add(l.ProjectElevation);
                    }

                    ListSelectionOptions dlg = new ListSelectionOptions();
                    dlg.Text = "Select Level:";
                    dlg.lbWidth = 20;
                    dlg.cbItems.DataSource = levstrs;
                    IWin32Window revitwin = (DRADATOR.ModelRev.WinUtils.IWin32Window(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle));
                    DialogResult popupResult = dlg.ShowDialog(revitwin);
                    // An empty selection ends the command. The chosen label is mapped back by
                    // IndexOf, so two levels with identical labels both resolve to the first one's
                    // elevation.
                    if (dlg.tbReturn.Count == 0)
                    {
                        return true;
                    }

                    int j = levstrs.IndexOf(dlg.tbReturn[0]);
                    elevation = levelelevs[j];
                }

                // Only the Z of the two targets is replaced; X and Y stay at the grid crossings.
                if (elevation != -999999.0)
                {
                    dsint1 = new XYZ(dsint1.X, dsint1.Y, elevation);
                    dsint2 = new XYZ(dsint2.X, dsint2.Y, elevation);
                }

                // Source points are the two flag points as imported and targets are the two grid
                // crossings in the same order, so each flag point is carried onto the crossing of
                // its own grids. MatchUpTwoPoints fills transform and also returns a rotation that
                // is used when saving shared coordinates.
                List<Point3D> matchPts = new List<Point3D>();
                matchPts.Add(new Point3D(sDS2Pt.Location.X, sDS2Pt.Location.Y, sDS2Pt.Location.Z));
                matchPts.Add(new Point3D(sDS3DPt.Location.X, sDS3DPt.Location.Y, sDS3DPt.Location.Z));
                matchPts.Add(new Point3D(dsint1.X, dsint1.Y, dsint1.Z));
                matchPts.Add(new Point3D(dsint2.X, dsint2.Y, dsint2.Z));

                transform = Matrix3D.Identity;
                double rotation = 0.0;
                if (!PointMatcher.MatchUpTwoPoints(matchPts, ref transform, ref rotation))
                {
                    MessageBox.Show("Those points could not be properly matched!");
                    return true;
                }

                // Optionally stores the alignment as a new project location. Names are compared
                // case-insensitively with every existing location and the prompt repeats until a
                // new name is given; an empty name ends the command, and the matched transform is
                // then not applied to the points.
                bool gSave = false;
                if (MessageBox.Show("Coordinate alignment has been created, would you like to save this off as a new Shared Coordinate system in revit for future use?", "Save Shared Coordinates?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    string query = "Enter name for new shared coordinate system.";
                    string name = "";
                    while (!gSave)
                    {
                        name = UserPrompt.CustomInput(query, "Name", name);
                        if (string.IsNullOrEmpty(name))
                        {
                            return true;
                        }

                        gSave = true;
                        foreach (ProjectLocation loc in m_revit.Application.ActiveUIDocument.Document.ProjectLocations)
                        {
                            if (loc.Name.ToLower() == name.ToLower())
                            {
                                gSave = false;
                                query = "That name already exists. Enter name for new shared coordinate system.";
                            }
                        }
                    }

                    // The project position is written from the inverse of the transform, whose
                    // offsets give the east-west, north-south and elevation values; the rotation
                    // comes back in degrees and is converted to radians. The second Invert
                    // restores the forward matrix, which the loop below uses to move the points.
                    t.Start("SaveNewShared");
                    // The new location is a copy of the active one under the new name; only the
                    // copy's position is changed.
                    ProjectLocation pl = m_revit.Application.ActiveUIDocument.Document.ActiveProjectLocation.Duplicate(name);
                    ProjectPosition position = pl.GetProjectPosition(XYZ.Zero);
                    transform.Invert();
                    position.Angle = rotation * 0.017453292519943295;
                    position.EastWest = transform.OffsetX;
                    position.NorthSouth = transform.OffsetY;
                    position.Elevation = transform.OffsetZ;
                    pl.SetProjectPosition(XYZ.Zero, position);
                    transform.Invert();
                    t.Commit();
                }

                // Moves every remaining import point into model coordinates with the grid-based
                // transform.
                foreach (BuildingControlPoint cPt in list)
                {
                    XYZ cPoint = cPt.Location;
                    Point3D p = new Point3D(cPoint.X, cPoint.Y, cPoint.Z) * transform;
                    cPt.Location = new XYZ(p.X, p.Y, p.Z);
                }
            }

            // Reconciles the remaining import points with the point elements already in the
            // document. For each element with a PointNumber parameter (matched
            // case-insensitively), the first import point with the same PointString is compared by
            // description and by XY position within the unit tolerance, and one of three cases
            // applies.
            cpPts = ElementUtils.GetElements(newDoc, true, true);
            if (cpPts != null)
            {
                t.Start("CheckImportPoints");
                // Each case asks the user only once: -1 means not yet asked, and the first answer
                // is reused for all later points in the same case. Button indices follow the
                // option lists, so choice1 is 0 Skip, 1 Move or 2 Import.
                int choice1 = -1;
                int choice2 = -1;
                int choice3 = -1;

                foreach (Element elem in cpPts)
                {
                    try
                    {
                        foreach (Parameter para in elem.Parameters)
                        {
                            if (para.Definition.Name.ToLower() == "pointnumber")
                            {
                                LocationPointRev cpPoint = new LocationPointRev();
                                cpPoint.CreateLocationPointFromBlk(elem, newDoc, true);

                                int j = 0;
                                // j advances only when nothing is removed; every removal is
                                // followed by break, so the shortened list is never indexed again
                                // in this scan.
                                while (j < list.Count)
                                {
                                    // Z takes no part in this comparison.
                                    bool equalXY = RevitConstants.IsEqualXY(cpPoint.Location, list[j].Location, LocationPointMethods.GetTolerance(LocationPointMethods.GetPointUnits()));
                                    if (cpPoint.PointString == list[j].PointString)
                                    {
                                        // Descriptions count as equal when they match after
                                        // trimming or when the import point has no description at
                                        // all.
                                        if (cpPoint.PointDesc.Trim() == list[j].PointDesc.Trim() || string.IsNullOrEmpty(list[j].PointDesc))
                                        {
                                            // Same number, description and XY: the element only
                                            // takes the import point's role, and the import point
                                            // is dropped.
                                            if (equalXY)
                                            {
                                                BuildingControlPoint.UpdatePointRole(elem, list[j].Role);

                                                list.RemoveAt(j);
                                                break;
                                            }
                                            else
                                            {
                                                if (choice1 == -1)
                                                {
                                                    string message = "One of your import items has the same Number and Description, but different location, than an existing point in your file.  Would you like to SKIP the import point, MOVE the existing item to the import point location, or IMPORT the point anyways?  Your answer will be used for all other import points with the same issue.";
                                                    string title = "APL";
                                                    List<string> options = new List<string>();
                                                    options.Add("Skip");
                                                    options.Add("Move");
                                                    options.Add("Import");
                                                    choice1 = UserPrompt.CommandButtons(message, title, options);
                                                }

                                                // Skip and Move both drop the import point after
                                                // updating the role; Import leaves it in the list so
                                                // a duplicate is created later.
                                                if (choice1 == 0)
                                                {
                                                    BuildingControlPoint.UpdatePointRole(elem, list[j].Role);

                                                    list.RemoveAt(j);
                                                    break;
                                                }
                                                else if (choice1 == 1)
                                                {
                                                    // The move is import minus existing, with Z left
                                                    // unchanged when bMatch is set. Example: existing
                                                    // (10, 20, 5) and import (12, 20, 7) move by (2, 0,
                                                    // 2) without bMatch and by (2, 0, 0) with it.
                                                    XYZ difxyz = new XYZ(list[j].Location.X - cpPoint.Location.X, list[j].Location.Y - cpPoint.Location.Y, (bMatch == false) ? (list[j].Location.Z - cpPoint.Location.Z) : 0);
                                                    bool tmpResult = elem.Location.Move(difxyz);
                                                    BuildingControlPoint.UpdatePointRole(elem, list[j].Role);

                                                    list.RemoveAt(j);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Same number and XY but a different description: Skip
                                            // (0), Rename (1) or Import (2).
                                            if (equalXY)
                                            {
                                                if (choice2 == -1)
                                                {
                                                    string message = "One of your import items has the same Number and Location, but different Description, than an existing point in your file.  Would you like to SKIP the import point, RENAME the existing item to the import point description, or IMPORT the point anyways?  Your answer will be used for all other import points with the same issue.";
                                                    string title = "APL";
                                                    List<string> options = new List<string>();
                                                    options.Add("Skip");
                                                    options.Add("Rename");
                                                    options.Add("Import");
                                                    choice2 = UserPrompt.CommandButtons(message, title, options);
                                                }

                                                if (choice2 == 0)
                                                {
                                                    BuildingControlPoint.UpdatePointRole(elem, list[j].Role);

                                                    list.RemoveAt(j);
                                                    break;
                                                }
                                                else if (choice2 == 1)
                                                {
                                                    // The description is renamed only on a top-level
                                                    // family instance; a point nested in another family
                                                    // keeps its description but still gets the new role.
                                                    FamilyInstance fi = elem as FamilyInstance;
                                                    if (fi != null)
                                                    {
                                                        if (fi.SuperComponent == null)
                                                        {
                                                            bool tmpResult = RevitConstants.GetParameter("PointDescription", elem).Set(list[j].PointDesc);
                                                        }
                                                    }

                                                    BuildingControlPoint.UpdatePointRole(elem, list[j].Role);

                                                    list.RemoveAt(j);
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // Same number but a different description and
                                                // position: Skip (0), Move (1), Move and Rename (2)
                                                // or Import Duplicate (3).
                                                if (choice3 == -1)
                                                {
                                                    string message = "One or more of your import items has the same Number but different location and description from " + "an existing point in your file.  Would you like to Skip the import point, Move or Move and Rename the existing item to the import point location, or Import as a dupicate?  " + "Your answer will be used for all other import points with the same issue.";
                                                    string title = "APL";
                                                    List<string> options = new List<string>();
                                                    options.Add("Skip");
                                                    options.Add("Move");
                                                    options.Add("Move and Rename");
                                                    options.Add("Import Duplicate");
                                                    choice3 = UserPrompt.CommandButtons(message, title, options);
                                                }

                                                if (choice3 == 0)
                                                {
                                                    BuildingControlPoint.UpdatePointRole(elem, list[j].Role);

                                                    list.RemoveAt(j);
                                                    break;
                                                }
                                                else if (choice3 == 1 || choice3 == 2)
                                                {
                                                    XYZ diffxyz = new XYZ(list[j].Location.X - cpPoint.Location.X, list[j].Location.Y - cpPoint.Location.Y, (bMatch == false) ? (list[j].Location.Z - cpPoint.Location.Z) : 0);
                                                    bool tmpResult = elem.Location.Move(diffxyz);
                                                    FamilyInstance fi = elem as FamilyInstance;
                                                    if (fi != null)
                                                    {
                                                        if (fi.SuperComponent == null)
                                                        {
                                                            // Only Move and Rename also rewrites the
                                                            // description, and only on a top-level instance.
                                                            if (choice3 == 2)
                                                            {
                                                                tmpResult = RevitConstants.GetParameter("PointDescription", elem).Set(list[j].PointDesc);
                                                            }
                                                        }
                                                    }

                                                    BuildingControlPoint.UpdatePointRole(elem, list[j].Role);

                                                    list.RemoveAt(j);
                                                    break;
                                                }
                                            }
                                        }

                                        // Once a matching number is found the scan stops, even
                                        // when the user chose Import, so each element is compared
                                        // with at most one import point.
                                        break;
                                    }

                                    j = (j + 1);
                                }

                                break; // There should not be more than one pointnumber parameter in the file
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure during reconciliation aborts the command as Failed with the
                        // exception text.
                        m_errorMessage = ex.Message;
                        return false;
                    }
                }

                t.Commit();
            }

            // Whatever is left after reconciliation is created as new elements.
            FamilySymbol fam = null;
            if (list.Count > 0)
            {
                string query = "Select what Family type of Location points these should be imported as.";
                string title = "APL";
                List<string> options = new List<string>();
                options.Add("Duct");
                options.Add("Pipe");
                options.Add("Sleeve");
                options.Add("Elec");
                options.Add("Wall");
                options.Add("Controlpoint");
                options.Add("Nested Family");
                // Buttons 0 to 5 map position for position onto structLst, so "Sleeve" (2) becomes
                // PenetrationKind.SLEEVE and "Controlpoint" (5) becomes NONE; button 6 takes the
                // nested family path instead. A result of -1 skips creation, and the command then
                // ends without a message.
                int address = UserPrompt.CommandButtons(query, title, options);
                List<PenetrationKind> structLst = new List<PenetrationKind>();
                structLst.Add(PenetrationKind.DUCT);
                structLst.Add(PenetrationKind.PIPE);
                structLst.Add(PenetrationKind.SLEEVE);
                structLst.Add(PenetrationKind.ELEC);
                structLst.Add(PenetrationKind.WALL);
                structLst.Add(PenetrationKind.NONE);
                List<PenetrationKind> structs = structLst;

                if (address > -1)
                {
                    string sfamType = "";
                    if (address == 6)
                    {
                        isNested = true;
                    }

                    // Nested import: the user picks a category, then a type whose family holds
                    // nested points. Cancelling either list ends the command as a success; a
                    // category with no families, or none with nested points, fails with a message
                    // in m_errorMessage.
                    if (isNested)
                    {
                        IWin32Window revitwin = (DRADATOR.ModelRev.WinUtils.IWin32Window(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle));
                        List<string> catnames = RevitConstants.GetNestableFamilyCategoryNames(newDoc);
                        ListSelectionOptions dlg = new ListSelectionOptions();
                        dlg.Text = "Select Category that Family is in:";
                        dlg.lbWidth = 20;
                        dlg.cbItems.DataSource = catnames;
                        dlg.ShowDialog(revitwin);

                        if (dlg.tbReturn.Count == 0)
                        {
                            return true;
                        }

                        int cint = catnames.IndexOf(dlg.tbReturn[0]);
                        dlg.Dispose();
                        List<Family> fams = RevitConstants.GetFamiliesOfCategory(newDoc, catnames[cint]);
                        if (fams.Count == 0)
                        {
                            m_errorMessage = "No families were in Category : " + catnames[cint];
                            return false;
                        }

                        List<FamilySymbol> types = RevitConstants.GetFamilyTypesWithNestedPoints(newDoc, fams);
                        if (types.Count == 0)
                        {
                            m_errorMessage = "No currently loaded families in Category " + catnames[cint] + " have nested points.";
                            return false;
                        }

                        List<string> familynames = new List<string>();
                        foreach (FamilySymbol curr in types)
                        {
                            familynames.Add(curr.Category.Name + " : " + curr.Family.Name + " : " + curr.Name);
                        }

                        dlg = new ListSelectionOptions();
                        dlg.Text = "Select Family:";
                        dlg.lbWidth = 20;
                        dlg.cbItems.DataSource = familynames;
                        DialogResult dialogResult = dlg.ShowDialog(revitwin);

                        if (dlg.tbReturn.Count == 0)
                        {
                            return true;
                        }

                        int fint = familynames.IndexOf(dlg.tbReturn[0]);
                        fam = types[fint];
                    }
                    else
                    {
                        // The enum name, for example "SLEEVE", is turned into a point family name
                        // that is then looked up among the document's family symbols.
                        sfamType = RevitConstants.GetPointFamilyName(structs[address].ToString());
                    }

                    // All new instances are created inside one transaction, which is finished and
                    // regenerated before commit.
                    t.Start("ImportPoints");
                    FamilySymbol symbol = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilySymbols(newDoc), sfamType);
                    int importCount = 0;

                    foreach (BuildingControlPoint cps in list)
                    {
                        XYZ importPoint = cps.Location;
                        if (isNested)
                        {
                            // The host family is placed at the import point, and its nested point
                            // subcomponent is then moved onto that point below.
                            FamilyInstance tmp = RevitConstants.FamilyInstance(importPoint, fam, StructuralType.NonStructural);
                            importCount++;

                            // Only the first VALRELIO subcomponent is handled. Its point is moved
                            // onto the import location, and the loop breaks after it whether or
                            // not setting values worked.
                            foreach (ElementId id in tmp.GetSubComponentIds())
                            {
                                Element ele = newDoc.GetElement(id);
                                if ((RevitConstants.GetElement(ele.GetTypeId(), newDoc) as FamilySymbol).Family.Name == "VALRELIO")
                                {
                                    // We need to take the offset between the named point and the point on the element
                                    XYZ ptOffset = RevitConstants.GetRevitElementLocation(ele.Location);
                                    // Moves the nested point by the gap between its current
                                    // position and the import point, so the named point rather
                                    // than the host origin lands on the import location; Z is
                                    // ignored when bMatch is set.
                                    XYZ diffxyz = new XYZ(importPoint.X - ptOffset.X, importPoint.Y - ptOffset.Y, (bMatch == false) ? (importPoint.Z - ptOffset.Z) : 0);
                                    bool tmpResult = ele.Location.Move(diffxyz);
                                    try
                                    {
                                        Parameter p = RevitConstants.GetParameter("PointNumber", ele);
                                        Parameter pr = RevitConstants.GetParameter("PointRole", ele);
                                        // PointNumber is written only when the nested point's own
                                        // value is empty. If the nested point names a parameter
                                        // through LinkedParam, that parameter on the host instance
                                        // is used instead, and its role partner is found by
                                        // swapping "PointNumber" for "PointRole" in the name, so
                                        // "PointNumber2" pairs with "PointRole2".
                                        if (p != null)
                                        {
                                            if (string.IsNullOrEmpty(RevitConstants.GetParameterString(p)))
                                            {
                                                string lp = RevitConstants.GetParameterString(RevitConstants.GetParameter("LinkedParam", ele));
                                                if (!string.IsNullOrEmpty(lp))
                                                {
                                                    Parameter np = RevitConstants.GetParameter(lp, tmp);
                                                    if (np != null)
                                                    {
                                                        p = np;
                                                    }

                                                    Parameter npr = RevitConstants.GetParameter(lp.Replace("PointNumber", "PointRole"), tmp);
                                                    if (npr != null)
                                                    {
                                                        pr = npr;
                                                    }
                                                }

                                                bool bResult = p.Set(cps.PointString);
                                                try
                                                {
                                                    // A failure while setting the role is ignored, so
                                                    // the point number that was already set stands.
                                                    bool bRole = pr.Set(cps.Role);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }

                                        break;
                                    }
                                    catch
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else if (RevitConstants.GetRevitFamily(newDoc)?.IsAdaptive == false)
                        {
                            if (symbol != null)
                            {
                                // Non-adaptive placement puts one instance at the point, then
                                // writes the description and system description through
                                // SetClicNamedPointInfo.
                                FamilyInstance tmp = RevitConstants.FamilyInstance(importPoint, symbol, StructuralType.NonStructural);
                                bool tmpValue = RevitConstants.SetClicNamedPointInfo(newDoc, tmp, cps.PointDesc, cps.SystemDesc);
                                importCount++;
                            }
                        }
                        else
                        {
                            if (symbol != null)
                            {
                                // Adaptive placement passes number, description, role and system
                                // description directly; in both branches a point is counted only
                                // when a symbol was found.
                                FamilyInstance tmp = RevitConstants.CreateAdaptiveInstance(importPoint, symbol, newDoc, cps.PointString, cps.PointDesc, cps.Role, "", cps.SystemDesc);
                                importCount++;
                            }
                        }
                    }

                    RevitConstants.FinishUpdate(newDoc);
                    m_revit.Application.ActiveUIDocument.Document.Regenerate();
                    t.Commit();
                    // The count covers only instances actually created, not points skipped for
                    // lack of a symbol.
                    MessageBox.Show("Import Complete:" + Environment.NewLine + importCount.ToString() + " created.");
                }
            }
            else
            {
                // Reached when every import point was removed as already present, skipped or
                // reconciled.
                MessageBox.Show("No new or modified points were found.");
            }

            list.Clear();
            return true;
        }
    }
}
