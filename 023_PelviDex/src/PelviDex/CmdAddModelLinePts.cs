/*
 * Places point family instances along model lines in the active Revit document. Execute opens one
 * transaction and runs AddModelLinePts. AddModelLinePts first calls initialize to fill mLines from
 * the current selection, a fenced pick or every matching line element. It then asks how points
 * should be spaced and collects locations curve by curve. Locations that already hold a point, or
 * were already placed in this run, are skipped. In a project, each new point takes the next free
 * numeric id, and the counter is written back through ProjectParameterWriter so later runs
 * continue from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using JalreTec;
using Support;

namespace PelviDex
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdAddModelLinePts : IExternalCommand
    {
        /// <summary>
        /// Command data kept from Execute so initialize and AddModelLinePts can reach the active
        /// document without parameters.
        /// </summary>
        ExternalCommandData m_revit;
        const double precision = 0.0000001;
        /// <summary>
        /// Starts as a single space. initialize appends each failure reason on a new line, and
        /// Execute hands the accumulated text to Revit as the failure message.
        /// </summary>
        String m_errorMessage = " ";
        /// <summary>
        /// Curves to process, filled by initialize and read by AddModelLinePts. It holds Element so
        /// picked references and collector results can be added directly, and the processing loop
        /// casts each entry to ModelCurve.
        /// </summary>
        private List<Element> mLines = new List<Element>();

        /// <summary>
        /// Checks the license before touching the document, so without one nothing is opened or
        /// changed. All edits happen inside the one transaction. A thrown exception, including the
        /// one Revit raises when the user presses ESC during PickObjects, lands in the catch, and
        /// the changes are rolled back.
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
                transaction.Start("Model Line Points");
                try
                {
                    if (!AddModelLinePts())
                    {
                        msg = m_errorMessage;
                        res = Result.Failed;
                    }

                    res = Result.Succeeded;
                }
                catch (Exception ex)
                {
                    msg = ex.Message;        // display the exception message
                    res = Result.Failed;   // and return Result.Failed indicator to Revit
                }

                // Commit keeps every placed point as one undoable step, while rollback discards
                // any partial placements.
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
        /// Decides which curves to process. Every ModelCurve already selected is gathered first,
        /// and whether any were found decides if a third Selected button is offered. The dialog
        /// result is treated as the index of the chosen button: 0 is Fence, 1 is All and 2 is
        /// Selected.
        /// </summary>
        private bool initialize()
        {
            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Document doc = uidoc.Document;

            foreach (Element el in RevitConstants.Get_Elements(uidoc.Selection.GetElementIds(), doc))
            {
                ModelCurve curve = el as ModelCurve;
                if (curve != null)
                {
                    mLines.Add(curve);
                }
            }

            int result;
            if (mLines.Count() == 0)
            {
                result = UserPrompt.CommandButtons("Select all ModelLines in view or Fence off a selection?",
                    "Line Selection", new List<String> { "Fence", "All" });
            }
            else
            {
                result = UserPrompt.CommandButtons(
                    "Use currently selected ModelLines, select all ModelLines in view, or Fence off a selection?", "Line Selection",
                    new List<String> { "Fence", "All", "Selected" });
            }

            // A -1 result ends selection with success, so processing continues with whatever the
            // current selection supplied, possibly nothing.
            if (result == -1)
            {
                return true;
            }

            // Fence: a second dialog chooses the curve kind, and its button index is passed
            // unchanged to the selection filter. The earlier selection is discarded before
            // picking.
            if (result == 0)
            {
                string msgOption = "";
                string sTitle = "ModelLine Types";
                List<string> sTaskDialogButtons = new List<string>
                {
                    "All",
                    "Lines",
                    "Arcs/Circles",
                    "Ellipses",
                    "Splines"
                };
                int intBtn = UserPrompt.CommandButtons(msgOption, sTitle, sTaskDialogButtons);
                // Dismissing the curve-kind dialog returns true before mLines is cleared, so the
                // pre-selected curves stay in place.
                if(intBtn == -1)
                {
                    return true;
                }
                mLines.Clear();
                ISelectionFilter selFilter = new Utils.BasicModelCurveFilter(intBtn);
                foreach (Reference item in uidoc.Selection.PickObjects(ObjectType.Element, selFilter, "Please select ModelLines. ESC for Cancel."))
                {
                    mLines.Add(RevitConstants.LoadElementFromRef(item, doc));
                }
            }
            else if (result == 1)
            {
                // All: replaces the list with every element of the Lines category whose type is
                // one of these four model curve classes.
                mLines.Clear();
                foreach (Element el in RevitConstants.GetElementsOfCategory(doc, BuiltInCategory.OST_Lines))
                {
                    if (el is ModelLine || el is ModelArc || el is ModelEllipse || el is ModelNurbSpline)
                    {
                        mLines.Add(el);
                    }
                }
            }
            else if (result != 2)
            {
                m_errorMessage = JalreTec.Utilities.appendWithNewline(m_errorMessage, "Canceled");
                return false;
            }

            // Runs after every branch, so a fence pick or category scan that finds nothing also
            // fails, with a prompt to select lines.
            if (mLines.Count() == 0)
            {
                m_errorMessage = JalreTec.Utilities.appendWithNewline(m_errorMessage, "Please select some ModelLines");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false when initialize fails or no Wall Pt family symbol exists, and true
        /// otherwise. That includes the case where the spacing dialog is dismissed and nothing is
        /// placed.
        /// </summary>
        private bool AddModelLinePts()
        {
            if (!initialize())
            {
                return false;
            }

            Document doc = m_revit.Application.ActiveUIDocument.Document;

            // Existing point blocks supply two lookups: chkLocs holds their positions, so a new
            // point is not stacked on an old one, and wIds holds the id strings already in use.
            List<Element> chkLocs1 = DRADATOR.ModelRev.LocationPointRev.GetBlocks(doc, false, false);
            List<XYZ> chkLocs = new List<XYZ>();
            HashSet<string> wIds = new HashSet<string>();
            RevitConstants.CollectPointData(chkLocs1, ref chkLocs, ref wIds);

            Options opt = new Options();

            ProjectParameterWriter wInfo = new ProjectParameterWriter(doc);
            // Ids start at 3000 unless a start number is stored under WallStartKey.
            // origWallCounter keeps that starting value so the counter is saved only if this run
            // used ids.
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
            // Default spacing. It is replaced by user input for Distance and Percentage, and the
            // Automatic mode does not use it.
            double divLength = 36.0;
            string msgPt = "How should points be spaced?  Start and end points will always be marked.  Interior points can be based upon a set distance apart, or a percentage of the edge length.";
            string titlePt = "Point Spacing";
            List<string> sTaskDialogButtonsPt = new List<string>
                {
                    "Automatic",
                    "Distance",
                    "Percentage"
                };
            // The button index is reused in the curve loop: 0 tessellates, 1 spaces by distance
            // and 2 spaces by percentage.
            int result = UserPrompt.CommandButtons(msgPt, titlePt, sTaskDialogButtonsPt);
            if(result == -1)
            {
                return true;
            }
            if (result > 0)
            {
                //get length input from user
                string strDistPercPrompt = "";
                string strDistPercDefault = "";
                if (result == 1)
                {
                    strDistPercPrompt = "Distance";
                    strDistPercDefault = "3'";
                }
                else if (result == 2)
                {
                    strDistPercPrompt = "Percentage (0 to 100)";
                    strDistPercDefault = "50";
                }
                double retDouble = 0;
                // Re-prompts until the value is non-zero. Text that is not a plain number, such as
                // the default 3', is parsed as a feet-and-inches dimension using the document's
                // units. A plain number such as 50 is used as it is.
                do
                {
                    string strUserDistPerc = UserPrompt.CustomInput("Enter " + strDistPercPrompt + " value for interior points.", strDistPercPrompt, strDistPercDefault);
                    if(!double.TryParse(strUserDistPerc, out retDouble))
                    {
                        retDouble = UnitConversion.get_dimensionFootInches(doc, strUserDistPerc);
                    }
                } while (retDouble == 0);
                divLength = retDouble;
            }

            foreach (ModelCurve ml in mLines)
            {
                if(ml.Location is LocationCurve)
                {
                    LocationCurve lc = ml.Location as LocationCurve;
                    double param = 0.0;
                    double pLength = 1.0;
                    // A bound curve is walked over its own parameter range. An unbound curve, such
                    // as a full circle or ellipse, is walked from 0 to 2π, one full period.
                    if(lc.Curve.IsBound)
                    {
                        param = lc.Curve.GetEndParameter(0);
                        pLength = lc.Curve.GetEndParameter(1);
                    }
                    else
                    {
                        pLength = 2.0 * Math.PI;
                    }
                    // Automatic: a tessellation point is added only when Find returns -1, meaning
                    // no matching point is listed yet, and then the next curve starts.
                    if (result < 1)
                    {
                        foreach (XYZ xyz in lc.Curve.Tessellate())
                        {
                            if (RevitConstants.Find(xyz, wLocs) == -1)
                            {
                                wLocs.Add(xyz);
                            }
                        }
                        continue;
                    }
                    if (result == 1)
                    {
                        // Start and end points are added without the duplicate check. Repeats are
                        // filtered later against chkLocs, before placement.
                        wLocs.Add(lc.Curve.Evaluate(param, false));
                        double t = param;
                        double lcdist = lc.Curve.Length;
                        // Turns the distance into a parameter step by dividing the range into
                        // length/divLength parts. Example: range 0 to 2, length 12 and distance 3
                        // give 12/3 = 4 parts and a step of 0.5, so interior points fall at 0.5,
                        // 1.0 and 1.5.
                        double divLength1 = (pLength - param) / (lcdist / divLength);
                        XYZ nPt;
                        do
                        {
                            t += divLength1;
                            // Only strictly interior parameters are placed. The loop stops at the
                            // first step that reaches or passes the end, and the end point itself
                            // is then added exactly after the loop.
                            if (t < pLength && t > param)
                            {
                                nPt = lc.Curve.Evaluate(t, false);
                                if (RevitConstants.Find(nPt, wLocs) == -1)
                                {
                                    wLocs.Add(nPt);
                                }
                            }
                        } while (t < pLength && t > param);
                        wLocs.Add(lc.Curve.Evaluate(pLength, false));
                    }
                    else if (result == 2)
                    {
                        wLocs.Add(lc.Curve.Evaluate(param, false));
                        double t = param;
                        // The step is the given percentage of the parameter range. Example: range
                        // 0 to 8 at 25 gives 8/100*25 = 2, which places interior points at 2, 4
                        // and 6 and the end point at 8.
                        double divLength1 = (pLength - param) / 100.0 * divLength;
                        XYZ nPt;
                        do
                        {
                            t += divLength1;
                            if (t < pLength && t > param)
                            {
                                nPt = lc.Curve.Evaluate(t, false);
                                if (RevitConstants.Find(nPt, wLocs) == -1)
                                {
                                    wLocs.Add(nPt);
                                }
                            }
                        } while (t < pLength && t > param);
                        wLocs.Add(lc.Curve.Evaluate(pLength, false));
                    }
                }
            }
           
            FamilySymbol fSym = null;
            // Every point uses the family symbol found under the name Wall Pt. Without it nothing
            // is placed and the method returns false.
            fSym = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilySymbols(doc), "Wall Pt");
            string tagStr = "Model Line Point";
            if (fSym != null)
            {
                for (int i = 0; i < wLocs.Count(); i++)
                {
                    // Skips locations that already hold a point. Each placed location is added to
                    // chkLocs below, so an endpoint shared by two curves produces only one
                    // instance.
                    if (RevitConstants.Find(wLocs[i], chkLocs) == -1)
                    {
                        // In a family document a plain family instance is created and no id is
                        // used, so the counter is neither advanced nor saved.
                        if (doc.IsFamilyDocument)
                        {
                            FamilyInstance instance = RevitConstants.FamilyInstance(wLocs[i], fSym, StructuralType.NonStructural);
                            RevitConstants.Set_Parameter(doc, instance, tagStr, "");
                        }
                        else
                        {
                            // Advances to the first id string not yet in wIds and reserves it.
                            // Example: counter 3000 with 3000 and 3001 taken settles on 3002, and
                            // the post-increment leaves the counter at 3003 for the next point.
                            while (!wIds.Add((wallCounter).ToString()))
                            {
                                wallCounter++;
                            }
                            RevitConstants.CreateAdaptiveInstance(wLocs[i], fSym, doc, (wallCounter++).ToString(), tagStr, Properties.Settings.Default.PointLevelParam, "");
                        }
                        chkLocs.Add(wLocs[i]);
                    }
                }
                RevitConstants.FinishUpdate(doc);

                // Dictionary.Add throws on an existing key, so the old start number is removed
                // before the advanced counter is stored and the file is written.
                if (wallCounter > origWallCounter && !doc.IsFamilyDocument)
                {
                    bool but = wInfo.TagStartNumbers.Remove(ProjectParameterWriter.WallStartKey);
                    wInfo.TagStartNumbers.Add(ProjectParameterWriter.WallStartKey, wallCounter);
                    wInfo.SaveFile();
                }
                return true;
            }
            return false;
        }
    }
}
