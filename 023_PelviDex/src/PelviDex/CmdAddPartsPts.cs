/*
 * Revit external command that places adaptive point instances on the horizontal faces of Parts.
 * Execute checks the license and calls AddPts, which shows an options dialog, saves the chosen
 * settings and then builds the Part list in one of several ways: chosen types, chosen materials,
 * interactive picking or every Part in the document. For each Part it collects the planar and
 * ruled faces whose normals are near vertical, takes the edge endpoints without repeats, and adds
 * the extra edge points returned by AddPtsOnEdge. In transactions it loads the point family,
 * creates a numbered instance for each point not already present in the view, and writes the next
 * free number back to a project counter.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Support;

#endregion

namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction around Execute, so AddPts starts
    /// and commits its own "Load", "Insert" and "Finish" transactions.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdAddPartsPts : IExternalCommand
    {
        #region Private Members
        /// <summary>
        /// Execute assigns this before calling AddPts, and AddPts reads the active UI document
        /// through it.
        /// </summary>
        private ExternalCommandData m_revit = null;
        /// <summary>
        /// Failure text that AddPts appends to before returning false; Execute copies it into msg.
        /// </summary>
        private string m_errorMessage = " ";
        private const double precision = 0.0000001;
        /// <summary>
        /// Parts that receive points. It starts as the Parts in the user's current selection, and
        /// the chosen selection method then replaces or filters it.
        /// </summary>
        private List<Element> items = new List<Element>();
        #endregion

        #region Constructor
        public CmdAddPartsPts()
        {
        }
        #endregion

        #region Implementation of IExternalCommand
        /// <summary>
        /// Implementation of the IExternalCommand interface Execute method
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The license check comes first, so without a license no dialog opens and the command
            // fails with a fixed message.
            if (!(RevitMainApp.ModuleSecurity.CheckLicense()))
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            // Must be set before AddPts runs, because AddPts dereferences it at once.
            m_revit = cmdData;
            try
            {
                // AddPts returns true when the options dialog is cancelled, so a cancel there is
                // reported as success, not failure.
                if (AddPts() == false)
                {
                    msg = m_errorMessage;
                    return Result.Failed;
                }
                return Result.Succeeded;
            }
            catch (System.Exception ex)
            {
                // This also catches the exception Revit's PickObjects throws when the user presses
                // Esc during picking, so that cancel is reported as a failure carrying the
                // exception message.
                msg = ex.Message;
                return Result.Failed;
            }
        }
        #endregion
        /// <summary>
        /// Returns false when a list dialog comes back empty, when no Parts remain, when method is
        /// outside 0 to 4, or when no point family symbol is found. Otherwise it returns true, even
        /// if no new point was created.
        /// </summary>
        private bool AddPts()
        {
            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            #region users select Parts
            // Only Part elements from the current selection are kept. The first one is passed to
            // the dialog as its default.
            foreach (Element elem in RevitConstants.GetElementsByIds(uidoc.Selection.GetElementIds(), doc))
            {
                Part part = elem as Part;
                if(part != null)
                {
                    items.Add(part);
                }
            }
            ConduitPointOptions frm = new ConduitPointOptions();
            if(items.Count > 0)
            {
                frm.foundSelectedParts = true;
                frm.selectedPart = items[0];
            }

            frm.doc = doc;
            // Labels and the keyword order Both, Bottom, Top match ptsOnTop values 0, 1 and 2 as
            // the face filter below uses them.
            frm.typeName = "Wall Pt";
            frm.wallTopBtmBoth = "Mark Top, Bottom, or Both?";
            frm.keywords = new List<string>(new string[] { "Both", "Bottom", "Top" });
            frm.button1 = "Add Parts Points:";
            // Tolerances come from the saved application settings and go only to the dialog; this
            // method does not read them back.
            frm.precision = Properties.Settings.Default.PrecisionLarge;
            frm.precision_small = Properties.Settings.Default.PrecisionSmall;
            frm.overlap = Properties.Settings.Default.Overlap;
            frm.overlap_tiny = Properties.Settings.Default.OverlapTiny;
            frm.overpour = Properties.Settings.Default.Overpour;
            frm.usePartPtType = true;
            IWin32Window window = new Forms.RevitWindow(RevitMainApp.ExtApp.MainWindowHandle);
            DialogResult ans = frm.ShowDialog(window);
            // Cancel and Abort end the command with no changes and no error message.
            if (ans == DialogResult.Cancel || ans == DialogResult.Abort)
                return true;


            // First number to try when naming points. counter0 keeps the start value so the method
            // can tell later whether any number was used.
            int counter = (int)frm.foundPlugNumber;
            int counter0 = counter;
            // method picks how Parts are chosen: 0 by type list, 1 by materials plus picking, 2 by
            // types and materials plus picking, 3 all Parts, 4 keeps the pre-selection.
            // selectionMethod 1 adds a material step to the first four.
            int method = frm.method;
            int selectionMethod = frm.selectionMethod;
            // 0 keeps both face directions, 1 keeps only downward normals, 2 keeps only upward
            // normals.
            int ptsOnTop = frm.ptsOnTop;
            // 1 takes the mark from the dialog text instead of the Part's original type. 2 gives
            // every point the fixed name "Part Pt". 0 and 1 derive the name from each point's
            // geometry.
            int numberType = frm.numberType;
            // 1 copies parameters from the source Part onto each new point. Values above 1 copy
            // them from selectedReference.
            int ptName = frm.ptName;
            int sideOfPart = frm.sideOfPart;
            double sidePerc = frm.sidePerc;
            double addDis = frm.addDis;
            string partPtType = frm.wallPt;

            string lev = frm.selectedLevelName;
            string ptPrefix = frm.ptPrefix;
            ElementId elemLocId = frm.selectedReference;

            // Saved for the next run. SelectionMode becomes 1 for methods 0 and 3, which need no
            // picking, and 2 otherwise. SelectByType is true for methods 0 and 2. For example,
            // method 2 gives SelectionMode 2 and SelectByType true.
            Properties.Settings.Default.NumberType = frm.numberType;
            Properties.Settings.Default.PtsOnTop = frm.ptsOnTop;
            Properties.Settings.Default.SelectionMode = frm.method == 0 || frm.method == 3 ? 1 : 2;
            Properties.Settings.Default.SelectByType = frm.method == 0 || frm.method == 2;
            Properties.Settings.Default.Save();

            #endregion

            #region select Parts
            // Type mode drops the pre-selection and offers each distinct original family/type pair
            // found among all Parts in the document.
            if (method == 0)//types
            {
                #region select Part Types:
                {
                    items.Clear();

                    List<string> choices = new List<string>();
                    
                    List<Element> children = RevitConstants.GetParts(doc);

                    foreach (Element e in children)
                    {
                        Part p = e as Part;
                        if (p != null)
                        {
                            // The key is "Family : Type". The match loop below builds the same
                            // string, so both must stay in the same format or no Part will match.
                            string str = p.get_Parameter(BuiltInParameter.DPART_ORIGINAL_FAMILY).AsValueString() + " : " + p.get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsValueString();
                            // Contains keeps each pair once, so 40 Parts of two types give a list
                            // of two entries.
                            if (!choices.Contains(str))
                                choices.Add(str);
                        }
                    }
                    choices.Sort();

                    List<string> resultList = new List<string>();
                    if (choices.Count > 0)
                    {
                        ListSelectionOptions frm1 = new ListSelectionOptions();
                        frm1.Text = "Select Part Types:";
                        frm1.nameCol = 2;
                        frm1.MyList.AddRange(choices);

                        DialogResult exit = frm1.ShowDialog(window);
                        // An empty result ends the command as a failure, whether the user chose
                        // nothing or closed the dialog.
                        if (frm1.resultList.Count == 0)
                        {
                            return false;
                        }

                        resultList = new List<string>(frm1.resultList);
                        {
                            // Every Part whose family/type key is among the chosen entries is
                            // added, so one choice can bring in many Parts.
                            foreach (Element e1 in children)
                            {
                                Part p = e1 as Part;
                                if (p != null)
                                {
                                    string str = p.get_Parameter(BuiltInParameter.DPART_ORIGINAL_FAMILY).AsValueString() + " : " + p.get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsValueString();
                                    if (resultList.Contains(str))
                                        items.Add(p);
                                }
                            }
                        }
                        #region select Materials:
                        // The optional material step narrows the type-based list; its material
                        // choices come from all Parts, not just the chosen types.
                        if (selectionMethod == 1)
                        {

                            #region Materials

                            choices.Clear();

                            foreach (Element e in children)
                            {
                                Part p = e as Part;
                                if (p != null)
                                {
                                    string str = p.get_Parameter(BuiltInParameter.DPART_MATERIAL_ID_PARAM).AsValueString();
                                    if (!choices.Contains(str))
                                        choices.Add(str);
                                }
                            }
                            choices.Sort();
                            {
                                // The type dialog is disposed before the variable is reused for
                                // the material dialog.
                                frm1.Dispose();
                                frm1 = new ListSelectionOptions();
                                frm1.Text = "Select Materials:";
                                frm1.nameCol = 2;
                                frm1.MyList.AddRange(choices);

                                exit = frm1.ShowDialog(window);
                                if (frm1.resultList.Count == 0)
                                {
                                    return false;
                                }

                                resultList = new List<string>(frm1.resultList);
                            }

                            // Iterating backwards lets RemoveAt drop entries without skipping the
                            // element that slides into the removed slot.
                            for (int index = items.Count - 1; index >= 0; --index)
                            {
                                Part p = items[index] as Part;
                                if (p != null)
                                {
                                    string str = p.get_Parameter(BuiltInParameter.DPART_MATERIAL_ID_PARAM).AsValueString();
                                    if (!resultList.Contains(str))
                                        items.RemoveAt(index);
                                }
                            }
                            #endregion

                        }
                        #endregion
                    }
                }
                #endregion
            }
            else if (method == 1)//materials
            {
                #region select Part Materials:
                {
                    // Material mode builds the material choices first. Without selectionMethod 1,
                    // resultList0 stays empty and the pick filter receives two empty lists.
                    List<string> choices = new List<string>();
                    List<Element> children = RevitConstants.GetParts(doc);

                    List<string> resultList0 = new List<string>();
                    if (selectionMethod == 1)
                    {
                        {
                            choices.Clear();
                            foreach (Element e in children)
                            {
                                Part p = e as Part;
                                if (p != null)
                                {
                                    string str = p.get_Parameter(BuiltInParameter.DPART_MATERIAL_ID_PARAM).AsValueString();
                                    if (!choices.Contains(str))
                                        choices.Add(str);
                                }
                            }
                            choices.Sort();
                            if (choices.Count > 0)
                            {
                                ListSelectionOptions frm1 = new ListSelectionOptions();
                                frm1.Text = "Select Materials:";
                                frm1.nameCol = 2;
                                frm1.MyList.AddRange(choices);

                                frm1.ShowDialog(window);
                                if (frm1.resultList.Count == 0)
                                {
                                    return false;
                                }

                                resultList0 = new List<string>(frm1.resultList);
                            }
                        }
                    }

                    // Pre-selected Parts are discarded, so only what the user picks next is used.
                    items.Clear();

                    // The filter receives no type names and the chosen materials, and it limits
                    // which elements PickObjects lets the user pick.
                    ISelectionFilter selFilter = new myPartSelectionFilter(new List<string>(), resultList0);
                    IList<Reference> refs = uidoc.Selection.PickObjects(ObjectType.Element, selFilter, "Please select Parts. ESC for Cancel.");
                    foreach (Reference reference in refs)
                    {
                        items.Add(RevitConstants.GetElement(reference, doc));
                    }

                }
                #endregion
            }
            else if (method == 2)//types | materials
            {
                #region Part Type | Material:

                // Types-and-materials mode asks for types first. The material list is then limited
                // to Parts of those types, and both lists go to the pick filter.
                items.Clear();

                List<string> choices = new List<string>();

                List<Element> children = RevitConstants.GetParts(doc);

                List<string> types = new List<string>();

                foreach (Element e in children)
                {
                    Part p = e as Part;
                    if (p != null)
                    {
                        string str = p.get_Parameter(BuiltInParameter.DPART_ORIGINAL_FAMILY).AsValueString() + " : " + p.get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsValueString();
                        if (!choices.Contains(str))
                            choices.Add(str);
                    }
                }
                choices.Sort();
                if (choices.Count > 0)
                {
                    ListSelectionOptions frm1 = new ListSelectionOptions();
                    frm1.Text = "Select Part Types:";
                    frm1.nameCol = 2;
                    frm1.MyList.AddRange(choices);

                    DialogResult exit = frm1.ShowDialog(window);
                    if (frm1.resultList.Count == 0)
                    {
                        return false;
                    }

                    types = new List<string>(frm1.resultList);
                }

                List<string> resultList0 = new List<string>();
                if (selectionMethod == 1)
                {
                    {
                        choices.Clear();
                        foreach (Element e in children)
                        {
                            Part p = e as Part;
                            if (p != null)
                            {
                                // types is empty only when the document has no Parts, so the type
                                // check is skipped then.
                                if (types.Count > 0)
                                {
                                    string typeStr = p.get_Parameter(BuiltInParameter.DPART_ORIGINAL_FAMILY).AsValueString() + " : " + p.get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsValueString();
                                    if (!types.Contains(typeStr))
                                        continue;
                                }
                                string str = p.get_Parameter(BuiltInParameter.DPART_MATERIAL_ID_PARAM).AsValueString();
                                if (!choices.Contains(str))
                                    choices.Add(str);
                            }
                        }
                        choices.Sort();
                        if (choices.Count > 0)
                        {
                            ListSelectionOptions frm1 = new ListSelectionOptions();
                            frm1.Text = "Select Materials:";
                            frm1.nameCol = 2;
                            frm1.MyList.AddRange(choices);

                            DialogResult exit = frm1.ShowDialog(window);
                            if (frm1.resultList.Count == 0)
                            {
                                return false;
                            }

                            resultList0 = new List<string>(frm1.resultList);
                        }
                    }
                }

                // The filter gets the chosen types and materials together for the interactive
                // pick.
                ISelectionFilter selFilter = new myPartSelectionFilter(types, resultList0);
                IList<Reference> refs = uidoc.Selection.PickObjects(ObjectType.Element, selFilter, "Please select Foundations. ESC for Cancel.");
                foreach (Reference reference in refs)
                {
                    items.Add(RevitConstants.GetElement(reference, doc));
                }
                #endregion
            }
            else if (method == 3)//all
            {
                #region select Part:
                // All mode takes every Part in the document; the material step can then remove the
                // ones whose material was not chosen.
                items.Clear();
                List<Element> children = RevitConstants.GetParts(doc);

                foreach (Element e in children)
                {
                    Part p = e as Part;
                    if (p != null)
                    {
                        items.Add(p);
                    }
                }

                //filter by material

                if (selectionMethod == 1)
                {
                    List<string> choices = new List<string>();
                    foreach (Element e in children)
                    {
                        Part p = e as Part;
                        if (p != null)
                        {
                            string str = p.get_Parameter(BuiltInParameter.DPART_MATERIAL_ID_PARAM).AsValueString();
                            if (!choices.Contains(str))
                                choices.Add(str);
                        }
                    }
                    choices.Sort();
                    if (choices.Count > 0)
                    {
                        {
                            ListSelectionOptions frm1 = new ListSelectionOptions();
                            frm1.Text = "Select Materials:";
                            frm1.nameCol = 2;
                            frm1.MyList.AddRange(choices);

                            DialogResult exit = frm1.ShowDialog(window);
                            if (frm1.resultList.Count == 0)
                            {
                                return false;
                            }

                            List<string> resultList = new List<string>(frm1.resultList);
                            // Backward loop, as in type mode, so removals do not skip entries.
                            for (int index = items.Count - 1; index >= 0; --index)
                            {
                                Part p = items[index] as Part;
                                if (p != null)
                                {
                                    string str = p.get_Parameter(BuiltInParameter.DPART_MATERIAL_ID_PARAM).AsValueString();
                                    if (!resultList.Contains(str))
                                        items.RemoveAt(index);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            else if (method != 4)
            {
                // Any method value other than 0 to 4 is treated as a cancel. Method 4 skips every
                // branch and keeps the pre-selected Parts.
                m_errorMessage = this.m_errorMessage + "Canceled";
                return false;
            }

            // Also reached in method 4 when nothing was pre-selected.
            if (items.Count == 0)
            {
                m_errorMessage = this.m_errorMessage + "Please select Parts";
                return false;
            }
            #endregion

            #region add points on selected Parts
            // pts1 receives the positions of existing points in the view and pts2 their names.
            // Both are used later so no location or name is created twice.
            List<Element> elems = Parts.AddPartsPointsOnTop.GetListOfElementsInView(doc, false, false);
            List<XYZ> pts1 = new List<XYZ>();//list of current wall pts in view
            HashSet<string> pts2 = new HashSet<string>();
            RevitConstants.GetWallPtsInView(elems, ref pts1, ref pts2);

            Options opt = new Options();
            opt.ComputeReferences = true;

            // pts, plugs and ids are parallel lists: every append adds to all three, so index k
            // means the same point in each. The insert loop depends on this.
            List<XYZ> pts = new List<XYZ>();//list of new pts

            List<DRADATOR.ModelRev.LocationPointRev> plugs = new List<DRADATOR.ModelRev.LocationPointRev>();
            List<ElementId> ids = new List<ElementId>();
            VALRELIOClassLibrary.RevitApp.IniCommitPts();
            
            foreach (Element e in items)
            {
                ElementId id = e.Id;

                string markPt = "";
                GeometryElement geomElement = null;
                Part part = e as Part;
                if (part != null)
                {
                    // Geometry is read only for Parts; any other element reaching this loop gets
                    // no faces and an empty mark.
                    geomElement = part.get_Geometry(opt);
                    //get part pt type
                    if (numberType == 1)
                    {
                        markPt = partPtType;
                        // An "@" in the mark text makes UpdateMarks rewrite markPt for this
                        // element before it is used.
                        if (markPt.IndexOf("@") > -1)
                            RevitConstants.UpdateMarks(e, ref markPt);
                    }
                    else
                        markPt = part.get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsValueString();
                }
                List<PlanarFace> topFaces = new List<PlanarFace>();
                List<RuledFace> topFaces2 = new List<RuledFace>();

                if (geomElement != null)
                {

                    foreach (GeometryObject geomObject in geomElement)
                    {
                        Solid solid = geomObject as Solid;
                        if (solid != null)
                        {
                            //check all faces
                            foreach (Face face in solid.Faces)
                            {
                                PlanarFace pf = face as PlanarFace;
                                if (pf != null)
                                {
                                    // A planar face has one normal, so evaluating it at UV (0, 0)
                                    // is enough.
                                    XYZ normal = pf.ComputeNormal(new UV(0d, 0d));
                                    if (RevitConstants.IsNormalZ(normal, 0.4))
                                    {
                                        // Example: with ptsOnTop 2, a face with normal (0, 0, 1)
                                        // is kept and one with (0, 0, -1) is dropped. With 0, both
                                        // are kept.
                                        if (ptsOnTop == 0 || (ptsOnTop == 1 && normal.Z < 0) || (ptsOnTop == 2 && normal.Z > 0))
                                        {
                                            topFaces.Add(pf);
                                        }
                                    }
                                }
                                else
                                {
                                    RuledFace rf = face as RuledFace;
                                    if (rf != null)
                                    {

                                        // A ruled face's normal varies over the surface, so one
                                        // sample at UV (0.5, 0.5) decides, with a looser tolerance
                                        // than planar faces.
                                        XYZ normal = rf.ComputeNormal(new UV(0.5, 0.5));
                                        if (RevitConstants.IsNormalZ(normal, 0.3))
                                        {
                                            if (ptsOnTop == 0 || (ptsOnTop == 1 && normal.Z < 0) || (ptsOnTop == 2 && normal.Z > 0))
                                            {
                                                topFaces2.Add(rf);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //check all top faces
                foreach (PlanarFace pf in topFaces)
                {
                    if (pf != null)
                    {
                        // Every edge loop is walked, including inner loops around openings, so
                        // hole edges get points too.
                        for (int i = 0; i < pf.EdgeLoops.Size; ++i)
                        {
                            foreach (Edge e1 in pf.EdgeLoops.get_Item(i))
                            {
                                // sideOfPart 4 skips the corner points, so only the points from
                                // AddPtsOnEdge are placed.
                                if (sideOfPart != 4)
                                {
                                    // Evaluate takes a normalized parameter, so 0 and 1 give the
                                    // edge's start and end.
                                    XYZ p1 = e1.Evaluate(0);
                                    XYZ p2 = e1.Evaluate(1);
                                    // FindPoint returns -1 when no matching point is in pts yet.
                                    // Neighbouring edges share corners, so without this check each
                                    // corner would be added twice.
                                    if (RevitConstants.FindPoint(p1, pts) == -1)
                                    {
                                        plugs.Add(new DRADATOR.ModelRev.LocationPointRev(p1, PenetrationKind.WALL.ToString(), 1d, markPt));
                                        pts.Add(p1);
                                        ids.Add(id);
                                    }

                                    if (RevitConstants.FindPoint(p2, pts) == -1)
                                    {
                                        plugs.Add(new DRADATOR.ModelRev.LocationPointRev(p2, PenetrationKind.WALL.ToString(), 1d, markPt));
                                        pts.Add(p2);
                                        ids.Add(id);
                                    }
                                }

                                List<XYZ> pts0 = new List<XYZ>();
                                // Extra points along the edge depend on sideOfPart, sidePerc and
                                // addDis. They are appended without the repeat check used for
                                // corners.
                                RevitConstants.AddPtsOnEdge(e1, sideOfPart, ref pts0, sidePerc, addDis);
                                if (pts0.Count > 0)
                                {
                                    foreach (XYZ p in pts0)
                                    {
                                        plugs.Add(new DRADATOR.ModelRev.LocationPointRev(p, PenetrationKind.WALL.ToString(), 1d, markPt));
                                        pts.Add(p);
                                        ids.Add(id);
                                    }
                                }
                            }
                        }
                    }
                }
                // Ruled faces get the same corner and edge-point handling as planar faces.
                foreach (RuledFace rf in topFaces2)
                {
                    if (rf != null)
                    {
                        for (int i = 0; i < rf.EdgeLoops.Size; ++i)
                        {
                            foreach (Edge e1 in rf.EdgeLoops.get_Item(i))
                            {
                                if (sideOfPart != 4)
                                {
                                    XYZ p1 = e1.Evaluate(0);
                                    XYZ p2 = e1.Evaluate(1);
                                    if (RevitConstants.FindPoint(p1, pts) == -1)
                                    {
                                        plugs.Add(new DRADATOR.ModelRev.LocationPointRev(p1, PenetrationKind.WALL.ToString(), 1d, markPt));
                                        pts.Add(p1);
                                        ids.Add(id);
                                    }

                                    if (RevitConstants.FindPoint(p2, pts) == -1)
                                    {
                                        plugs.Add(new DRADATOR.ModelRev.LocationPointRev(p2, PenetrationKind.WALL.ToString(), 1d, markPt));
                                        pts.Add(p2);
                                        ids.Add(id);
                                    }
                                }
                                
                                List<XYZ> pts0 = new List<XYZ>();
                                RevitConstants.AddPtsOnEdge(e1, sideOfPart, ref pts0, sidePerc, addDis);
                                if (pts0.Count > 0)
                                {
                                    foreach (XYZ p in pts0)
                                    {
                                        plugs.Add(new DRADATOR.ModelRev.LocationPointRev(p, PenetrationKind.WALL.ToString(), 1d, markPt));
                                        pts.Add(p);
                                        ids.Add(id);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            FamilySymbol sym;
            using (Transaction tr = new Transaction(doc))
            {
                tr.Start("Load");
                // The family is loaded in its own transaction, and the symbol whose type name
                // equals the chosen level name is looked up.
                sym = RevitConstants.FindFamilySymbolByFamilyTypeName(RevitConstants.LoadPtFamily(doc), lev);
                tr.Commit();
            }
            // Without a matching symbol, nothing is inserted and the command fails.
            if (sym != null)
            {
                using (Transaction cs = new Transaction(doc))
                {
                    cs.Start("Insert");

                    string name = "";

                    // With numberType 2, every point keeps this fixed name. With 0 or 1, the name
                    // is recomputed for each point in the loop.
                    if (numberType == 2)
                        name = "Part Pt";

                    for (int k = 0; k < pts.Count; ++k)
                    {
                        // Points already in the view are skipped. Adding each new point to pts1
                        // after creation also skips later repeats from this run, such as edge
                        // points that land on a corner.
                        if (RevitConstants.FindPoint(pts[k], pts1) == -1)
                        {
                            if (numberType == 0 || numberType == 1)
                            {
                                name = RevitConstants.GetPointNumber(plugs[k].geomInfo);
                            }

                            // HashSet.Add returns false for a name already used, so the counter
                            // moves past taken names. Example: prefix "P", counter 5, with P5 and
                            // P6 taken, adds P7.
                            while (!pts2.Add(ptPrefix + counter.ToString()))
                            {
                                counter++;
                            }

                            // Post-increment uses 7 for this point and leaves counter at 8 for the
                            // next.
                            int number = counter++;
                            FamilyInstance inst = RevitConstants.CreateAdaptiveInstance(pts[k], sym, doc, ptPrefix + number.ToString(), name, Properties.Settings.Default.PlugSymbol, "", lev);

                            //change parameter
                            if (ptName == 1)
                            {
                                // The source Part's parameters are copied onto the new instance
                                // unless the two ids are equal.
                                if (inst.Id != ids[k])
                                    RevitApp.changeParameter(inst, ids[k]);
                            }
                            else if (ptName > 1)
                            {
                                // With no reference element selected, no parameters are copied.
                                if (elemLocId != null)
                                {
                                    if (inst.Id != elemLocId)
                                        RevitApp.changeParameter(inst, elemLocId);
                                }
                            }
                            pts1.Add(pts[k]);
                        }
                    }

                    // Points are committed before the Finish step, so the created instances exist
                    // when FinishUpdate runs.
                    cs.Commit();

                    // The same Transaction object is started again for a second committed step.
                    cs.Start("Finish");

                    RevitConstants.FinishUpdate(doc);

                    //update parameter plug number
                    if (counter0 < counter)
                    {
                        ProjectParameterWriter param = new ProjectParameterWriter(doc);

                        bool set = param.Counters.ContainsKey(ProjectParameterWriter.GetName(lev));

                        // Stores the next free number under a key built from the level name, so a
                        // later run on that level continues from it.
                        param.Counters[ProjectParameterWriter.GetName(lev)] = counter;

                        param.Write();
                    }
                    cs.Commit();
                }
                // Success is returned even when every point already existed in the view.
                return true;
            }
            else
                return false;
            #endregion
        }
    }
}
