/*
 * Places point family instances at locations taken from geometry the user picks in Revit: whole
 * elements, single faces, single edges or topography surfaces. Execute checks the license, opens
 * one transaction and calls MarkFace, then commits or rolls back depending on the outcome.
 * MarkFace first asks a chain of button dialogs for the selection type, mark type, spacing and
 * units, then loops over picks until the user presses ESC. Each pick becomes lists of faces,
 * edges, lines or meshes, which are turned into points. Each point is checked against points
 * already in the model before an instance named "Wall Pt" is placed. Point numbers continue from a
 * counter held in a project parameter, which is written back once the loop ends.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;

namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so Execute starts
    /// its own and every instance placed during one run ends up in the single transaction named
    /// "Face Points".
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class CmdAddFacePts : IExternalCommand
    {
        /// <summary>
        /// Command data kept for MarkFace, which reads the active UI document and the application
        /// through it; it has to be assigned before MarkFace is called.
        /// </summary>
        Autodesk.Revit.UI.ExternalCommandData m_revit;
        /// <summary>
        /// Text handed back to Revit through msg when MarkFace returns false; it starts as a single
        /// space.
        /// </summary>
        string m_errorMessage = " ";

        /// <summary>
        /// Returns Failed before any transaction exists when the license check fails. Otherwise
        /// MarkFace runs inside one transaction that is committed on success and rolled back on any
        /// failure, so an exception thrown late in the run also removes points placed by earlier
        /// picks.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // License check; a false result stops the command with a message and leaves the
            // document untouched.
            bool isLicensed = RevitMainApp.ModuleSecurity.egh();
            if (!isLicensed)
            {
                msg = "License could not be found.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            m_revit = cmdData;
            Autodesk.Revit.UI.Result result = Autodesk.Revit.UI.Result.Succeeded;
            // The using block disposes the transaction, but both branches below end it explicitly
            // with Commit or RollBack first.
            using (Transaction transaction = new Transaction(m_revit.Application.ActiveUIDocument.Document))
            {
                transaction.Start("Face Points");
                try
                {
                    m_revit = cmdData;
                    // A false return from MarkFace turns m_errorMessage into the failure message.
                    if (!MarkFace())
                    {
                        msg = m_errorMessage;
                        result = Autodesk.Revit.UI.Result.Failed;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from dialogs, geometry calls or instance creation becomes the
                    // failure message; the ESC cancel of a pick is caught inside MarkFace and
                    // never arrives here.
                    msg = ex.Message;
                    result = Autodesk.Revit.UI.Result.Failed;
                }
                // RollBack discards every instance created during this run; Commit keeps them,
                // including the case where the user cancelled a dialog, because MarkFace then
                // still returns true.
                if (result != Autodesk.Revit.UI.Result.Succeeded)
                {
                    TransactionStatus transactionStatus = transaction.RollBack();
                }
                else
                {
                    TransactionStatus transactionStatus2 = transaction.Commit();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true both when the user cancels at a prompt and when the work completes. Order
        /// of work: read the stored counter and the existing point locations, ask the choices once,
        /// then repeat pick, convert, place for each pick. Each pick fills fresh working lists
        /// (list9 faces, list10 edges, list11 lines, list12 meshes), which are all reduced to list8
        /// points before placement.
        /// </summary>
        private bool MarkFace()
        {
            UIDocument revitDoc = m_revit.Application.ActiveUIDocument;

            // Wraps the document's project parameters; it supplies the stored start numbers here
            // and saves the updated counter at the end of the method.
            Support.ProjectParameterWriter bac = new Support.ProjectParameterWriter(revitDoc.Document);

            // Running point number. It starts at 3000 unless the project parameter keyed by WallStartKey
            // holds a stored value, in which case numbering continues from that value.
            int num = 3000;
            Dictionary<string, int> projectWirelessCounting = bac.TagStartNumbers;
            // A missing key, or an empty dictionary, leaves numbering at 3000.
            if (projectWirelessCounting.Count > 0)
            {
                if (projectWirelessCounting.ContainsKey(Support.ProjectParameterWriter.WallStartKey))
                {
                    num = projectWirelessCounting[Support.ProjectParameterWriter.WallStartKey];
                }
            }
            // Start value kept so the end of the method can tell whether any numbered point was
            // created.
            int num2 = num;
            // CollectPointData fills newPoints with the locations of the existing blocks;
            // newPoints then also receives every point placed in this run, so a location already
            // marked, earlier or now, is skipped.
            List<Element> ownedElements = DRADATOR.ModelRev.LocationPointRev.GetBlocks(revitDoc.Document, false, false);
            List<XYZ> newPoints = new List<XYZ>();
            HashSet<string> viaGroupIDs = new HashSet<string>();
            Support.RevitConstants.CollectPointData(ownedElements, ref newPoints, ref viaGroupIDs);
            // Interior spacing for edges: a length for Distance spacing or a percent for
            // Percentage spacing; 3.0 remains when neither is chosen.
            double num3 = 3.0;
            // Choices held across the method: num4 selection type, num5 faces or edges of an
            // element, num6 mark type, num7 grid unit, num8 edge spacing; -1 means the question
            // was not asked.
            int num4 = -1;
            int num5 = -1;
            int num6 = -1;
            int num7 = -1;
            int num8 = -1;
            string message = "Select Elements, Faces, Edges or Topography?";
            string title = "Selection type";
            var list = new List<string>();
            list.Add("Elements");
            list.Add("Faces");
            list.Add("Edges");
            list.Add("Topography");
            // The answer is compared against 0 Elements, 1 Faces, 2 Edges, 3 Topography, in the
            // order the list is built; -1 ends the method with true before any pick.
            num4 = Support.UserPrompt.CommandButtons(message, title, list);
            if (num4 == -1)
            {
                return true;
            }
            // Elements need a second choice: num5 0 collects every face of the element's solids, 1
            // every edge.
            if (num4 == 0)
            {
                string message2 = "Mark Faces or Edges of select Element?";
                string title2 = "Selection type";
                var list2 = new List<string>();
                list2.Add("Faces");
                list2.Add("Edges");
                num5 = Support.UserPrompt.CommandButtons(message2, title2, list2);
                if (num5 == -1)
                {
                    return true;
                }
            }
            // For Faces, or Elements marked by faces, num6 becomes 0 Edges, 1 Grid or 2 Mesh. The
            // Edges selection and Elements marked by edges leave num6 at -1.
            if (num4 == 1 || (num5 == 0 && num4 != 3))
            {
                string message3 = "Mark edges of face, create a grid on the face, or create a traingular mesh on face?";
                string title3 = "Mark type";
                var list3 = new List<string>();
                list3.Add("Edges");
                list3.Add("Grid");
                list3.Add("Mesh");
                num6 = Support.UserPrompt.CommandButtons(message3, title3, list3);
                if (num6 == -1)
                {
                    return true;
                }
            }
            // Topography gets the same three mark types. Its grid casts rays through a View3D
            // further down, so without a 3D active view the method shows a notice and returns
            // true.
            if (num4 == 3)
            {
                string message4 = "Mark edges of surface, Create a grid on the Surface, or create a traingular mesh on Surface?";
                string title4 = "Mark type";
                var list4 = new List<string>();
                list4.Add("Edges");
                list4.Add("Grid");
                list4.Add("Mesh");
                num6 = Support.UserPrompt.CommandButtons(message4, title4, list4);
                if (num6 == -1)
                {
                    return true;
                }
                if (num6 == 1 && revitDoc.Document.ActiveView.ViewType != ViewType.ThreeD)
                {
                    DialogResult dialogResult = Support.MessageDisplay.InformationBox("Grid creation on a topographic surface requires a 3D view.  Please switch to a 3D view.");
                    return true;
                }
            }
            // Spacing is asked only when edges will be marked, that is num6 -1 or 0. Grid and Mesh
            // skip it and leave num8 at -1, which the edge loops below handle the same way as
            // Automatic.
            if (num6 <= 0)
            {
                string message5 = "How should points be spaced?  Start and end points will always be marked.  Interior points can be based upon a set distance apart, or a percentage of the edge length.";
                string title5 = "Point Spacing";
                var list5 = new List<string>();
                list5.Add("Automatic");
                list5.Add("Distance");
                list5.Add("Percentage");
                num8 = Support.UserPrompt.CommandButtons(message5, title5, list5);
                if (num8 == -1)
                {
                    return true;
                }
                // Distance (1) and Percentage (2) need a number; Automatic (0) uses edge
                // tessellation and needs none.
                if (num8 > 0)
                {
                    string text = "";
                    string defaultText = "";
                    if (num8 == 1)
                    {
                        text = "Distance";
                        defaultText = "3'";
                    }
                    else if (num8 == 2)
                    {
                        text = "Percentage (1 to 100)";
                        defaultText = "50";
                    }
                    double value;
                    string entered;
                    do
                    {
                        entered = Support.UserPrompt.CustomInput(string.Concat("Enter ", text, " value for interior points."), text, defaultText);
                        // Plain numbers are taken as-is. Text such as 3' falls through to get_dimensionFootInches,
                        // which reads it against the document.
                        if (!double.TryParse(entered, out value))
                        {
                            value = Support.UnitConversion.get_dimensionFootInches(revitDoc.Document, entered);
                        }
                    }
                    while (value == 0.0);
                    // For Distance the value is a length along each edge; for Percentage, for
                    // example, 25 puts interior points at 25%, 50% and 75% of each edge.
                    num3 = value;
                }
            }
            // num9 and num10 are the X and Y grid values for faces, num11 the spacing for a
            // topography grid, all -1 until set. value2 holds the last grid text and is reused as
            // the next default.
            double num9 = -1.0;
            double num10 = -1.0;
            double num11 = -1.0;
            string value2 = "10";
            // Face grid settings are asked once, before any pick; the topography grid asks per
            // pick instead, because its prompt shows the picked surface's size.
            if (num6 == 1 && num4 != 3)
            {
                value2 = "25x25";
                do
                {
                    // The unit is asked only on the first pass, so a retry after a bad entry
                    // re-asks only the values.
                    if (num7 == -1)
                    {
                        string message6 = "Entered values will be in what unit of measure?";
                        string title6 = "Unit value";
                        var list6 = new List<string>();
                        list6.Add("Decimal Feet");
                        list6.Add("Decimal Inches");
                        list6.Add("Decimal Yards");
                        list6.Add("Meters");
                        list6.Add("Milimeters");
                        list6.Add("Centimeters");
                        list6.Add("X x Y count");
                        list6.Add("% x %");
                        num7 = Support.UserPrompt.CommandButtons(message6, title6, list6);
                        if (num7 == -1)
                        {
                            return true;
                        }
                    }
                    value2 = Support.UserPrompt.CustomInput("Enter grid values in X x Y format.", "Grid Dimensions", value2);
                    // An empty entry ends the method with true before any pick.
                    if (value2.Equals(string.Empty))
                    {
                        return true;
                    }
                    // For example "25x25" splits into "25" and "25", which stay 25 each under the
                    // count unit. Text without exactly one lowercase x gives a different part
                    // count, the values keep their prior state, and the loop asks again.
                    string[] array = value2.Split('x');
                    if (array.Length == 2)
                    {
                        // Units 0–5 are lengths converted by ToInternalUnits. 6 (count) and 7 (percentage)
                        // keep the raw numbers for the per-face step math below.
                        if (double.TryParse(array[0].Trim(), out num9) && num7 < 6)
                        {
                            num9 = Support.RevitConstants.ToInternalUnits(num7, num9);
                        }
                        if (double.TryParse(array[1].Trim(), out num10) && num7 < 6)
                        {
                            num10 = Support.RevitConstants.ToInternalUnits(num7, num10);
                        }
                    }
                }
                while (num9 < 1.0 || num10 < 1.0);
            }
            // Description written to every point of the next pick; starts as "Location Pt" and
            // keeps the last entry.
            string text2 = "Location Pt";
            // True while the description dialog is still shown before each pick.
            bool flag = true;
            Reference postWorker;
            // Pick loop: each pass optionally asks the description, takes one pick, converts it to
            // points and places them. It ends when the pick returns null, or when the description
            // dialog returns 3.
            do
            {
                if (flag)
                {
                    Support.UserPrompt eiResult = new Support.UserPrompt();
                    string defaultValue = "Enter description for Location points:";
                    title = "Description";
                    string text3 = text2;
                    var list7 = new List<string>();
                    list7.Add("Cancel");
                    list7.Add("Ok");
                    list7.Add("Don't ask again");
                    // The entered text comes back from fnb and the button result is read from flr
                    // afterwards, before the dialog is disposed.
                    string enteredDescription = eiResult.fnb(defaultValue, title, text3, list7);
                    int num12 = eiResult.flr;
                    eiResult.Dispose();
                    // Result 5 stops the dialog for later picks but still applies this entry;
                    // result 3 leaves the loop before any pick and goes straight to the counter
                    // save.
                    if (num12 == 5)
                    {
                        flag = false;
                    }
                    if (num12 == 3)
                    {
                        break;
                    }
                    // The entered text passes through ToPointName before it becomes the
                    // description.
                    text2 = Support.RevitConstants.ToPointName(enteredDescription);
                }
                // Fresh working lists for every pick: list8 collects the final points, list9
                // faces, list10 edges, list11 lines from topography meshes, list12 topography
                // meshes.
                List<XYZ> list8 = new List<XYZ>();
                List<Face> list9 = new List<Face>();
                List<Edge> list10 = new List<Edge>();
                List<Line> list11 = new List<Line>();
                List<Mesh> list12 = new List<Mesh>();
                try
                {
                    // The pick type follows num4; the topography pick passes a TopographyFilter to
                    // PickObject along with its prompt.
                    switch (num4)
                    {
                        case 0:
                            postWorker = revitDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, "Select an element. ESC to finish.");
                            break;
                        case 1:
                            postWorker = revitDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Face, "Select a face. ESC to finish.");
                            break;
                        case 2:
                            postWorker = revitDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Edge, "Select an edge. ESC to finish.");
                            break;
                        case 3:
                            postWorker = revitDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, new PelviDex.Utils.TopographyFilter(), "Select a topography surface. ESC to finish.");
                            break;
                        default:
                            postWorker = null;
                            break;
                    }
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    // Pressing ESC during a pick throws OperationCanceledException; the null that
                    // follows skips processing and ends the do-while after this pass.
                    postWorker = null;
                }
                if (postWorker != null)
                {
                    // Topography grid: the spacing is asked after the surface is picked, so the
                    // prompt can show its X and Y extent from the bounding box in the active view.
                    if (num6 == 1 && num4 == 3)
                    {
                        Autodesk.Revit.DB.Architecture.TopographySurface topographySurface = Support.RevitConstants.LoadElementFromRef(postWorker, revitDoc.Document) as Autodesk.Revit.DB.Architecture.TopographySurface;
                        if (topographySurface != null)
                        {
                            // The unit is asked once per run and offers only length units, since
                            // the topography grid uses one spacing value; cancelling here returns
                            // true straight away, which skips the counter save at the end.
                            if (num7 == -1)
                            {
                                string message7 = "Entered values will be in what unit of measure?";
                                title = "Unit value";
                                var list13 = new List<string>();
                                list13.Add("Decimal Feet");
                                list13.Add("Decimal Inches");
                                list13.Add("Decimal Yards");
                                list13.Add("Meters");
                                list13.Add("Milimeters");
                                list13.Add("Centimeters");
                                num7 = Support.UserPrompt.CommandButtons(message7, title, list13);
                                if (num7 == -1)
                                {
                                    return true;
                                }
                            }
                            BoundingBoxXYZ boundingBoxXYZ = topographySurface.get_BoundingBox(revitDoc.Document.ActiveView);
                            // Extents are rounded to two places and then formatted by
                            // FeetToString, for example a box from X 0 to 120.456 is shown from
                            // the value 120.46.
                            string text4 = string.Concat(Support.UnitConversion.FeetToString(revitDoc.Document, Math.Round(Math.Abs(boundingBoxXYZ.Max.X - boundingBoxXYZ.Min.X), 2)), " x ", Support.UnitConversion.FeetToString(revitDoc.Document, Math.Round(Math.Abs(boundingBoxXYZ.Max.Y - boundingBoxXYZ.Min.Y), 2)));
                            do
                            {
                                // The prompt repeats until the spacing is at least 0.5 after
                                // conversion; a failed parse sets num11 to 0 and asks again. The
                                // default is "10" or the previous entry.
                                value2 = Support.UserPrompt.CustomInput(string.Concat("Enter grid density. Surface Boundaries are ", text4), "Grid spacing", value2);
                                if (double.TryParse(value2.Trim(), out num11))
                                {
                                    num11 = Support.RevitConstants.ToInternalUnits(num7, num11);
                                }
                            }
                            while (!(num11 >= 0.5));
                        }
                    }
                    // Elements: solids are gathered from the element's geometry, both at the top
                    // level and inside each GeometryInstance, and then split into faces or edges
                    // according to num5.
                    if (num4 == 0)
                    {
                        Element element = Support.RevitConstants.LoadElementFromRef(postWorker, revitDoc.Document);
                        if (element != null)
                        {
                            // Fine detail and computed references are requested for the element
                            // geometry.
                            Options options = new Options();
                            options.ComputeReferences = true;
                            options.DetailLevel = ViewDetailLevel.Fine;
                            GeometryElement geometryElement = element.get_Geometry(options);
                            List<Solid> solids = new List<Solid>();
                            IEnumerator<GeometryObject> enumerator3 = geometryElement.GetEnumerator();
                            try
                            {
                                while (enumerator3.MoveNext())
                                {
                                    GeometryObject geometryObject = enumerator3.Current;
                                    Solid solid = geometryObject as Solid;
                                    if (null != solid)
                                    {
                                        solids.Add(solid);
                                        continue;
                                    }
                                    GeometryInstance geometryInstance = geometryObject as GeometryInstance;
                                    if (geometryInstance is null)
                                    {
                                        continue;
                                    }
                                    IEnumerator<GeometryObject> enumerator4 = geometryInstance.GetInstanceGeometry().GetEnumerator();
                                    try
                                    {
                                        while (enumerator4.MoveNext())
                                        {
                                            // Only one level of instance nesting is looked into;
                                            // any other geometry object type is skipped.
                                            if (enumerator4.Current is Solid solid2)
                                            {
                                                solids.Add(solid2);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (enumerator4 != null)
                                        {
                                            enumerator4.Dispose();
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (enumerator3 != null)
                                {
                                    enumerator3.Dispose();
                                }
                            }
                            List<Solid>.Enumerator enumerator5 = solids.GetEnumerator();
                            try
                            {
                                while (enumerator5.MoveNext())
                                {
                                    Solid solid3 = enumerator5.Current;
                                    // With num5 0 every face goes to list9, where num6 decides how
                                    // it is marked; the continue inside try skips the edge branch
                                    // while finally still disposes the enumerator.
                                    if (num5 == 0)
                                    {
                                        System.Collections.IEnumerator enumerator6 = solid3.Faces.GetEnumerator();
                                        try
                                        {
                                            while (enumerator6.MoveNext())
                                            {
                                                Face f = (Face)enumerator6.Current;
                                                list9.Add(f);
                                            }
                                            continue;
                                        }
                                        finally
                                        {
                                            if (enumerator6 is IDisposable disposable)
                                            {
                                                disposable.Dispose();
                                            }
                                        }
                                    }
                                    // With num5 1 every edge of every solid goes to list10, so an
                                    // edge is listed once for each solid that holds it.
                                    if (num5 == 1)
                                    {
                                        System.Collections.IEnumerator enumerator7 = solid3.Edges.GetEnumerator();
                                        try
                                        {
                                            while (enumerator7.MoveNext())
                                            {
                                                Edge edge = (Edge)enumerator7.Current;
                                                list10.Add(edge);
                                            }
                                        }
                                        finally
                                        {
                                            if (enumerator7 is IDisposable disposable2)
                                            {
                                                disposable2.Dispose();
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                enumerator5.Dispose();
                            }
                        }
                    }
                    else if (num4 == 1)
                    {
                        // GetGeometryObject resolves the picked reference; a result that is not a
                        // Face is skipped without a message.
                        Face face2 = Support.RevitConstants.GetGeometryObject(postWorker, revitDoc.Document) as Face;
                        if (null != face2)
                        {
                            // Edge marking sends the face's loop edges straight to list10; Grid
                            // and Mesh keep the face for the list9 loop.
                            if (num6 == 0)
                            {
                                System.Collections.IEnumerator enumerator8 = face2.EdgeLoops.GetEnumerator();
                                try
                                {
                                    while (enumerator8.MoveNext())
                                    {
                                        System.Collections.IEnumerator enumerator9 = ((EdgeArray)enumerator8.Current).GetEnumerator();
                                        try
                                        {
                                            while (enumerator9.MoveNext())
                                            {
                                                Edge edge2 = (Edge)enumerator9.Current;
                                                list10.Add(edge2);
                                            }
                                        }
                                        finally
                                        {
                                            if (enumerator9 is IDisposable disposable3)
                                            {
                                                disposable3.Dispose();
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    if (enumerator8 is IDisposable disposable)
                                    {
                                        disposable.Dispose();
                                    }
                                }
                            }
                            else
                            {
                                list9.Add(face2);
                            }
                        }
                    }
                    else if (num4 == 2)
                    {
                        // Edges selection: the single picked edge goes to list10 when the
                        // reference resolves to an Edge.
                        Edge edge3 = Support.RevitConstants.GetGeometryObject(postWorker, revitDoc.Document) as Edge;
                        if (null != edge3)
                        {
                            list10.Add(edge3);
                        }
                    }
                    else if (num4 == 3)
                    {
                        if (num6 == 0)
                        {
                            // Topography edges come from MeshEdgeLines, run on each mesh in the surface
                            // geometry. Empty results are skipped.
                            Mesh mesh = null;
                            Options options2 = new Options();
                            options2.DetailLevel = ViewDetailLevel.Fine;
                            options2.ComputeReferences = true;
                            GeometryElement geometryElement2 = Support.RevitConstants.LoadElementFromRef(postWorker, revitDoc.Document).get_Geometry(options2);
                            IEnumerator<GeometryObject> enumerator3 = geometryElement2.GetEnumerator();
                            try
                            {
                                while (enumerator3.MoveNext())
                                {
                                    mesh = (enumerator3.Current as Mesh);
                                    if (null != mesh)
                                    {
                                        List<Line> item = Support.RevitConstants.MeshEdgeLines(m_revit.Application.Application, mesh);
                                        if (item.Count > 0)
                                        {
                                            // Lines from the surface meshes go to list11 and get
                                            // the same spacing treatment as edges, through Line
                                            // endpoints and length.
                                            list11.AddRange(item);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (enumerator3 != null)
                                {
                                    enumerator3.Dispose();
                                }
                            }
                        }
                        else if (num6 == 2)
                        {
                            // Topography mesh marking: each Mesh in the geometry is kept whole,
                            // and all its triangle vertices become points further down.
                            Mesh mesh2 = null;
                            Options options3 = new Options();
                            options3.DetailLevel = ViewDetailLevel.Fine;
                            options3.ComputeReferences = true;
                            GeometryElement geometryElement3 = Support.RevitConstants.LoadElementFromRef(postWorker, revitDoc.Document).get_Geometry(options3);
                            IEnumerator<GeometryObject> enumerator3 = geometryElement3.GetEnumerator();
                            try
                            {
                                while (enumerator3.MoveNext())
                                {
                                    mesh2 = (enumerator3.Current as Mesh);
                                    if (null != mesh2)
                                    {
                                        list12.Add(mesh2);
                                    }
                                }
                            }
                            finally
                            {
                                if (enumerator3 != null)
                                {
                                    enumerator3.Dispose();
                                }
                            }
                        }
                        else if (num6 == 1)
                        {
                            Autodesk.Revit.DB.Architecture.TopographySurface topographySurface2 = Support.RevitConstants.LoadElementFromRef(postWorker, revitDoc.Document) as Autodesk.Revit.DB.Architecture.TopographySurface;
                            if (topographySurface2 != null)
                            {
                                // The grid covers the XY extent of the bounding box, with rays
                                // starting at Min.Z and pointing up. For example a box 0..100 in X
                                // and 0..50 in Y with spacing 10 gives 11 by 6, so 66 ray origins.
                                BoundingBoxXYZ boundingBoxXYZ2 = topographySurface2.get_BoundingBox(revitDoc.Document.ActiveView);
                                double x = boundingBoxXYZ2.Min.X;
                                double x2 = boundingBoxXYZ2.Max.X;
                                double num13 = num11;
                                double y = boundingBoxXYZ2.Max.Y;
                                double num14 = num11;
                                double z = boundingBoxXYZ2.Min.Z;
                                XYZ direction = XYZ.BasisZ;
                                View3D view3D = revitDoc.Document.ActiveView as View3D;
                                for (double num15 = boundingBoxXYZ2.Min.Y; num15 <= y; num15 += num14)
                                {
                                    for (double num16 = x; num16 <= x2; num16 += num13)
                                    {
                                        XYZ xYZ = new XYZ(num16, num15, z);
                                        // ReferenceIntersector needs a View3D, which is why the 3D
                                        // view check exists earlier; each origin yields the
                                        // references hit along BasisZ.
                                        IList<ReferenceWithContext> list13 = new ReferenceIntersector(view3D).Find(xYZ, direction);
                                        if (list13.Count <= 0)
                                        {
                                            continue;
                                        }
                                        for (int i = 0; i < list13.Count; i++)
                                        {
                                            // Only hits on the picked surface count; the first one
                                            // found gives its GlobalPoint as the grid point, and
                                            // the loop over hits stops there.
                                            if (list13[i].GetReference().ElementId == Support.RevitConstants.LoadElementFromRef(postWorker, revitDoc.Document).Id)
                                            {
                                                xYZ = list13[i].GetReference().GlobalPoint;
                                                // A hit point already in list8 is not added again.
                                                if (Support.RevitConstants.Find(xYZ, list8) != -1)
                                                {
                                                    break;
                                                }
                                                list8.Add(xYZ);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Faces collected from Elements or Faces selection are turned into points here
                    // according to num6.
                    List<Face>.Enumerator enumerator2 = list9.GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            Face face3 = enumerator2.Current;
                            // Grid on a face walks its UV bounding box. Each UV sample is kept
                            // only when IsInside accepts it for the face, so points outside trimmed
                            // regions are dropped.
                            if (num6 == 1)
                            {
                                BoundingBoxUV boundingBoxUV = face3.GetBoundingBox();
                                double uVMin = boundingBoxUV.Min.U;
                                double uVMax = boundingBoxUV.Max.U;
                                double vVMax = boundingBoxUV.Max.V;
                                double vVMin = boundingBoxUV.Min.V;
                                double num17 = num9;
                                double num18 = num11;
                                // Step size per unit choice. Count: a U range of 10 with 25 gives
                                // a step of 0.4, so columns at 0, 0.4, 0.8 and on toward 10.
                                // Percentage: the same range at 25 gives a step of 2.5, so columns
                                // at 0, 2.5, 5, 7.5 and 10.
                                if (num7 == 6)
                                {
                                    num17 = (uVMax - uVMin) / num9;
                                    num18 = (vVMax - vVMin) / num10;
                                }
                                else if (num7 == 7)
                                {
                                    num17 = (uVMax - uVMin) / 100.0 * num9;
                                    num18 = (vVMax - vVMin) / 100.0 * num10;
                                }
                                else
                                {
                                    // Length units use the converted values directly as steps in
                                    // the face's UV parameters; the warning appears once for each
                                    // non-planar face.
                                    num18 = num10;
                                    num17 = num9;
                                    PlanarFace planarFace = face3 as PlanarFace;
                                    if (planarFace is null)
                                    {
                                        MessageBox.Show("Adding grid marks by distance only works well on planar faces, it is suggested that you use count or percentage spacing for curved face types.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    }
                                }
                                // V is the outer loop and U the inner one; both include the
                                // maximum when a step lands on it.
                                for (double num19 = boundingBoxUV.Min.V; num19 <= vVMax; num19 += num18)
                                {
                                    for (double num20 = uVMin; num20 <= uVMax; num20 += num17)
                                    {
                                        UV uV = new UV(num20, num19);
                                        if (face3.IsInside(uV))
                                        {
                                            XYZ xYZ2 = face3.Evaluate(uV);
                                            // Evaluate maps the accepted UV pair to a model point;
                                            // points already in list8 are skipped.
                                            if (xYZ2 != null && Support.RevitConstants.Find(xYZ2, list8) == -1)
                                            {
                                                list8.Add(xYZ2);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (num6 == 2)
                            {
                                // Mesh mode adds all three vertices of every triangle. Shared
                                // vertices are added once through the Find check.
                                Mesh mesh3 = face3.Triangulate();
                                // Triangulate produces the mesh for this face only; the vertices
                                // of each triangle are checked separately.
                                for (int i = 0; i < mesh3.NumTriangles; i++)
                                {
                                    MeshTriangle triangle = mesh3.get_Triangle(i);
                                    XYZ xYZ3 = triangle.get_Vertex(0);
                                    XYZ xYZ4 = triangle.get_Vertex(1);
                                    XYZ xYZ5 = triangle.get_Vertex(2);
                                    if (Support.RevitConstants.Find(xYZ3, list8) == -1)
                                    {
                                        list8.Add(xYZ3);
                                    }
                                    if (Support.RevitConstants.Find(xYZ4, list8) == -1)
                                    {
                                        list8.Add(xYZ4);
                                    }
                                    if (Support.RevitConstants.Find(xYZ5, list8) == -1)
                                    {
                                        list8.Add(xYZ5);
                                    }
                                }
                            }
                            else
                            {
                                // Edge marking on a face from Elements selection: the edges of
                                // every loop go to list10 and get the spacing treatment below.
                                for (int j = 0; j < face3.EdgeLoops.Size; j++)
                                {
                                    System.Collections.IEnumerator enumerator8 = face3.EdgeLoops.get_Item(j).GetEnumerator();
                                    try
                                    {
                                        while (enumerator8.MoveNext())
                                        {
                                            Edge edge4 = (Edge)enumerator8.Current;
                                            list10.Add(edge4);
                                        }
                                    }
                                    finally
                                    {
                                        if (enumerator8 is IDisposable disposable)
                                        {
                                            disposable.Dispose();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        enumerator2.Dispose();
                    }

                    // Flags parallel to list10; an edge paired with another edge that has the same
                    // endpoints is flagged and removed before spacing runs.
                    var array = new List<bool>();
                    for (int i = 0; i < list10.Count; i++)
                    {
                        array.Add(false);
                    }
                    // Walks from the last edge down to index 1, and each unflagged edge shorter
                    // than 120 internal units is compared with the unflagged edges before it.
                    // Longer edges never start a search but can still be matched as the earlier
                    // edge.
                    for (int k = list10.Count - 1; k > 0; k--)
                    {
                        double num21 = 120.0;
                        if (list10[k].ApproximateLength >= num21)
                        {
                            continue;
                        }
                        if (array[k])
                        {
                            continue;
                        }
                        Edge edge5 = list10[k];
                        XYZ xYZ6 = edge5.Evaluate(0.0);
                        XYZ xYZ7 = edge5.Evaluate(1.0);
                        for (int l = k - 1; l >= 0; l--)
                        {
                            if (array[l])
                            {
                                continue;
                            }
                            Edge edge6 = list10[l];
                            XYZ xYZ8 = edge6.Evaluate(0.0);
                            XYZ xYZ9 = edge6.Evaluate(1.0);
                            // The endpoints must match in either direction, within the
                            // IsAlmostEqualTo tolerance.
                            if ((xYZ6.IsAlmostEqualTo(xYZ8) && xYZ7.IsAlmostEqualTo(xYZ9)) || (xYZ6.IsAlmostEqualTo(xYZ9) && xYZ7.IsAlmostEqualTo(xYZ8)))
                            {
                                Line line = null;
                                Line line2 = null;
                                try
                                {
                                    // line is the chord of edge5, and line2 joins the two edges'
                                    // midpoints. When the two edges coincide, their midpoints are
                                    // equal, CreateBound throws for so short a line, the catch
                                    // leaves line2 null, and the search for this k stops with
                                    // neither edge flagged.
                                    line = Line.CreateBound(edge5.Evaluate(0.0), edge5.Evaluate(1.0));
                                    line2 = Line.CreateBound(edge5.Evaluate(0.5), edge6.Evaluate(0.5));
                                }
                                catch
                                {
                                }
                                if (line is null || line2 is null)
                                {
                                    break;
                                }
                                XYZ point = line.Evaluate(0.5, true);
                                XYZ xYZ10 = line2.Evaluate(0.5, true);
                                // The two midpoints agree when the edges are mirror halves about
                                // their chord. For example, two half circles of radius 1 from
                                // (1,0,0) to (-1,0,0): the chord midpoint is (0,0,0), the edge
                                // midpoints are (0,1,0) and (0,-1,0), which also average to
                                // (0,0,0). The circle center is then added and both halves are
                                // dropped.
                                if (point.IsAlmostEqualTo(xYZ10, 0.001))
                                {
                                    list8.Add(point);
                                    array[k] = true;
                                    array[l] = true;
                                    break;
                                }
                                else if (num4 == 2)
                                {
                                    break;
                                }
                                array[k] = true;
                                array[l] = true;
                                break;
                            }
                        }
                    }
                    // Removal runs from the end so the indexes still to be visited stay valid.
                    for (int m = array.Count - 1; m >= 0; m--)
                    {
                        if (array[m])
                        {
                            list10.RemoveAt(m);
                        }
                    }
                    List<Edge>.Enumerator enumerator10 = list10.GetEnumerator();
                    try
                    {
                        while (enumerator10.MoveNext())
                        {
                            Edge edge7 = enumerator10.Current;
                            if (edge7 is null)
                            {
                                continue;
                            }
                            // num8 below 1 covers Automatic (0) and not asked (-1): the edge's
                            // tessellation points are used, skipping any already in list8.
                            if (num8 < 1)
                            {
                                IEnumerator<XYZ> enumerator11 = edge7.Tessellate().GetEnumerator();
                                try
                                {
                                    while (enumerator11.MoveNext())
                                    {
                                        XYZ xYZ11 = enumerator11.Current;
                                        if (Support.RevitConstants.Find(xYZ11, list8) == -1)
                                        {
                                            list8.Add(xYZ11);
                                        }
                                    }
                                    continue;
                                }
                                finally
                                {
                                    if (enumerator11 != null)
                                    {
                                        enumerator11.Dispose();
                                    }
                                }
                            }
                            // Distance: the normalized parameter advances by spacing divided by
                            // length. For a straight 10-foot edge with spacing 3 the steps are
                            // 0.3, 0.6 and 0.9, then 1.2 stops the loop, giving points at 0, 3, 6,
                            // 9 and 10. A spacing at or above the edge length gives only the two
                            // ends, which are added without a duplicate check.
                            if (num8 == 1)
                            {
                                list8.Add(edge7.Evaluate(0.0));
                                double num22 = 0.0;
                                double num23 = edge7.ApproximateLength;
                                do
                                {
                                    num22 += num3 / num23;
                                    if (num22 < 1.0 && num22 > 0.0)
                                    {
                                        XYZ xYZ12 = edge7.Evaluate(num22);
                                        if (Support.RevitConstants.Find(xYZ12, list8) == -1)
                                        {
                                            list8.Add(xYZ12);
                                        }
                                    }
                                }
                                while (num22 < 1.0 && num22 > 0.0);
                                list8.Add(edge7.Evaluate(1.0));
                                continue;
                            }
                            // Percentage: the parameter advances by num3/100. For example 50 gives
                            // 0.5, then 1.0 stops the loop, so points at the start, the middle and
                            // the end.
                            if (num8 == 2)
                            {
                                list8.Add(edge7.Evaluate(0.0));
                                double num24 = 0.0;
                                do
                                {
                                    num24 += num3 / 100.0;
                                    if (num24 < 1.0 && num24 > 0.0)
                                    {
                                        XYZ xYZ13 = edge7.Evaluate(num24);
                                        if (Support.RevitConstants.Find(xYZ13, list8) == -1)
                                        {
                                            list8.Add(xYZ13);
                                        }
                                    }
                                }
                                while (num24 < 1.0 && num24 > 0.0);
                                list8.Add(edge7.Evaluate(1.0));
                            }
                        }
                    }
                    finally
                    {
                        enumerator10.Dispose();
                    }
                    // Topography edge lines get the same three spacing modes, using Line.Length
                    // and normalized Evaluate instead of the Edge calls.
                    List<Line>.Enumerator enumerator12 = list11.GetEnumerator();
                    try
                    {
                        while (enumerator12.MoveNext())
                        {
                            Line line3 = enumerator12.Current;
                            if (line3 is null)
                            {
                                continue;
                            }
                            if (num8 < 1)
                            {
                                IEnumerator<XYZ> enumerator11 = line3.Tessellate().GetEnumerator();
                                try
                                {
                                    while (enumerator11.MoveNext())
                                    {
                                        XYZ xYZ14 = enumerator11.Current;
                                        if (Support.RevitConstants.Find(xYZ14, list8) == -1)
                                        {
                                            list8.Add(xYZ14);
                                        }
                                    }
                                    continue;
                                }
                                finally
                                {
                                    if (enumerator11 != null)
                                    {
                                        enumerator11.Dispose();
                                    }
                                }
                            }
                            if (num8 == 1)
                            {
                                list8.Add(line3.GetEndPoint(0));
                                double num25 = 0.0;
                                double num26 = line3.Length;
                                do
                                {
                                    num25 += num3 / num26;
                                    if (num25 < 1.0 && num25 > 0.0)
                                    {
                                        XYZ xYZ15 = line3.Evaluate(num25, true);
                                        if (Support.RevitConstants.Find(xYZ15, list8) == -1)
                                        {
                                            list8.Add(xYZ15);
                                        }
                                    }
                                }
                                while (num25 < 1.0 && num25 > 0.0);
                                list8.Add(line3.Evaluate(1.0, true));
                                continue;
                            }
                            if (num8 == 2)
                            {
                                list8.Add(line3.Evaluate(0.0, true));
                                double num27 = 0.0;
                                do
                                {
                                    num27 += num3 / 100.0;
                                    if (num27 < 1.0 && num27 > 0.0)
                                    {
                                        XYZ xYZ16 = line3.Evaluate(num27, true);
                                        if (Support.RevitConstants.Find(xYZ16, list8) == -1)
                                        {
                                            list8.Add(xYZ16);
                                        }
                                    }
                                }
                                while (num27 < 1.0 && num27 > 0.0);
                                list8.Add(line3.Evaluate(1.0, true));
                            }
                        }
                    }
                    finally
                    {
                        enumerator12.Dispose();
                    }
                    // Topography meshes: every triangle vertex is added once, checked against
                    // list8.
                    List<Mesh>.Enumerator enumerator13 = list12.GetEnumerator();
                    try
                    {
                        while (enumerator13.MoveNext())
                        {
                            Mesh mesh4 = enumerator13.Current;
                            for (int i = 0; i < mesh4.NumTriangles; i++)
                            {
                                MeshTriangle triangle2 = mesh4.get_Triangle(i);
                                XYZ xYZ17 = triangle2.get_Vertex(0);
                                XYZ xYZ18 = triangle2.get_Vertex(1);
                                XYZ xYZ19 = triangle2.get_Vertex(2);
                                if (Support.RevitConstants.Find(xYZ17, list8) == -1)
                                {
                                    list8.Add(xYZ17);
                                }
                                if (Support.RevitConstants.Find(xYZ18, list8) == -1)
                                {
                                    list8.Add(xYZ18);
                                }
                                if (Support.RevitConstants.Find(xYZ19, list8) == -1)
                                {
                                    list8.Add(xYZ19);
                                }
                            }
                        }
                    }
                    finally
                    {
                        enumerator13.Dispose();
                    }
                    // Above 10000 points the user is warned; answer 0, the first button, clears
                    // list8 so this pick places nothing, and the loop moves on to the next pick.
                    if (list8.Count > 10000)
                    {
                        int num28 = list8.Count;
                        title = string.Concat(num28.ToString(), " Location points would result from adding a grid to the selected face/s, this could take a significant amount of time.");
                        string defaultValue2 = "Warning!";
                        var list14 = new List<string>();
                        list14.Add("Cancel");
                        list14.Add("Continue");
                        if (Support.UserPrompt.CommandButtons(title, defaultValue2, list14) == 0)
                        {
                            list8.Clear();
                        }
                    }
                    // Points are placed with the document's family symbol found under "Wall Pt";
                    // when none is found, this pick places nothing and the loop continues.
                    FamilySymbol familySymbol = Support.RevitConstants.FindFamilySymbol(Support.RevitConstants.GetFamilySymbols(revitDoc.Document), "Wall Pt");
                    if (familySymbol != null)
                    {
                        for (int n = 0; n < list8.Count; n++)
                        {
                            // Skips points matching an existing block or a point already placed in
                            // this run.
                            if (Support.RevitConstants.Find(list8[n], newPoints) != -1)
                            {
                                continue;
                            }
                            // When isFamily is true, instances carry only the description, no number is
                            // used and the counter is left alone.
                            if (Support.RevitConstants.isFamily(revitDoc.Document))
                            {
                                FamilyInstance familyInstance = Support.RevitConstants.FamilyInstance(list8[n], familySymbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                                // The instance is created at the point with FamilyInstance, and
                                // then text2 is written to it through Set_Parameter.
                                bool flag3 = Support.RevitConstants.Set_Parameter(revitDoc.Document, familyInstance, text2, "");
                            }
                            else
                            {
                                // Post-increment: the first point gets the current value, for
                                // example 3000, and the next gets 3001.
                                int pointNumber = num++;
                                FamilyInstance familyInstance = Support.RevitConstants.CreateAdaptiveInstance(list8[n], familySymbol, revitDoc.Document, pointNumber.ToString(), text2, Properties.Settings.Default.PointLevelParam, "");
                            }
                            // Recording the point keeps later picks from marking the same
                            // location.
                            newPoints.Add(list8[n]);
                        }
                    }
                    // FinishUpdate runs after every pick, whether or not any point was placed.
                    Support.RevitConstants.FinishUpdate(revitDoc.Document);
                }
            }
            while (postWorker != null);
            // The counter is saved only if at least one numbered point was made and isFamily is false.
            // It is stored through TagStartNumbers under WallStartKey, then SaveFile writes it, so the next run continues
            // the sequence.
            if (num > num2 && !Support.RevitConstants.isFamily(revitDoc.Document))
            {
                // For example, three numbered points starting from 3000 leave 3003 stored, and the
                // next run starts there.
                bac.TagStartNumbers[Support.ProjectParameterWriter.WallStartKey] = num;
                bac.SaveFile();
            }
            // Also reached when the description dialog leaves the loop, after the counter check
            // above.
            return true;
        }
    }
}
