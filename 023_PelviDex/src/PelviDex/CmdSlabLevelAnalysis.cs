/*
 * Runs a Revit command that reads control points from a point file, can realign them to control
 * points in the model, and colors faces the user picks by each point's distance from the face.
 * Execute checks the license and wraps AnalyzePts in one transaction. It commits when AnalyzePts
 * returns true and rolls back when it returns false or throws. AnalyzePts takes the file, style
 * name and options from dialogs and moves the points into model coordinates. For each picked face
 * it projects every point, keeps those nearer than the maximum deviation and writes two values per
 * point into the view's spatial field manager. m_revit carries the command data from Execute to
 * AnalyzePts, so Execute must set it first.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using DRADATOR;
using DRADATOR.ModelRev;
using JalreTec;
using SharedUtils;
using Support;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Media.Media3D;

namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode means the command opens its own Transaction, which Execute does
    /// around all of AnalyzePts.
    /// </summary>
    [Regeneration(RegenerationOption.Manual),Transaction(TransactionMode.Manual)]
    public class CmdSlabLevelAnalysis : IExternalCommand
    {
        /// <summary>
        /// Command data saved by Execute; AnalyzePts reaches the active UI document through it, so
        /// it must be set before AnalyzePts runs.
        /// </summary>
        ExternalCommandData m_revit;
        /// <summary>
        /// Text handed back to Revit as the failure message when AnalyzePts returns false.
        /// </summary>
        string m_errorMessage = " ";

        /// <summary>
        /// Entry point Revit calls for the command. Succeeded commits the transaction; Failed rolls
        /// it back and puts the reason in msg.
        /// </summary>
        public Result Execute(
          ExternalCommandData cmdData,
          ref string msg,
          ElementSet elems)
        {
            // Without a license key the command stops before touching the document, so no
            // transaction is opened.
            if (!RevitMainApp.ModuleSecurity.getSecKey())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            m_revit = cmdData;
            Result ret = Result.Succeeded;

            // One transaction covers the style, schema and spatial field changes made in
            // AnalyzePts, so an exception anywhere undoes all of them together.
            using (Transaction transGroup = new Transaction(m_revit.Application.ActiveUIDocument.Document))
            {
                transGroup.Start("Level Analysis");

                try
                {
                    // A true result also covers the user cancelling a dialog or the face pick, so
                    // a cancel still commits whatever was done before it.
                    if (AnalyzePts())
                    {
                        Holder003.GroupElementChange(m_revit.Application.ActiveUIDocument.Document);
                    }
                    else
                    {
                        msg = m_errorMessage;
                        ret = Result.Failed;
                    }
                    
                }
                catch (System.Exception ex)
                {
                    // An exception from the analysis becomes the command message and forces a
                    // rollback instead of leaving a partly written analysis.
                    msg = ex.Message;
                    ret = Result.Failed;
                }

                if (ret == Result.Succeeded)
                {
                    // The commit status is not checked; the command reports success once the
                    // analysis returned true.
                    TransactionStatus status = transGroup.Commit();
                }
                else
                {
                    // Discards every change made since Start.
                    transGroup.RollBack();
                }

            }

            return ret;

        }//Execute

        //1. Get points file
        //2. Ask for analysis parameters (style, max distance)
        //3. Perform analysis
        public bool AnalyzePts()
        {
            // The style name also names the result schema looked up or created later, so a style
            // and its schema share one name.
            string AnalysisStyleName = null;
            Document doc = m_revit.Application.ActiveUIDocument.Document;

            if (RevitConstants.isWorksharingEnabled(m_revit.Application.ActiveUIDocument.Document))
            {
                Holder003.GroupElementChange(m_revit.Application.ActiveUIDocument.Document);
            }

            // Collected once, before any style is created; the same list fills the combo box and
            // is searched by name below.
            ICollection<Element> els = new FilteredElementCollector(doc).OfClass(typeof(AnalysisDisplayStyle)).ToElements();

            List<string> SchemaNames = new List<string>();

            // Placed first, so choosing it can be told apart from real style names and trigger the
            // name prompt.
            SchemaNames.Add("Create New Style");

            foreach (Element elem in els)
            {
                SchemaNames.Add(elem.Name);
            }

            // This dialog supplies the point file. Its CPoints, Place1, PCPlace, firstBCP and
            // proj_Loc_Data drive every step after it.
            ImportOptions pbf = new ImportOptions(m_revit.Application.ActiveUIDocument.Document, RevitMainApp.m_browser, ProgressBarForm.Run);

            pbf.ModuleSkey = RevitMainApp.ModuleSecurity;
            pbf.MPlaces = 1;
            pbf.MValue = 0;
            pbf.MinMValue = 1;

            pbf.Text = "Select Level Analysis point file";

            // Cancelling returns true, which Execute treats as success and commits.
            if (pbf.ShowDialog() != DialogResult.OK)
            {
                return true;
            }

            // Second dialog: it supplies the style name, the maximum deviation (dblVal5) and
            // extendTop (Check1).
            AnalysisStyleDialog dg = new AnalysisStyleDialog(m_revit.Application.ActiveUIDocument.Document);
            dg.Text = "Surface Level Analysis";

            dg.AssignComboBoxes = false;
            dg.txtName = "APL Face Deviation Style";
            dg.ComboBoxEntries = SchemaNames;
            
            if (dg.ShowDialog() != DialogResult.OK)
            {
                return true;
            }

            AnalysisStyleName = dg.txtName;

            // Empty text falls back to the same default name that prefills the dialog.
            if (string.IsNullOrEmpty(AnalysisStyleName))
            {
                AnalysisStyleName = "APL Face Deviation Style";
            }

            if (AnalysisStyleName.Equals("Create New Style"))
            {
                // The prompt is prefilled with that same default name.
                AnalysisStyleName = UserPrompt.Show(
                    "Enter name of new Analysis Style you would like to have created",
                    "Analysis Style Name",
                    "APL Face Deviation Style");
            }

            // Deferred query over els; it only runs at styleNames.Count() and cannot see a style
            // created in this run.
            IEnumerable <Element> styleNames = from element in els where (element.Name.Equals(AnalysisStyleName)) select element;

            // For each face, points whose projected distance is at or beyond this value are
            // skipped and counted as outside.
            double maxDeviation = dg.dblVal5;
            // Chooses the sign of the first measurement; see the sign computation below.
            bool extendTop = dg.Check1;

            int placeLatLong = pbf.Place1;
            bool alignCoordinates = pbf.PCPlace;

            // Stays identity unless two matched control point pairs yield a transform.
            Matrix3D transformer = Matrix3D.Identity;

            if (alignCoordinates)
            {
                // Model control points keyed by elevation; the first point loaded at each
                // elevation wins and later ones are ignored.
                Hashtable tbl = new Hashtable();
                List<BuildingControlPoint> sortObjects = new List<BuildingControlPoint>();
                List<BuildingControlPoint> origObjects = new List<BuildingControlPoint>();

                foreach (Element controlElement in Holder150.ControlPointsByProjectLocationData(doc, true))
                {
                    BuildingControlPoint controlPoint = new BuildingControlPoint();

                    if (controlPoint.LoadFromElement(controlElement, doc, true) && !tbl.ContainsKey(controlPoint.Elevation))
                    {
                        tbl.Add(controlPoint.Elevation, controlPoint);
                    }
                }

                // Alignment needs at least two model control points with distinct elevations. The
                // table is keyed by elevation, so a second point at the same elevation is
                // skipped.
                alignCoordinates = tbl.Count > 1;

                if (alignCoordinates)
                {
                    bool boolBreak = false;

                    // Iterates a copy because matched file points are removed from pbf.CPoints
                    // inside the loop. Removed points serve only for alignment and are not
                    // analysed.
                    foreach (BuildingControlPoint obj in pbf.CPoints.ToList())
                    {
                        // A file point pairs with a model point only on exact elevation equality,
                        // since the hashtable compares boxed doubles.
                        if (tbl.ContainsKey(obj.Elevation))
                        {
                            sortObjects.Add(tbl[obj.Elevation] as BuildingControlPoint);
                            origObjects.Add(obj);
                            pbf.CPoints.Remove(obj);
                        }

                        // Runs on the second match, so only the first two matched pairs set the
                        // transform. File points go in origObjects and model points in
                        // sortObjects, in the same order.
                        if (sortObjects.Count > 1)
                        {
                            List<Point3D> pts = new List<Point3D>();

                            pts.Add(new Point3D(origObjects[0].Location.X,
                                                origObjects[0].Location.Y,
                                                origObjects[0].Location.Z));

                            pts.Add(new Point3D(origObjects[1].Location.X,
                                                origObjects[1].Location.Y,
                                                origObjects[1].Location.Z));

                            pts.Add(new Point3D(sortObjects[0].Location.X,
                                                sortObjects[0].Location.Y,
                                                sortObjects[0].Location.Z));

                            pts.Add(new Point3D(sortObjects[1].Location.X,
                                                sortObjects[1].Location.Y,
                                                sortObjects[1].Location.Z));

                            // Receives file point 1, file point 2, model point 1 and model point 2
                            // in that order and fills transformer; its return decides whether
                            // alignment proceeds.
                            boolBreak = PointMatcher.TransformGetUsingFourPoints(pts, ref transformer);

                            if (boolBreak == true)
                            {
                                break;
                            }
                            else
                            {
                                // If no transform comes out of the two pairs, the method ends
                                // without analysing and returns true.
                                return true;
                            }
                        }
                    }//foreach (BuildingControlPoint obj in pbf.CPoints)

                    // With fewer than two matches boolBreak stays false, so alignment is off and
                    // the other placement branches below apply.
                    alignCoordinates = boolBreak == true;
                }//if (alignCoordinates)
            }//if (alignCoordinates)

            // Every remaining point goes through getXYZ when Place1 is not 1; with 1, locations
            // are used as read.
            if (placeLatLong != 1)
            {
                foreach (BuildingControlPoint obj in pbf.CPoints)
                {
                    obj.Location = Holder181.getXYZ(obj.Location, placeLatLong, 1);
                }
            }

            // With no points left, which includes every point being used for alignment, there is
            // nothing to analyse.
            if (pbf.CPoints.Count > 0)
            {
                IList<Reference> faceRefs = null;

                try
                {
                    // A cancelled pick leaves faceRefs null, and the method ends without drawing
                    // anything.
                    faceRefs = RevitConstants.RequestFaceReferences(m_revit.Application.ActiveUIDocument);
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                }

                if (faceRefs != null)
                {
                    if (faceRefs.Count > 0)
                    {
                        // Reuses the view's existing manager when there is one.
                        SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(doc.ActiveView);

                        if (sfm == null)
                        {
                            // Two measurements per point, matching the two captions and the two
                            // values written for each point below.
                            sfm = SpatialFieldManager.CreateSpatialFieldManager(doc.ActiveView, 2);
                        }

                        IList<string> unitNames = new List<string>();
                        unitNames.Add("Inches");
                        unitNames.Add("Feet");
                        unitNames.Add("Millimeters");
                        unitNames.Add("Centimeters");

                        // Multipliers convert feet, Revit's internal length unit, to each entry of
                        // unitNames by index: 1 ft shows as 12 in, 1 ft, 304.8 mm or 30.48 cm.
                        IList<double> unitMultipliers = new List<double>();
                        unitMultipliers.Add(12);
                        unitMultipliers.Add(1);
                        unitMultipliers.Add(304.8);
                        unitMultipliers.Add(30.48);

                        IList<string> captions = new List<string>();
                        captions.Add("Distance from Face");
                        captions.Add("Distance from Max");

                        AnalysisDisplayStyle ads = null;

                        // No existing style has the chosen name, so a new one is built. It is red
                        // at the maximum, blue at the minimum and green at value 0, with a 10-step
                        // legend.
                        if (styleNames.Count() == 0)
                        {
                            AnalysisDisplayColoredSurfaceSettings surfaceSettings = new AnalysisDisplayColoredSurfaceSettings();
                            surfaceSettings.ShowGridLines = false;

                            AnalysisDisplayColorSettings colorSettings = new AnalysisDisplayColorSettings();
                            Color maxColor = new Color(255, 0, 0);
                            Color midColor = new Color(0, 255, 0);
                            Color minColor = new Color(0, 0, 255);
                            colorSettings.MaxColor = maxColor;
                            colorSettings.MinColor = minColor;

                            List<AnalysisDisplayColorEntry> colorEntries = new List<AnalysisDisplayColorEntry>();
                            colorEntries.Add(new AnalysisDisplayColorEntry(midColor, 0));
                            colorSettings.SetIntermediateColors(colorEntries);

                            AnalysisDisplayLegendSettings legendSettings = new AnalysisDisplayLegendSettings();
                            legendSettings.NumberOfSteps = 10;
                            legendSettings.Rounding = 0.00005;
                            legendSettings.ShowDataDescription = true;
                            legendSettings.ShowLegend = true;

                            ads = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, AnalysisStyleName, surfaceSettings, colorSettings, legendSettings);
                        }
                        else
                        {
                            // Reuses the first existing style whose name matches.
                            ads = styleNames.Cast<AnalysisDisplayStyle>().ElementAt(0);
                        }

                        // The active view shows its results with this style from now on.
                        doc.ActiveView.AnalysisDisplayStyleId = ads.Id;

                        AnalysisResultSchema ars = null;
                        // Stays -1 until a schema with the style name is found or registered.
                        // After registration the same index serves every later face.
                        int schemaIndex = -1;
                        int count = 0;

                        try
                        {
                            ars = sfm.GetResultSchema(count); 
                        }
                        catch
                        { }

                        // Probes schema indices from 0 upward and exits either by break on a name
                        // match, with count at that index, or once ars is null and count has
                        // reached 10. So ars is non-null after the loop only on a match. A lookup
                        // that throws at index 10 or below keeps the previous ars; past 10 it
                        // forces null.
                        while (!(ars == null && count >= 10))
                        {
                            if (ars != null)
                            {
                                if (ars.Name.Equals(AnalysisStyleName))
                                {
                                    break;
                                }
                            }
                            count++;

                            try
                            {
                                ars = sfm.GetResultSchema(count);
                            }
                            catch (System.Exception)
                            {
                                if (count > 10)
                                {
                                    ars = null;
                                }
                            }
                        }

                        // No matching schema: a new one named after the style is built, and it is
                        // registered when the first face gets values.
                        if (ars == null)
                        {
                            ars = new AnalysisResultSchema(AnalysisStyleName, "Analyze face deviations.");
                        }
                        else
                        {
                            schemaIndex = count;
                        }
                        
                        // Moves each point into model coordinates. It uses the alignment transform
                        // if one was found, otherwise pbf.firstBCP, otherwise the project location
                        // matrix; with none of these the location is kept.
                        foreach (BuildingControlPoint current in pbf.CPoints)
                        {
                            XYZ pt = current.Location;
                            
                            if (alignCoordinates)
                            {
                                Point3D transformResult = Point3D.Multiply(new Point3D(pt.X, 
                                                                            pt.Y, 
                                                                            pt.Z), transformer);

                                pt = new XYZ(transformResult.X, transformResult.Y, transformResult.Z);
                            }
                            else if (pbf.firstBCP != null)
                            {
                                pt = PointFactory.TranslateNSEW_Using2ndPoint(pbf.firstBCP, pt);
                            }
                            else if (pbf.proj_Loc_Data != null)
                            {
                                Matrix3D tr = pbf.proj_Loc_Data.TranslationDirection;

                                MatrixNormalizer.AdjustTransformAccordingToDirection(ref tr);
                                Point3D transformResult = Point3D.Multiply(new Point3D(pt.X, pt.Y, pt.Z), tr);

                                pt = new XYZ(transformResult.X, transformResult.Y, transformResult.Z);
                            }
                            
                            // The location is overwritten only when the helper returns false for
                            // the old and new points under the tolerance derived from the user key
                            // minimum.
                            if (RevitConstants.IsAlmostEqualToOrZeroIn2Points(pt, current.Location, Holder258.GetMinimumPoint(ActiveUserKeyProvider.getMinimum())) == false)
                            {
                                current.Location = pt;
                            }
                        }

                        // Each face is analysed on its own, with its own field primitive, outside
                        // count and message.
                        foreach (Autodesk.Revit.DB.Reference face in faceRefs)
                        {
                            Face face0 = RevitConstants.GetElementGeometryObjectFromReference(face, doc) as Face;

                            // References whose geometry is not a Face are skipped.
                            if (face0 == null)
                            {
                                continue;
                            }

                            IList<UV> pts = new List<UV>();
                            List<double> dbls = new List<double>();
                            IList<ValueAtPoint> vls = new List<ValueAtPoint>();
                            // The first pass counts points whose projected distance is at least
                            // maxDeviation. It also finds maxToFill, the largest in-range distance
                            // among points that pass the v1 test. Points with a null projection
                            // are counted nowhere.
                            double countOutside = 0;
                            double maxToFill = 0;
                            foreach (BuildingControlPoint bcPoint in pbf.CPoints)
                            {
                                XYZ pt = bcPoint.Location;
                                IntersectionResult ir = face0.Project(pt);

                                if (ir != null)
                                {
                                    if (ir.Distance < maxDeviation)
                                    {
                                        // v1 steps from the projected point against the face
                                        // normal by the projection distance; the helper then
                                        // compares that point with the source point.
                                        XYZ v1 = ir.XYZPoint.Subtract(face0.ComputeNormal(ir.UVPoint).Multiply(ir.Distance));

                                        if (RevitConstants.IsAlmostEqualToOrZeroIn2Points(v1, pt, 5) == true)
                                        {
                                            if (ir.Distance > maxToFill)
                                            {
                                                maxToFill = ir.Distance;
                                            }
                                        }
                                    }//if (ir.Distance < maxDeviation)
                                    else
                                    {
                                        countOutside++;
                                    }
                                }//if (ir != null)

                            }//foreach all control points


                            // With extendTop, points passing the v1 test get negative distances
                            // and the others positive; without it the signs swap.
                            double sign = extendTop == true ? -1 : 1;

                            double opp_sign = -1 * sign;

                            // The second pass builds the field: one UV on the face and two values
                            // per in-range point, in caption order.
                            foreach (BuildingControlPoint bcPoint in pbf.CPoints)
                            {
                                XYZ pt = bcPoint.Location;
                                IntersectionResult ir = face0.Project(pt);

                                if (ir != null)
                                {
                                    if (ir.Distance < maxDeviation)
                                    {
                                        pts.Add(ir.UVPoint);

                                        XYZ v1 = ir.XYZPoint.Subtract(face0.ComputeNormal(ir.UVPoint).Multiply(ir.Distance));

                                        double dVater = ir.Distance * (RevitConstants.IsAlmostEqualToOrZeroIn2Points(v1, pt, 5) == true ? sign : opp_sign);

                                        dbls.Add(dVater);

                                        // dbls[0] is this point's signed distance. Example with
                                        // maxToFill 0.5: a negative distance of 0.1 gives 0.1 +
                                        // 0.5 = 0.6 as the second value, and a positive distance
                                        // of 0.2 gives 0.5 - 0.2 = 0.3.
                                        if (dbls[0] < 0)
                                        {
                                            dbls.Add(ir.Distance + maxToFill);
                                        }
                                        else
                                        {
                                            dbls.Add(maxToFill - ir.Distance);
                                        }

                                        vls.Add(new ValueAtPoint(dbls));

                                        // Emptied so the next point starts again at index 0.
                                        dbls.Clear();
                                    }//if (ir.Distance < maxDeviation)
                                }//if (ir != null)

                            }//foreach all control points


                            // A face gets a primitive only if at least one point came within range
                            // of it.
                            if (pts.Count > 0)
                            {
                                FieldDomainPointsByUV FDPUV = new FieldDomainPointsByUV(pts);
                                
                                FieldValues vlsMain = new FieldValues(vls);

                                // Each face reference gets its own primitive index, used by the
                                // update below.
                                int idxID = sfm.AddSpatialFieldPrimitive(face);
                                
                                // Measurement names and units are set again for each face, with
                                // the same values every time.
                                sfm.SetMeasurementNames(captions);

                                ars.SetUnits(unitNames, unitMultipliers);

                                ForgeTypeId ftiLengthUnit = doc.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId();

                                if (ftiLengthUnit == UnitTypeId.Millimeters ||
                                    ftiLengthUnit == UnitTypeId.Centimeters ||
                                    ftiLengthUnit == UnitTypeId.Decimeters)
                                {
                                    // Index 2 selects Millimeters for projects in millimeters,
                                    // centimeters or decimeters.
                                    ars.CurrentUnits = 2;
                                }

                                if (ftiLengthUnit == UnitTypeId.Meters)
                                {
                                    // Meter projects show Centimeters, index 3. Any other project
                                    // unit keeps the schema's current setting.
                                    ars.CurrentUnits = 3;
                                }

                                if (schemaIndex == -1)
                                {
                                    // Registered only once; later faces reuse the index.
                                    schemaIndex = sfm.RegisterResult(ars);
                                }

                                sfm.UpdateSpatialFieldPrimitive(idxID, FDPUV, vlsMain, schemaIndex);


                                // Reported per face, so picking several faces can show several
                                // messages.
                                if (countOutside > 0)
                                {
                                    DialogResult ret = MessageBox.Show(countOutside.ToString() +  " of " + pbf.CPoints.Count.ToString() + " points fell outside the maximum deviation of " + UnitConversion.ftFormattedWithoutUnit(doc, maxDeviation) + " .");
                                }

                            }
                            else
                            {
                                // Shown when no point came within the maximum deviation of this
                                // face, which includes no point projecting onto it at all.
                                DialogResult ret = MessageBox.Show("All points fell outside the maximum deviation of " + UnitConversion.ftFormattedWithoutUnit(doc, maxDeviation) + " .");
                            }

                        }
                    }
                }
            }
            
            else
            {
                // Having no points to analyse also counts as success.
                return true;
            }


            return true;
        }
    }//CmdSlabLevelAnalysis
}
