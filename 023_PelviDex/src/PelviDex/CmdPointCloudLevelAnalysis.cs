/*
 * Runs a Revit command that measures how far point cloud points lie from faces the user picks, and
 * paints those distances on the faces as an analysis display in the active view. Execute checks
 * the license, opens one transaction and calls AnalyzePts, then commits only on success.
 * AnalyzePts gets a display style and sample settings from a dialog and lets the user pick faces.
 * For each face it builds a plane-bounded filter, collects points from every visible point cloud
 * and projects them onto the face. It then writes two values per point into a spatial field and
 * shows a text log with counts and elapsed time.
 */
namespace PelviDex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Autodesk.Revit;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;

    using Autodesk.Revit.DB.Analysis;
    using Autodesk.Revit.DB.PointClouds;
    using Autodesk.Revit.DB.ExtensibleStorage;

    using Support;

    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for the command, so Execute must
    /// start, commit or roll back its own before any model changes in AnalyzePts.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdPointCloudLevelAnalysis : IExternalCommand
    {
        /// <summary>
        /// Set by Execute before AnalyzePts runs, so AnalyzePts must not be called before Execute
        /// has stored the command data here.
        /// </summary>
        Autodesk.Revit.UI.ExternalCommandData m_revit;
        /// <summary>
        /// Copied into the command message whenever AnalyzePts returns false.
        /// </summary>
        private string m_errorMessage = " ";

        public CmdPointCloudLevelAnalysis()
        {             
        }

        /// <summary>
        /// Returns Failed without touching the model when the license check fails; otherwise every
        /// change AnalyzePts makes is kept or discarded as one unit.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            if (!RevitMainApp.ModuleSecurity.UsageLogAndLicense())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            this.m_revit = cmdData;
            Result ret = Result.Succeeded;

            // Styles, view settings, point cloud filters and spatial field results all share this
            // one transaction.
            using (Transaction trans = new Transaction(cmdData.Application.ActiveUIDocument.Document))
            {
                trans.Start("Point Cloud Analysis");
                try
                {
                    if (!AnalyzePts())
                    {
                        msg = m_errorMessage;
                        ret = Result.Failed;
                    }

                    // Regenerates before the commit so the new style, filters and field results
                    // are reflected in the document.
                    cmdData.Application.ActiveUIDocument.Document.Regenerate();
                }
                catch (Exception e)
                {
                    msg = e.Message;
                    ret = Result.Failed;
                }

                // Any failure or exception rolls back everything, including a newly created
                // display style and changed point cloud filters.
                if (ret == Result.Succeeded)
                    trans.Commit();
                else
                    trans.RollBack();
            }

            return ret;
        }

        /// <summary>
        /// Returns true when the user cancels the dialog or picks no faces, and after a full run;
        /// exceptions from the Revit calls propagate to Execute's catch.
        /// </summary>
        public bool AnalyzePts()
        {
            Document doc = m_revit.Application.ActiveUIDocument.Document;

            //load analysis styles
            var allStyles = new FilteredElementCollector(m_revit.Application.ActiveUIDocument.Document).WherePasses(new ElementClassFilter(typeof(Autodesk.Revit.DB.Analysis.AnalysisDisplayStyle))).ToElements();
            // Index 0 is the "Create New Style" entry, placed ahead of the existing style names.
            var styleNames = new List<string>();
            styleNames.Add("Create New Style");
            foreach (var element in allStyles)
            {
                styleNames.Add(element.Name);
            }

            AnalysisStyleDialog dialogAll = new AnalysisStyleDialog(m_revit.Application.ActiveUIDocument.Document);
            dialogAll.AnalysisStyleName = "CALVETO Face Deviation Style";
            dialogAll.AnalysisStyles = styleNames;

            // A cancelled dialog still returns true, so Execute commits a transaction that holds
            // no changes.
            if (dialogAll.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return true;

            var sampleSize = dialogAll.sampleSize;
            var meterSampleMax = dialogAll.distanceMax;

            StyleNameFilter opts = new StyleNameFilter();
            opts.AnalysisStyleName = dialogAll.AnalysisStyleName;

            // An empty choice falls back to the default style name.
            if(string.IsNullOrEmpty(opts.AnalysisStyleName))
                opts.AnalysisStyleName = "CALVETO Face Deviation Style";

            // The "Create New Style" entry is not a real style, so the user is asked to type the
            // name the style should be created under.
            if( opts.AnalysisStyleName == "Create New Style")
                opts.AnalysisStyleName = UserPrompt.CustomInput("Enter name of new Analysis Style you would like to have created", "Analysis Style Name", "CALVETO Face Deviation Style");

            // Where is lazy and reads opts.AnalysisStyleName only when enumerated, so it sees the
            // final name set above. The match is exact and case-sensitive.
            var analysisStyles = allStyles.Where(opts.MatchesStyleName);
            var maxDistance = dialogAll.maxDeviation;
            var containingLimit = dialogAll.minFaceArea;

            // A cancelled face pick is treated the same as picking no faces.
            List<Reference> refer = null;
            try
            {
                refer = RevitConstants.PickFaces(m_revit.Application.ActiveUIDocument);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                refer = null;
            }

            var pointClouds = RevitConstants.GetVisiblePointClouds(doc);

            // With no faces picked, the command only clears the point cloud highlighting that an
            // earlier run left behind.
            if (refer == null || refer.Count == 0)
            {
                //if there are no faces selected just clear the filter on all the visible point clouds
                foreach (var pc in pointClouds)
                {
                    var pointCloud = pc as PointCloudInstance;
                    if (pointCloud != null)
                    {
                        // Ignore plus a null selection filter removes the highlight from every
                        // visible point cloud instance.
                        pointCloud.FilterAction = SelectionFilterAction.Ignore;

                        PointCloudFilter filter = null;
                        pointCloud.SetSelectionFilter(filter);
                    }
                }

                return true;
            }

            // The view's existing manager is reused when present; a new one holds two measurements
            // per point, matching the two names in deviationTypes.
            var sfm = SpatialFieldManager.GetSpatialFieldManager(doc.ActiveView);
            if (sfm == null)
            {
                //create one
                sfm = SpatialFieldManager.CreateSpatialFieldManager(doc.ActiveView, 2);
            }

            var unitNames = new List<string>();
            unitNames.Add("Inches");
            unitNames.Add("Feet");
            unitNames.Add("Millimeters");
            unitNames.Add("Centimeters");

            // These are the factors from Revit's internal feet, in the same order as unitNames.
            // For example, 0.5 ft shows as 6 inches or 152.4 millimeters.
            var unitTypes = new List<double>();
            unitTypes.Add(12.0);
            unitTypes.Add(1.0);
            unitTypes.Add(304.8);
            unitTypes.Add(30.48);

            var deviationTypes = new List<string>();
            deviationTypes.Add("Distance from Face");
            deviationTypes.Add("Distance from Max");

            AnalysisDisplayStyle analysisDisplayStyle = null;

            //create a style if one with the desired name doesn't exist
            if (analysisStyles.Count() == 0)
            {
                // Runs only when no style has the chosen name: it builds a style with grid lines
                // off and a 10-step legend.
                AnalysisDisplayColoredSurfaceSettings colorSurfaceSettings = new AnalysisDisplayColoredSurfaceSettings();

                colorSurfaceSettings.ShowGridLines = false;

                AnalysisDisplayColorSettings colorSettings = new AnalysisDisplayColorSettings();

                var color_too_inside = new Autodesk.Revit.DB.Color(255, 0, 0);
                var color_too_outside = new Autodesk.Revit.DB.Color(0, 255, 0);
                var color_outside = new Autodesk.Revit.DB.Color(0, 0, 255);

                // Values run from blue at the minimum, through green at value 0, to red at the
                // maximum.
                colorSettings.MaxColor = color_too_inside;
                colorSettings.MinColor = color_outside;

                var entry_2 = new AnalysisDisplayColorEntry(color_too_outside, 0);
                var entries = new List<AnalysisDisplayColorEntry>() { entry_2 };

                colorSettings.SetIntermediateColors(entries);

                AnalysisDisplayLegendSettings legendSettings = new AnalysisDisplayLegendSettings();
                legendSettings.NumberOfSteps = 10;
                legendSettings.Rounding = 0.00005;
                legendSettings.ShowLegend = true;
                legendSettings.ShowDataDescription = true;

                analysisDisplayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(m_revit.Application.ActiveUIDocument.Document, opts.AnalysisStyleName, colorSurfaceSettings, colorSettings, legendSettings);
            }
            else
            {
                // When several styles share the name, the first one returned by the collector is
                // used.
                analysisDisplayStyle = analysisStyles.Cast<AnalysisDisplayStyle>().ElementAt(0);
            }

            // The view shows results with this style whether it was found or just created.
            doc.ActiveView.AnalysisDisplayStyleId = analysisDisplayStyle.Id;

            Autodesk.Revit.DB.Analysis.AnalysisResultSchema analysisResultSchema = null;
            // Stays -1 until a result schema is found by name or registered, and tells the face
            // loop whether registration is still needed.
            int schemaIndex = -1;
            int i = 0;
            //look for a registered result schema that carries the style's name
            try
            {
                analysisResultSchema = sfm.GetResultSchema(i);
            }
            catch { }

            // Probes schema indexes upward from 0 and stops on the first schema whose name equals
            // the style name. Lookup failures are swallowed, and the held schema becomes null only
            // once i passes 10.
            while ((analysisResultSchema != null || i < 10))
            {
                if (analysisResultSchema != null)
                {
                    if (analysisResultSchema.Name == opts.AnalysisStyleName)
                        break;
                }

                i = i + 1;

                try
                {
                    analysisResultSchema = sfm.GetResultSchema(i);
                }
                catch (Exception)
                {
                    if (i > 10)
                        analysisResultSchema = null;
                }
            }

            // A schema created here has no index yet; schemaIndex stays -1 so that it is
            // registered once, on the first face that yields points.
            if (analysisResultSchema == null)
                analysisResultSchema = new AnalysisResultSchema(opts.AnalysisStyleName, "Analyze face deviations.");
            else
                schemaIndex = i;

            var ptsFromFace = new List<Autodesk.Revit.DB.XYZ>();

            var timing = DateTime.Now;
            var timingStart = timing.Ticks;

            string resultsLog = "";
            int referI = 0;
            // referI counts every picked reference, including skipped ones, so "Face #" numbers
            // follow the pick order.
            foreach (var referThing in refer)
            {
                referI++;

                var face = RevitConstants.GetGeometryObject(referThing, doc) as Face;

                if (face == null)
                    continue;

                // A limit of zero or less turns the minimum-area check off; smaller faces are
                // skipped with no log entry.
                if (containingLimit > 0)
                    if (face.Area < containingLimit)
                        continue;

                var domainPoints = new List<Autodesk.Revit.DB.UV>();
                var deviationValues = new List<double>();
                var fieldValues = new List<Autodesk.Revit.DB.Analysis.ValueAtPoint>();

                double num_pts_outsideLimit = 0;

                // Points are gathered fresh for each face, from all visible clouds together.
                ptsFromFace.Clear();

                PointCloudFilter pointCloudFilter = null;

                var planes = new List<Plane>();

                var planarFace = face as PlanarFace;
                if (planarFace != null)
                {
                    var faceBoundingBox = planarFace.GetBoundingBox();

                    // The normal is taken at the centre of the face's UV box and flipped when the
                    // face's orientation does not match its surface's. Every plane below is built
                    // from it.
                    var centerNormal = planarFace.ComputeNormal((faceBoundingBox.Min + faceBoundingBox.Max) / 2.0);
                    var normal = planarFace.OrientationMatchesSurfaceOrientation ? centerNormal : centerNormal.Negate();
                    var origin = planarFace.Origin;

                    //two planes bounding the region on either side of the face
                    planes.Add(RevitConstants.CreatePlane(normal.Negate(), origin + maxDistance * normal, doc));
                    // Together with the plane above, this bounds a slab 2·maxDistance thick
                    // centred on the face origin, with both plane normals facing the face.
                    planes.Add(RevitConstants.CreatePlane(normal, origin - maxDistance * normal, doc));

                    // These model-space corners of the UV box give the edge planes below; each
                    // edge normal is the edge direction crossed with the face normal.
                    var lower_left = planarFace.Evaluate(faceBoundingBox.Min);
                    var upper_left = planarFace.Evaluate(new UV(faceBoundingBox.Min.U, faceBoundingBox.Max.V));
                    var lower_right = planarFace.Evaluate(new UV(faceBoundingBox.Max.U, faceBoundingBox.Min.V));
                    var upper_right = planarFace.Evaluate(faceBoundingBox.Max);

                    //one plane along each edge of the face's bounding box
                    var edgeNormal = (upper_left - lower_left).Normalize().CrossProduct(normal);
                    planes.Add(RevitConstants.CreatePlane(edgeNormal, lower_left, doc));
                    edgeNormal = (upper_right - upper_left).Normalize().CrossProduct(normal);
                    planes.Add(RevitConstants.CreatePlane(edgeNormal, upper_left, doc));
                    edgeNormal = (lower_right - upper_right).Normalize().CrossProduct(normal);
                    planes.Add(RevitConstants.CreatePlane(edgeNormal, upper_right, doc));
                    edgeNormal = (lower_left - lower_right).Normalize().CrossProduct(normal);
                    planes.Add(RevitConstants.CreatePlane(edgeNormal, lower_right, doc));
                }
                else
                {
                    // Non-planar faces are bounded by planes the helper builds from the whole
                    // element's bounding box in the active view, not from the face itself.
                    planes = RevitConstants.CreateBoundingPlanes(RevitConstants.GetElement(referThing, doc).get_BoundingBox(doc.ActiveView), maxDistance, doc);
                }

                if (planes.Count > 0)
                {
                    // A multi-plane filter passes only points that lie within all the planes at
                    // once.
                    pointCloudFilter = PointCloudFilterFactory.CreateMultiPlaneFilter(planes);
                }

                if (pointCloudFilter == null)
                {
                    resultsLog += "Face # " + referI + ": Could not create a proper deviation boundary for one of the selected faces.\n";
                    continue;
                }

                foreach (var pc in pointClouds)
                {
                    var pointCloud = pc as PointCloudInstance;
                    if (pointCloud != null)
                    {
                        // meterSampleMax is passed as the average spacing between returned points
                        // and sampleSize as the largest number of points.
                        var outPointCollection = pointCloud.GetPoints(pointCloudFilter, meterSampleMax, sampleSize);

                        if (outPointCollection != null)
                        {
                            // Points come back in the cloud's own coordinates; the instance
                            // transform moves them into model coordinates so they can be projected
                            // onto the face.
                            var trans = pointCloud.GetTransform();

                            foreach (CloudPoint point in outPointCollection)
                            {
                                ptsFromFace.Add(trans.OfPoint(point));
                            }

                            // Each face replaces the highlight filter, so after the loop the
                            // clouds show the last processed face's region.
                            pointCloud.FilterAction = SelectionFilterAction.Highlight;
                            pointCloud.SetSelectionFilter(pointCloudFilter);
                        }
                    }
                }

                //need to determine how far away the farthest point is in ptsFromFace
                double maxFaceDistance = 0.0;

                // First pass: the second value of every point depends on the largest normal-side
                // distance, so that distance has to be known before any values are built.
                foreach (var ptFromFace in ptsFromFace)
                {
                    var projResult = face.Project(ptFromFace);

                    if (projResult != null)
                    {
                        double distance = projResult.Distance;
                        if (distance < maxDistance)
                        {
                            var normalAtPoint = face.ComputeNormal(projResult.UVPoint);

                            // Only points whose offset along the face normal lands back on them
                            // count toward maxFaceDistance, which means points on the normal side
                            // of the face.
                            if (RevitConstants.IsAlmostEqual(projResult.XYZPoint + normalAtPoint * distance, ptFromFace, 5))
                            {
                                if (distance > maxFaceDistance)
                                    maxFaceDistance = distance;
                            }
                        }
                        else
                        {
                            // Points at or beyond maxDistance are counted here and left out of the
                            // field.
                            num_pts_outsideLimit = num_pts_outsideLimit + 1;
                        }
                    }
                }

                // Second pass: each point is projected again and turned into a UV domain point and
                // its two measurements.
                foreach (var ptFromFace in ptsFromFace)
                {
                    var projResult = face.Project(ptFromFace);

                    if (projResult != null)
                    {
                        double distance = projResult.Distance;
                        if (distance < maxDistance)
                        {
                            domainPoints.Add(projResult.UVPoint);

                            var ptOffset = projResult.XYZPoint + face.ComputeNormal(projResult.UVPoint) * distance;
                            // The first measurement is positive on the normal side and negative on
                            // the other side.
                            deviationValues.Add(distance * (RevitConstants.IsAlmostEqual(ptOffset, ptFromFace, 5) ? 1 : -1));

                            // deviationValues is cleared after each point, so index 0 is this
                            // point's signed distance. With maxFaceDistance 0.05 and distance
                            // 0.02, a point on the normal side gives (0.02, 0.03) and one on the
                            // other side gives (-0.02, 0.07).
                            if (deviationValues[0] < 0)
                                deviationValues.Add(distance + maxFaceDistance);
                            else
                                deviationValues.Add(maxFaceDistance - distance);

                            fieldValues.Add(new ValueAtPoint(deviationValues));
                            deviationValues.Clear();
                        }
                    }
                }

                if (domainPoints.Count > 0)
                {
                    var fieldDomainPoints = new FieldDomainPointsByUV(domainPoints);
                    var spatialFieldValues = new FieldValues(fieldValues);
                    // Each face that yields points gets its own primitive, tied to the picked
                    // reference.
                    var primitiveIndex = sfm.AddSpatialFieldPrimitive(referThing);

                    sfm.SetMeasurementNames(deviationTypes);
                    analysisResultSchema.SetUnits(unitNames, unitTypes);

                    var lengthUnit = doc.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId();
                    // CurrentUnits indexes unitNames: 2 selects Millimeters and 3 selects
                    // Centimeters, chosen from the document's length unit.
                    if (lengthUnit == UnitTypeId.Millimeters || (lengthUnit == UnitTypeId.Centimeters || lengthUnit == UnitTypeId.Decimeters))
                        analysisResultSchema.CurrentUnits = 2;

                    if (lengthUnit == UnitTypeId.Meters)
                        analysisResultSchema.CurrentUnits = 3;

                    // Registering only while the index is -1 keeps a single schema for all faces,
                    // and reuses a schema that was already found by name.
                    if (schemaIndex == -1)
                        schemaIndex = sfm.RegisterResult(analysisResultSchema);

                    sfm.UpdateSpatialFieldPrimitive(primitiveIndex, fieldDomainPoints, spatialFieldValues, schemaIndex);

                    // The total is every collected point for the face, including points that did
                    // not project onto it.
                    if (num_pts_outsideLimit > 0)
                    {
                        resultsLog = resultsLog + "Face # " + referI
                            + ": " + num_pts_outsideLimit + " of "
                            + ptsFromFace.Count + " points fell outside the maximum deviation of "
                            + UnitConversion.FormatLength(doc, maxDistance) + " .\n";
                    }
                }
                else
                {
                    // Reached when no point fell within maxDistance, including when no point cloud
                    // returned any point.
                    resultsLog = resultsLog + "Face # " + referI
                           + ": All points fell outside the maximum deviation of "
                           + UnitConversion.FormatLength(doc, maxDistance) + " .\n";
                }
            }

            long unixTimestamp;
            timing = DateTime.Now;
            // This is elapsed time in ticks, not a timestamp; for example, 90 seconds of work is
            // reported as 1.5 minutes.
            unixTimestamp = timing.Ticks - timingStart;

            resultsLog = resultsLog + "Processing time =  " + Math.Round((new TimeSpan(unixTimestamp)).TotalMinutes, 2) + " minutes";

            System.Windows.Forms.MessageBox.Show(resultsLog);

            return true;
        }

        /// <summary>
        /// Holds the chosen style name so that a LINQ Where can match display styles whose Name is
        /// exactly equal to it.
        /// </summary>
        internal sealed class StyleNameFilter
        {
            public string AnalysisStyleName;

            internal bool MatchesStyleName(Element element)
            {
                return element.Name == AnalysisStyleName;
            }
        }
    }
}
