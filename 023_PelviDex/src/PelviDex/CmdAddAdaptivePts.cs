/*
 * Adds point family instances at the placement points of adaptive components, after a dialog picks
 * the family type, labelling and which components to use. Execute checks the licence, then runs
 * AddPts, whose result or exception message becomes the command result. AddPts gathers components
 * from the current selection, a type list, on-screen picking or the whole model. It then runs four
 * transactions in order. The first moves existing point elements onto their reference points, the
 * second looks up the family type, the third inserts new instances, and the fourth stores the next
 * label number.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DRADATOR.ModelRev;
using Support;


namespace PelviDex
{

    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdAddAdaptivePts : IExternalCommand
    {

        ExternalCommandData m_revit;

        private const double precision = 0.0000001;

        string m_errorMessage = " ";

        List<Autodesk.Revit.DB.Element> items = new List<Autodesk.Revit.DB.Element>();
        /// <summary>
        /// CmdAddAdaptivePts
        /// </summary>
        public CmdAddAdaptivePts()
        {
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="cmdData">cmdData</param>
        /// <param name="msg">msg</param>
        /// <param name="elems">elems</param>
        /// <returns>Autodesk.Revit.UI.Result</returns>
        public
        Autodesk.Revit.UI.Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The licence is checked before anything else, so an unlicensed run fails without
            // reading the document or showing a dialog.
            if (RevitMainApp.ModuleSecurity.egh() == false)
            {
                msg = "License could not be found.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            m_revit = cmdData;
            try
            {
                // AddPts returns false for its own failure cases, and m_errorMessage carries
                // whatever text it appended. Exceptions thrown inside it are caught below,
                // including the one PickObjects raises when the user presses ESC.
                if (AddPts() == false)
                {
                    msg = m_errorMessage;
                    return Autodesk.Revit.UI.Result.Failed;
                }
                else
                    return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (System.Exception ex)
            {
                msg = ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }

        }

        /// <summary>
        /// AddPts
        /// </summary>
        /// <returns>bool</returns>
        private bool AddPts()
        {
            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Document doc = m_revit.Application.ActiveUIDocument.Document;

            // SELECTED ADAPTIVE COMPONENTS
            foreach (Autodesk.Revit.DB.Element e in RevitConstants.dxg(uidoc.Selection.GetElementIds(), doc))
            {
                // Only adaptive family instances from the pre-selection are kept. They are the
                // working set when the dialog choice is 4, because that branch leaves items
                // untouched.
                Autodesk.Revit.DB.FamilyInstance ad = e as Autodesk.Revit.DB.FamilyInstance;
                if (ad != null)
                {
                    if (AdaptiveComponentInstanceUtils.IsAdaptiveComponentInstance(ad))
                    {
                        items.Add(e);
                    }
                }
            }

            ConduitPointOptions addPtFrm = new ConduitPointOptions();

            // gug is set only when the pre-selection held at least one adaptive component.
            if (items.Count > 0)
                addPtFrm.gug = true;

            addPtFrm.gum = doc;
            addPtFrm.gtb = "Wall Pt";
            addPtFrm.gub = "Mark Top, Bottom, or Both?";
            addPtFrm.gud = new List<string>() { "Both", "Bottom", "Top" };

            // AddAdaptivePt
            addPtFrm.guk = "Add Adaptive Component Points:";
            // The form's remaining fields are loaded from saved user settings, so the dialog
            // reopens with the previous choices.
            addPtFrm.gtj = SingletonHolder54.qaj(Properties.Settings.Default);

            addPtFrm.gtf = Holder170.nrz(Properties.Settings.Default);

            addPtFrm.gtg = OffsetSettingReader.pnn(Properties.Settings.Default);

            addPtFrm.gth = Holder413.olk(Properties.Settings.Default);

            addPtFrm.gti = Holder318.odu(Properties.Settings.Default);

            addPtFrm.gtd = false;

            IWin32Window owner = new Utils.RevWindowHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);

            DialogResult result = addPtFrm.ShowDialog(owner);

            // Cancelling the dialog returns true, so the command reports success without changing
            // the model.
            if (result == DialogResult.Cancel || result == DialogResult.Abort)
                return true;

            // gtt is cast to int, which drops any fraction. This value is the first label number
            // handed out below.
            int labelnumber = (int)addPtFrm.gtt;

            int start = labelnumber;

            int mark = addPtFrm.gsn;
            int labelType = addPtFrm.gsl;

            string param = addPtFrm.gsm;
            string type_name = addPtFrm.gta;
            string instance_name = addPtFrm.gte;

            Holder121.noc(Properties.Settings.Default, labelType);

            OffsetSetter.muh(Properties.Settings.Default, addPtFrm.gsq);
            // The settings are written before the chosen mode runs, so they persist even if
            // selection later fails. For example, mark 2 stores 2 here and true on the next line,
            // while mark 3 stores 1 and false.
            Holder342.ofs(Properties.Settings.Default, (mark == 0 || mark == 3) ? 1 : 2);
            Holder268.nzv(Properties.Settings.Default, (mark == 0 || mark == 2));
            Properties.Settings.Default.Save();

            int bb = addPtFrm.gsp;
            ElementId bb2 = addPtFrm.gul;

            // Mode 0 lists the distinct names of the family instances returned by dxy, lets the
            // user choose some, and keeps every instance whose name was chosen.
            if (mark == 0)
            {
                items.Clear();
                List<string> fsNames = new List<string>();
                List<Autodesk.Revit.DB.Element> fs = RevitConstants.dxy(doc);
                List<Autodesk.Revit.DB.Element>.Enumerator fs_3 = fs.GetEnumerator();

                while (fs_3.MoveNext())
                {
                    Autodesk.Revit.DB.FamilyInstance fi = fs_3.Current as Autodesk.Revit.DB.FamilyInstance;

                    if (fi != null)
                    {
                        // Names are de-duplicated before sorting, so each type appears once in the
                        // list dialog.
                        if (!fsNames.Contains(fi.Name))
                            fsNames.Add(fi.Name);
                    }
                }
                {
                    fsNames.Sort();

                    if (fsNames.Count > 0)
                    {
                        
                        ListSelectionOptions block = new ListSelectionOptions();
                        block.Text = "Select Types:";
                        block.fxb = 2;
                        block.fxc.AddRange(fsNames);

                        block.ShowDialog(owner);

                        // Choosing nothing ends the command as failed with no text added to the
                        // message.
                        if (block.fwz.Count == 0)
                            return false;

                        List<string> friends = block.fwz.ToList();

                        fs_3 = fs.GetEnumerator();

                        while (fs_3.MoveNext())
                        {
                            Autodesk.Revit.DB.Element i = fs_3.Current;
                            Autodesk.Revit.DB.FamilyInstance fi = i as Autodesk.Revit.DB.FamilyInstance;

                            if (fi != null)
                            {
                                if (friends.Contains(fi.Name))
                                {
                                    items.Add(i);
                                }
                            }
                        }
                    }
                }
            
            }

            // Mode 1 replaces the working set with elements picked on screen through the filter,
            // which is built with an empty name list.
            if (mark == 1)
            {
                items.Clear();

                ISelectionFilter Selection_001 = new PointCommand.CmdSelectionFilter_Wall_002(new List<string>());
                IEnumerator<Autodesk.Revit.DB.Reference> refblocks = uidoc.Selection.PickObjects(ObjectType.Element, Selection_001, "Please select Adaptive Components. ESC for Cancel.").GetEnumerator();

                while (refblocks.MoveNext())
                {
                    Autodesk.Revit.DB.Reference refblock = refblocks.Current;
                    items.Add(RevitConstants.LoadElementFromRef(refblock, doc));
                }
            }

            // Mode 2 first lets the user choose types, then passes those names to the pick filter.
            if (mark == 2)
            {
                items.Clear();

                List<string> blockNames = new List<string>();

                List<Autodesk.Revit.DB.Element> friends = RevitConstants.dxy(doc);
                List<Autodesk.Revit.DB.Element>.Enumerator friends_3 = friends.GetEnumerator();

                while (friends_3.MoveNext())
                {
                    Autodesk.Revit.DB.FamilyInstance fi = friends_3.Current as Autodesk.Revit.DB.FamilyInstance;

                    if (fi != null)
                    {
                        if (!blockNames.Contains(fi.Name))
                            blockNames.Add(fi.Name);
                    }
                }

                blockNames.Sort();

                if (blockNames.Count > 0)
                {
                    ListSelectionOptions block = new ListSelectionOptions();
                    block.Text = "Select Types:";
                    block.fxb = 2;
                    block.fxc.AddRange(blockNames);

                    block.ShowDialog(owner);

                    if (block.fwz.Count == 0)
                        return false;

                    // If dxy returns no family instances, no list is shown and blockNames stays
                    // empty for the filter.
                    blockNames = block.fwz.ToList();
                }

                

                //ws stores the name of family should be selected in view
                ISelectionFilter Selection_002 = new PointCommand.CmdSelectionFilter_Wall_002(blockNames);

                IEnumerator<Autodesk.Revit.DB.Reference> refblocks = uidoc.Selection.PickObjects(ObjectType.Element, Selection_002, "Please select Adaptive Components. ESC for Cancel.").GetEnumerator();

                while (refblocks.MoveNext())
                {
                    Autodesk.Revit.DB.Reference refblock = refblocks.Current;
                    items.Add(RevitConstants.LoadElementFromRef(refblock, doc));
                }
            }

            // Mode 3 takes every element dxy returns, without any name filter.
            if (mark == 3)
            {
                items.Clear();
                items = RevitConstants.dxy(doc);
            }

            // Mode 4 keeps the adaptive components from the pre-selection. Any value outside 0 to
            // 4 ends the command as failed with "Canceled".
            if (mark == 4)
            {}
            else if (mark < 0 || mark > 4)
            {
                m_errorMessage = m_errorMessage + "Canceled";
                return false;
            }

            if (items.Count == 0)
            {
                m_errorMessage = m_errorMessage + "Please select Adaptive Components";
                return false;
            }

            // The existing point elements are read once. ptsplnroot receives their positions and
            // serves as the occupied-position list for the duplicate check during insertion.
            List<Autodesk.Revit.DB.Element> plns = LocationPointRev.GetBlocks(doc, false, false);
            List<Autodesk.Revit.DB.XYZ> ptsplnroot = new List<Autodesk.Revit.DB.XYZ>();
            HashSet<string> ptsplnid = new HashSet<string>();
            RevitConstants.CollectPointData(plns, ref ptsplnroot, ref ptsplnid);

            List<LocationPointRev> pts = new List<LocationPointRev>();
            List<Autodesk.Revit.DB.ElementId> ptEids = new List<Autodesk.Revit.DB.ElementId>();

            using (Transaction tout = new Transaction(doc, "Update existing"))
            {
                tout.Start();
                List<Autodesk.Revit.DB.Element>.Enumerator _001 = items.GetEnumerator();
                while (_001.MoveNext())
                {
                    Autodesk.Revit.DB.Element ad = _001.Current;
                    ElementId adId = ad.Id;
                    FamilyInstance fi = ad as FamilyInstance;

                    // Each placement point id of the component is matched against existing point
                    // elements by comparing the id text stored in their PointElement parameter.
                    IList<ElementId> ptids = AdaptiveComponentInstanceUtils.GetInstancePlacementPointElementRefIds(fi);
                    IEnumerator<ElementId> _002 = ptids.GetEnumerator();
                    while (_002.MoveNext())
                    {
                        ElementId eid = _002.Current;

                        bool goget = false;

                        List<Autodesk.Revit.DB.Element>.Enumerator _003 = plns.GetEnumerator();

                        while (_003.MoveNext())
                        {
                            Autodesk.Revit.DB.Element i = _003.Current;

                            Autodesk.Revit.DB.Parameter parm = RevitConstants.dsx("PointElement", i);
                            string lpEid = ElementIdGetter2.ppp(parm);
                            // When ppp yields nothing from the parameter, mkg is tried as a second
                            // way to read the same parameter.
                            if (String.IsNullOrEmpty(lpEid))
                                lpEid = ParameterStringReader.mkg(parm);

                            if (lpEid == eid.ToString())
                            {
                                goget = true;

                                Autodesk.Revit.DB.ReferencePoint rp_001 = doc.GetElement(eid) as Autodesk.Revit.DB.ReferencePoint;
                                Autodesk.Revit.DB.XYZ point_001 = RevitConstants.dwm(i.Location);

                                // A matched point element that has drifted is moved by the
                                // difference to the reference point. ptsplnroot is then updated,
                                // so the new position counts as occupied and the old one is
                                // dropped.
                                if (!rp_001.Position.IsAlmostEqualTo(point_001))
                                {
                                    Autodesk.Revit.DB.XYZ dPt_001 = rp_001.Position.Subtract(point_001);
                                    bool moveok_001 = i.Location.Move(dPt_001);

                                    ptsplnroot.Add(rp_001.Position);
                                    bool success = ptsplnroot.Remove(point_001);
                                }
                            }
                        }

                        // A placement point with no matching point element is queued for creation.
                        // pts and ptEids are filled together, so pts[i] and ptEids[i] always
                        // belong to the same component.
                        if (!goget)
                        {
                            Autodesk.Revit.DB.ReferencePoint rp_001 = doc.GetElement(eid) as Autodesk.Revit.DB.ReferencePoint;
                            LocationPointRev pt = new LocationPointRev(rp_001.Position, PenetrationKind.WALL.ToString(), 1.0, fi.Name);
                            pt.BlockId_ = eid;
                            SetLocation.opf(pt, rp_001.Position);

                            pts.Add(pt);
                            ptEids.Add(adId);
                        }
                    }
                }

                tout.Commit();
            }

            FamilySymbol oFamilySymbol;

            using (Transaction tout = new Transaction(doc, "Load"))
            {
                tout.Start();

                // If the type named in the dialog is not found, the command fails here. The moves
                // already committed in the earlier transaction remain.
                oFamilySymbol = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilySymbols(doc), type_name);

                tout.Commit();
            }

            if (oFamilySymbol == null)
                return false;

            using (Transaction tout = new Transaction(doc, "Insert"))
            {
                tout.Start();

                string ws = "";

                // labelType 1 uses the dialog's parameter text for every point, and 2 uses a fixed
                // label. 0 computes a label per point inside the loop, and any other value leaves
                // the label empty.
                if (labelType == 1)
                    ws = param;
                else if (labelType == 2)
                    ws = "Part Pt";

                for (int i = 0; i < pts.Count; i++)
                {
                    // Find returning -1 means no point is recorded at this position. Adding the
                    // new position after creation stops a second instance being placed there, even
                    // when two components share a placement point.
                    int find = RevitConstants.Find(SingletonHolder50.qab(pts[i]), ptsplnroot);
                    if (find == -1)
                    {
                        if (labelType == 0)
                            ws = RevitConstants.ToPointName(Holder186.ntg(pts[i]));

                        // The post-increment numbers instances consecutively. Starting at 5 with
                        // three inserts gives names ending 5, 6 and 7, and leaves labelnumber at
                        // 8.
                        int index = labelnumber++;

                        FamilyInstance oFamilyInstance = RevitConstants.CreateAdaptiveInstance(SingletonHolder50.qab(pts[i]), oFamilySymbol, doc, (instance_name + index.ToString()), ws, Properties.Settings.Default.PointLevelParam, pts[i].BlockId_.ToString(), type_name);

                        // When bb is 1, mna is called with the source component's id. When bb is
                        // above 1, it is called with bb2, provided bb2 is set. For 0 or less,
                        // nothing is called.
                        if (bb == 1)
                        {
                            if (oFamilyInstance.Id != ptEids[i])
                                ElementParameterSetter.mna(oFamilyInstance, ptEids[i]);
                        }
                        else if (bb > 1)
                        {
                            if (null != bb2)
                            {
                                if (oFamilyInstance.Id != bb2)
                                    ElementParameterSetter.mna(oFamilyInstance, bb2);
                            }
                        }

                        ptsplnroot.Add(SingletonHolder50.qab(pts[i]));
                    }
                }

                tout.Commit();
            }

            using (Transaction tout = new Transaction(doc, "Finish"))
            {
                tout.Start();

                RevitConstants.FinishUpdate(doc);

                // The next free number is saved only when at least one instance was created. It is
                // stored under the name derived from the chosen type, so a later run can continue
                // the sequence.
                if (start < labelnumber)
                {
                    ProjectParameterWriter ws_002 = new ProjectParameterWriter(doc);

                    ws_002.TagStartNumbers.ContainsKey(ProjectParameterWriter.GetName(type_name));

                    ws_002.TagStartNumbers[ProjectParameterWriter.GetName(type_name)] = labelnumber;

                    ws_002.SaveFile();
                }

                tout.Commit();
            }
            

            return true;
        }
    }
}
