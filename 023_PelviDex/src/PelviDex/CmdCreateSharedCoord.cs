/*
 * Builds a new shared coordinate system, a duplicated project location, from two points the user
 * picks in the view, each paired with coordinates typed in a chosen unit. CreateSharedCoord walks
 * a fixed prompt sequence: unit, snap style, first pick and entry, second pick and entry, a
 * distance check, point matching, then a name. A cancel at any step returns early with nothing
 * created. The matched transform is inverted and written as the new location's position, and the
 * user may make that location active. Execute runs all of this in one transaction and regenerates
 * the document afterwards.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.Windows.Media.Media3D;
using System.Windows.Forms;
using Support;

namespace PelviDex
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    // Creates a new shared coordinate system from user selected points in view.
    public class CmdCreateSharedCoord : IExternalCommand
    {
        /// <summary>
        /// Filled in by Execute; every prompt and all document access in CreateSharedCoord go
        /// through it.
        /// </summary>
        private ExternalCommandData m_revit = null;
        /// <summary>
        /// Copied into msg when CreateSharedCoord returns false.
        /// </summary>
        private string m_errorMessage = " ";

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            if (RevitMainApp.ModuleSecurity.egh() == false)
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            m_revit = cmdData;

            Result rc = Result.Succeeded;
            // wrap everything in a transaction
            Transaction trans = new Transaction(m_revit.Application.ActiveUIDocument.Document);
            try
            {
                TransactionStatus status = trans.Start("Create Shared Coordinate");
                try
                {
                    // A true result covers both completion and every user cancel, so the document
                    // is regenerated in either case.
                    if (!CreateSharedCoord())
                    {
                        msg = m_errorMessage;
                        // cancel transaction, and halt processing
                        rc = Result.Failed;
                    }
                    else
                    {
                        m_revit.Application.ActiveUIDocument.Document.Regenerate();
                    }
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    rc = Result.Failed;
                }

                TransactionStatus commitStatus = trans.Commit();
            }
            finally
            {
                trans.Dispose();
                trans = null;
            }

            return rc;
        }

        private bool CreateSharedCoord()
        {
            string prompt = @"Entered values will be in what unit of measure?";
            string title = "Unit value";

            // The zero-based index of the clicked button is passed to
            // RevitConstants.ToInternalUnits, so this list order decides which unit each typed
            // value is converted from.
            List<string> options = new List<string>();
            // Note: must be in order
            options.Add("Decimal Feet");
            options.Add("Decimal Inches");
            options.Add("Decimal Yards");
            options.Add("Meters");
            options.Add("Milimeters");
            options.Add("Centimeters");
            options.Add("US Survey Feet");

            int unitSelect = UserPrompt.CommandButtons(prompt, title, options);
            // -1 means the prompt was dismissed, and the command ends without changes.
            if (unitSelect == -1)
            {
                return true;
            }

            prompt = @"Use Workplane based snapping, or Element based?";
            title = "Snap Style";

            List<string> options2 = new List<string>();
            // Note: must be in order
            options2.Add("Workplane");
            options2.Add("Element");

            // The chosen index (0 for Workplane, 1 for Element) is passed to PickPoint as its snap
            // mode.
            int snapStyle = UserPrompt.CommandButtons(prompt, title, options2);
            if (snapStyle == -1)
            {
                return true;
            }

            // The Model points come from picks, and the View points hold the typed coordinates
            // after unit conversion; an entry that is never set stays at the origin.
            XYZ p1Model = new XYZ();
            XYZ p2Model = new XYZ();
            XYZ p1View = new XYZ();
            XYZ p2View = new XYZ();
            bool cancel = false;

            // p1Model holds the picked location in the document's internal length units.
            RevitConstants.PickPoint(m_revit.Application, snapStyle, "Select first match point in view.", out p1Model, out cancel);
            if (cancel == true)
            {
                return true;
            }

            string val = "";
            // Loops until a value parses. val also serves as the dialog's default text, so a
            // rejected entry is shown again for editing.
            while (val != null)
            {
                prompt = @"Enter alternate point location for first match point in X,Y or X,Y,Z format:";
                title = "First Point Coordinate";
                val = UserPrompt.CustomInput(prompt, title, val);
                // An empty return is treated as a cancel.
                if (val != string.Empty)
                {
                    // Example: '1000,2000' splits into two parts and becomes (1000,2000,0) after
                    // unit conversion. '1,2,3,4' matches neither branch, and 'abc' fails to parse,
                    // so in both cases the prompt repeats.
                    string[] args = val.Split(',');
                    if (args.Length == 3) // has 3 args
                    {
                        try
                        {
                            // InvariantCulture fixes the decimal separator as a period whatever
                            // the Windows locale is, which also keeps the comma free to act as the
                            // field separator.
                            p1View = new XYZ(
                                RevitConstants.ToInternalUnits(unitSelect, Double.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture)),
                                RevitConstants.ToInternalUnits(unitSelect, Double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture)),
                                RevitConstants.ToInternalUnits(unitSelect, Double.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture)));
                            // Null ends the loop; after a parse exception val keeps the entered
                            // text and the loop asks again.
                            val = null; // passed conversion
                        }
                        catch
                        {
                            // fail
                        }
                    }
                    else if (args.Length == 2)
                    {
                        try
                        {
                            // With only two values, Z is left at zero and is not run through the
                            // unit conversion.
                            p1View = new XYZ(
                                RevitConstants.ToInternalUnits(unitSelect, Double.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture)),
                                RevitConstants.ToInternalUnits(unitSelect, Double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture)),
                                0.0);
                            val = null; // passed conversion
                        }
                        catch
                        {
                            // fail
                        }
                    }
                }
                else // cancelled
                {
                    return true;
                }
            }

            // The second pair follows the same pick-then-enter rules as the first.
            RevitConstants.PickPoint(m_revit.Application, snapStyle, "Select second match point in view.", out p2Model, out cancel);
            if (cancel == true)
            {
                return true;
            }

            val = "";
            while (val != null)
            {
                prompt = @"Enter alternate point location for second match point in X,Y or X,Y,Z format:";
                title = "Second Point Coordinate";
                val = UserPrompt.CustomInput(prompt, title, val);
                if (val != string.Empty)
                {
                    string[] args = val.Split(',');
                    if (args.Length == 3) // has 3 args
                    {
                        try
                        {
                            p2View = new XYZ(
                                RevitConstants.ToInternalUnits(unitSelect, Double.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture)),
                                RevitConstants.ToInternalUnits(unitSelect, Double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture)),
                                RevitConstants.ToInternalUnits(unitSelect, Double.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture)));
                            val = null; // passed conversion
                        }
                        catch
                        {
                            // fail
                        }
                    }
                    else if (args.Length == 2)
                    {
                        try
                        {
                            p2View = new XYZ(
                                RevitConstants.ToInternalUnits(unitSelect, Double.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture)),
                                RevitConstants.ToInternalUnits(unitSelect, Double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture)),
                                0.0);
                            val = null; // passed conversion
                        }
                        catch
                        {
                            // fail
                        }
                    }
                }
                else // cancelled
                {
                    return true;
                }
            }

            // Compared against thresholds in internal units (feet): below 0.05 the command stops,
            // and below 5 it only warns. Example: picks 3.2 apart show the warning and then
            // continue.
            double distance = p1Model.DistanceTo(p2Model); // positive real distance
            // some warnings for apparent errors
            if (distance < .05)
            {
                DialogResult dlgResult = MessageBox.Show("The distance between the two selected points is too small.");
                return true;
            }
            else if (distance < 5)
            {
                DialogResult dlgResult = MessageBox.Show("Warning, the distance between the two points is 5 feet or less, a larger distance will generally provide better accuracy.");
            }

            // The order is passed as is to MatchUpTwoPoints: the two entered points first, then
            // the two picked model points in the same pairing.
            var pointList = new List<Point3D>();

            pointList.Add(new Point3D(p1View.X, p1View.Y, p1View.Z));
            pointList.Add(new Point3D(p2View.X, p2View.Y, p2View.Z));
            pointList.Add(new Point3D(p1Model.X, p1Model.Y, p1Model.Z));
            pointList.Add(new Point3D(p2Model.X, p2Model.Y, p2Model.Z));

            // MatchUpTwoPoints fills this along with deltaRot, which is later treated as degrees.
            Matrix3D transformation = Matrix3D.Identity;
            double deltaRot = 0;

            // A false result ends the command with only a message.
            if (!PointMatcher.MatchUpTwoPoints(pointList, ref transformation, ref deltaRot))
            {
                // should never get this error
                var dlgResult = MessageBox.Show("Those points could not be properly matched!");
                return true;
            }

            // finally, get a name for this new shared coordinate system
            bool dupeName = false;
            string msg1 = @"Enter name for new shared coordinate system.";
            string msg2 = "";
            // dupeName is true when the entered name is free. The loop repeats until the name
            // matches no existing project location, reusing the last entry as the default text.
            while (dupeName == false)
            {
                msg2 = UserPrompt.CustomInput(msg1, "Name", msg2);
                if (string.IsNullOrEmpty(msg2)) // checking for cancel
                    return true;

                dupeName = true;
                // Checks every project location in the document using an exact, case-sensitive
                // string comparison.
                foreach (ProjectLocation projLoc in (m_revit.Application.ActiveUIDocument.Document.ProjectLocations))
                {
                    if (projLoc.Name == msg2)
                    {
                        // dupe name!
                        dupeName = false;
                        msg1 = @"That name already exists. Enter name for new shared coordinate system.";
                    }
                }
            }
            // we have our transformation matrix (tf), our data points, and we have a name!
            // revit function takes rotation angle (in radians) about the Z axis.
            ProjectLocation projLoc_final = m_revit.Application.ActiveUIDocument.Document.ActiveProjectLocation.Duplicate(msg2);
            // The new location is a copy of the active one; its position is read and rewritten at
            // the model origin.
            ProjectPosition projectPosition = projLoc_final.GetProjectPosition(XYZ.Zero);

            // we want to set up the project position such that the northing, easting, and height for nPt
            // are the ones used for the project position values:
            // we need to invert the matrix at this point
            Matrix3D revMatrix = transformation;
            // Matrix3D is a value type, so inverting revMatrix leaves transformation unchanged.
            // Invert throws if the matrix is singular, and the catch in Execute turns that into a
            // failed result.
            revMatrix.Invert();
            // Example: a deltaRot of 90 becomes π/2, about 1.5708 radians.
            projectPosition.Angle = deltaRot * (Math.PI / 180); // radians
            // orientation is REVERSED from the datum matrix:
            projectPosition.EastWest = revMatrix.OffsetX;
            projectPosition.NorthSouth = revMatrix.OffsetY;
            projectPosition.Elevation = revMatrix.OffsetZ;
            // Writing back at XYZ.Zero applies the offsets and angle to the duplicated location,
            // not to the active one.
            projLoc_final.SetProjectPosition(XYZ.Zero, projectPosition);

            // let user decide to make this current
            if (MessageBox.Show("Set current Shared coordinate system to " + msg2 + "?", "Set to Current:", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // must regenerate first!
                m_revit.Application.ActiveUIDocument.Document.Regenerate();
                // The active location changes only on Yes; otherwise the new location exists but
                // the previous one stays current.
                m_revit.Application.ActiveUIDocument.Document.ActiveProjectLocation = projLoc_final;
                // all done!
            }

            return true;
        }
    }
}
