/*
 * Runs a licensed Revit command that imports control points chosen in an ImportOptions dialog into
 * the active document. Execute checks the license and calls ImportPts, which passes failure text
 * back through m_errorMessage. ImportPts drops selected points whose elevation already exists
 * among the model's stored control points, converts the rest to one unit system, and moves them
 * into model coordinates with at most one of three transforms. The points are then handed through
 * static RevitMainApp state to a new AutoImporter, which draws them inside one manual transaction
 * that is rolled back if drawing throws.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DRADATOR.ModelRev;
using JalreTec;
using SharedUtils;
using Support;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Media.Media3D;

namespace PelviDex
{
/// <summary>
/// Manual transaction mode means Revit opens no transaction for this command, so ImportPts must
/// start and commit its own before changing the model.
/// </summary>
[TransactionAttribute(TransactionMode.Manual)]
[RegenerationAttribute(RegenerationOption.Manual)]
public class CmdImportAutomatePts : IExternalCommand {
    /// <summary>
    /// Set at the start of Execute so ImportPts can reach the active document.
    /// </summary>
    ExternalCommandData m_revit;
    /// <summary>
    /// Filled by ImportPts before it returns false, and copied into Execute's message; otherwise it
    /// keeps its default text.
    /// </summary>
    string m_errorMessage = " ";

    public CmdImportAutomatePts() {
    }

    public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems) {
        // Without a license nothing is read or changed, and the command fails at once.
        if (!RevitMainApp.ModuleSecurity.IsLicensed()) {
            msg = "License could not be found.";
            return Result.Failed;
        }
        try {
            m_revit = cmdData;
            // A false result is reported as a failure carrying m_errorMessage, while any exception
            // that escapes ImportPts is caught below and reported with its own message.
            bool imported = this.ImportPts();
            if (!imported) {
                msg = m_errorMessage;
                return Result.Failed;
            }
            return Result.Succeeded;
        } catch (Exception ex) {
            msg = ex.Message;
            return Result.Failed;
        }
    }

    public bool ImportPts() {
        // Created here but only started after the dialog is accepted, so a cancelled dialog never
        // opens a transaction.
        Transaction trans = new Transaction(m_revit.Application.ActiveUIDocument.Document);
        Document docExport = m_revit.Application.ActiveUIDocument.Document;
        Document document = m_revit.Application.ActiveUIDocument.Document;
        Bim360Browser browser = RevitMainApp.m_browser;
        // Handed to the dialog so it can run work under ProgressBarForm with a warning text; that
        // work returns either an exception or a tuple of two integers and a string.
        Func<string, Func<bool, Union2<Exception, Tuple<int, int, string>>>, System.Threading.Tasks.Task<bool>> func = delegate(string warningMessage, Func<bool, Union2<Exception, Tuple<int, int, string>>> action)
        {
            return ProgressBarForm.Run(warningMessage, action);
        };
        ImportOptions variable = new ImportOptions(document, browser, func) {
            moduleSecurity = RevitMainApp.ModuleSecurity
        };
        variable.cursor = 1;
        variable.width = 0;
        DialogResult dialogResult = variable.ShowDialog();
        bool result;
        // Cancelling the dialog is not an error: the method returns true, so the command succeeds
        // with nothing changed.
        if (dialogResult != DialogResult.OK) {
            result = true;
        } else {
            List<BuildingControlPoint> selected4Pts = variable.selected4Pts;
            List<BuildingControlPoint> revitPts = new List<BuildingControlPoint>();
            List<LocationPointRev> existingClPtsBlue = variable.existingClPtsRev;
            double radius = variable.searchRadius;
            int existingRadio = variable.existingOption;
            bool anchorWithBackupPoints = variable.checkBackup;
            Matrix3D m3dProjectToReality = Matrix3D.Identity;
            if (anchorWithBackupPoints) {
                Hashtable aHDominants = new Hashtable();
                List<BuildingControlPoint> blueTSBackups = new List<BuildingControlPoint>();
                List<BuildingControlPoint> cp_Blues_Cent_Backups = new List<BuildingControlPoint>();
                IEnumerator<Element> enumerator14 = BuildingControlPoint.GetBlocks(document, true).GetEnumerator();
                try {
                    while (enumerator14.MoveNext()) {
                        Element current = enumerator14.Current;
                        BuildingControlPoint buildingControlPoint = new BuildingControlPoint();
                        if (BuildingControlPointUtils.GetBuildingControlPt(buildingControlPoint, current, document, true)) {
                            // Stored points are keyed on elevation; when several share one, the
                            // first one found is kept.
                            if (!aHDominants.ContainsKey(buildingControlPoint.Elevation))
                                aHDominants.Add(buildingControlPoint.Elevation, buildingControlPoint);
                        }
                    }
                } finally {
                    enumerator14.Dispose();
                }
                // Two stored points at different elevations are the least needed for a two-point
                // match; with one or none, anchoring is turned off.
                anchorWithBackupPoints = aHDominants.Count > 1;
                if (anchorWithBackupPoints) {
                    bool matched = false;
                    using (IEnumerator<BuildingControlPoint> enumerator15 = selected4Pts.GetEnumerator()) {
                        while (enumerator15.MoveNext()) {
                            BuildingControlPoint current2 = enumerator15.Current;
                            bool hasBackup = aHDominants.ContainsKey(current2.Elevation);
                            if (hasBackup) {
                                blueTSBackups.Add(aHDominants[current2.Elevation] as BuildingControlPoint);
                                cp_Blues_Cent_Backups.Add(current2);
                            }
                            // Only the first two selected points with a stored partner are used.
                            // For selected elevations A, B, C where only A and C are stored, the
                            // count reaches 2 at C, and the match pairs selected A and C with
                            // stored A and C.
                            bool enoughBackups = blueTSBackups.Count > 1;
                            if (enoughBackups) {
                                List<Point3D> list3 = new List<Point3D>();
                                list3.Add(new Point3D(cp_Blues_Cent_Backups[0].Location.X, cp_Blues_Cent_Backups[0].Location.Y, cp_Blues_Cent_Backups[0].Location.Z));
                                list3.Add(new Point3D(cp_Blues_Cent_Backups[1].Location.X, cp_Blues_Cent_Backups[1].Location.Y, cp_Blues_Cent_Backups[1].Location.Z));
                                list3.Add(new Point3D(blueTSBackups[0].Location.X, blueTSBackups[0].Location.Y, blueTSBackups[0].Location.Z));
                                list3.Add(new Point3D(blueTSBackups[1].Location.X, blueTSBackups[1].Location.Y, blueTSBackups[1].Location.Z));
                                matched = PointMatcher.MatchUpTwoPoints(list3, ref m3dProjectToReality);
                                if (matched) {
                                    break;
                                }
                                // A failed two-point match ends the method here with true, before
                                // any point is imported.
                                result = true;
                                return result;
                            }
                        }
                    }
                    // If fewer than two selected points share an elevation with stored ones,
                    // matched stays false and anchoring falls back to the other transforms below.
                    anchorWithBackupPoints = matched;
                }
            }
            List<Element> eX = BuildingControlPoint.GetBlocks(document, true);
            bool hasElementList = eX != null;
            if (hasElementList) {
                bool isEmpty = eX.Count <= 0;
                if (!isEmpty) {
                    try {
                        List<int> list = new List<int>();
                        IEnumerator<Element> enumerator16 = eX.GetEnumerator();
                        try {
                            while (enumerator16.MoveNext()) {
                                Element current3 = enumerator16.Current;
                                BuildingControlPoint buildingControlPoint2 = new BuildingControlPoint();
                                bool loaded = BuildingControlPointUtils.GetBuildingControlPt(buildingControlPoint2, current3, document, true);
                                if (loaded) {
                                    revitPts.Add(buildingControlPoint2);
                                    int idx = 0;
                                    while (idx < selected4Pts.Count) {
                                        // Collects the index of each selected point whose
                                        // elevation equals a stored point's, each index once. With
                                        // selected elevations 10, 20, 30 and stored elevation 20,
                                        // index 1 is recorded and that point is not imported.
                                        bool isDuplicate = buildingControlPoint2.Elevation == selected4Pts[idx].Elevation && !list.Contains(idx);
                                        if (isDuplicate) {
                                            list.Add(idx);
                                        }
                                        idx++;
                                    }
                                }
                            }
                        } finally {
                            enumerator16.Dispose();
                        }
                        // Removing in descending index order keeps the remaining indices valid.
                        // For recorded indices 3 and 1, item 3 goes first, so item 1 still points
                        // at the right entry.
                        list.Sort();
                        for (int i = list.Count - 1; i >= 0; i--) {
                            selected4Pts.RemoveAt(list[i]);
                        }
                    }
                    catch (Exception ex) {
                        m_errorMessage = ex.Message;
                        result = false;
                        return result;
                    }
                }
            }
            // An option of 1 leaves locations as they are; any other value is converted from that
            // option's units to unit 1.
            bool convertUnits = existingRadio != 1;
            if (convertUnits) {
                IEnumerator<BuildingControlPoint> enumerator14 = selected4Pts.GetEnumerator();
                try {
                    while (enumerator14.MoveNext()) {
                        BuildingControlPoint current4 = enumerator14.Current;
                        XYZ val = current4.Location;
                        current4.Location = Holder181.ConvertUnits(val, existingRadio, 1);
                    }
                } finally {
                    enumerator14.Dispose();
                }
            }
            // At most one transform is applied to each point, in this priority: the backup-point
            // match, then the project transform, then the meter file's matrix.
            bool transformPoints = anchorWithBackupPoints || (variable.projectReality is not null || variable.importMeterFile != null);
            if (transformPoints) {
                IEnumerator<BuildingControlPoint> enumerator14 = selected4Pts.GetEnumerator();
                try {
                    while (enumerator14.MoveNext()) {
                        BuildingControlPoint current5 = enumerator14.Current;
                        XYZ val = current5.Location;
                        if (anchorWithBackupPoints) {
                            Point3D point = Point3D.Multiply(new Point3D(val.X, val.Y, val.Z), m3dProjectToReality);
                            val = new XYZ(point.X, point.Y, point.Z);
                            current5.Location = val;
                        } else {
                            bool hasProjectReality = variable.projectReality is not null;
                            if (hasProjectReality) {
                                val = variable.projectReality.OfPoint(val);
                                current5.Location = val;
                            } else {
                                bool hasMeterFile = variable.importMeterFile != null;
                                if (hasMeterFile) {
                                    // Matrix3D is a struct, so each point gets a fresh copy of the
                                    // stored matrix; inverting the copy leaves the file's matrix
                                    // unchanged and never inverts twice.
                                    Matrix3D meterMatrix = variable.importMeterFile.render;
                                    meterMatrix.Invert();
                                    Point3D point = Point3D.Multiply(new Point3D(val.X, val.Y, val.Z), meterMatrix);
                                    current5.Location = new XYZ(point.X, point.Y, point.Z);
                                }
                            }
                        }
                    }
                } finally {
                    enumerator14.Dispose();
                }
            }
            // A new importer replaces any earlier one on RevitMainApp, so no points from a
            // previous run carry over.
            RevitMainApp.revitAuto = new AutoImporter();
            bool success = RevitMainApp.revitAuto.Initialize(document);
            RevitMainApp.TSPoints = new List<LocationPointRev>();
            IEnumerator<BuildingControlPoint> enumerator17 = selected4Pts.GetEnumerator();
            try {
                while (enumerator17.MoveNext()) {
                    BuildingControlPoint current6 = enumerator17.Current;
                    // Each imported point is created as a WALL kind with 0.0, keeping the
                    // description and elevation of its control point.
                    LocationPointRev locationPointRev = new LocationPointRev(current6.Location, PenetrationKind.WALL.ToString(), 0.0, current6.PointDesc);
                    locationPointRev.Elevation = current6.Elevation;
                    RevitMainApp.TSPoints.Add(locationPointRev);
                }
            } finally {
                enumerator17.Dispose();
            }
            // The point count is reset, and the importer is given the same list object that
            // RevitMainApp.TSPoints refers to.
            RevitMainApp.TSPointslastCount = 0;
            RevitMainApp.revitAuto.TSPoints = RevitMainApp.TSPoints;
            trans.Start("Import Existing Objects");
            try {
                // An exception from the import rolls back whatever was created before the failure,
                // and the command reports it as failed.
                RevitMainApp.revitAuto.drawPoints(document);
            }
            catch (Exception ex) {
                m_errorMessage = ex.Message;
                trans.RollBack();
                return false;
            }
            // The document is regenerated before the commit so the drawn points are up to date
            // when the transaction closes.
            m_revit.Application.ActiveUIDocument.Document.Regenerate();
            trans.Commit();
        }

        return true;
    }
}
}
