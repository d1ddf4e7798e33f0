/*
 * Shows a set of location points as marker circles with text labels and lets the user drag or
 * rotate them as a group in an AutoCAD jig until they line up with the drawing, then writes the
 * adjusted centers back. The first Sampler call builds the circles and labels from LocPts. Each
 * later call reads a cursor point or keyword and updates shared state: the acquired point, the
 * mode in _promptCounter, the lock flag and the selected indices. WorldDraw turns the gap between
 * _acquiredPoint and drawPoint into a translation or rotation, applies it to all cached geometry
 * and redraws it. LocPts must be assigned before the jig runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using VALRELIO = Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Windows;
using static DRADATOR.Model.DRADATOR_InteropUtility;

namespace DRADATOR.Model
{
    /// <summary>
    /// Тhis class is used for selecting a block or other entities to duplicate. Mechanical Location Points become the 
    /// new basis for attaching a block or other entitiies to make a duplicate
    /// </summary>
    public class PointCopyJig : DrawJig
    {
        public Document CurDoc;
        public string BlockPath;
        /// <summary>
        /// Latest cursor point the jig has accepted, with Z forced to 0; WorldDraw compares it with
        /// drawPoint to decide how far to move or rotate the markers.
        /// </summary>
        Point3d _acquiredPoint = new Point3d(0, 0, 0);
        public Point3d BasePoint = new Point3d(0, 0, 0);
        /// <summary>
        /// Position the cached geometry currently matches; after each transform WorldDraw sets it
        /// to _acquiredPoint, so the next frame applies only the new difference and not the whole
        /// movement again.
        /// </summary>
        private Point3d drawPoint = new Point3d(0, 0, 0);
        /// <summary>
        /// Reference position copied into drawPoint by createLocationPoints.
        /// </summary>
        public Point3d displacement = new Point3d(0, 0, 0);
        Point3dCollection _Pts = new Point3dCollection();
        /// <summary>
        /// Points to align; each entry becomes one circle at the same index in myCircles, and that
        /// index pairing lets Save and a picked point write centers back to the right
        /// LocationPoint.
        /// </summary>
        public List<LocationPoint> LocPts;
        public List<Point3d> CtrlPtsLoc;
        private Color LocPtColor = new Color();
        private Color BasePtColor = new Color();
        private List<Line> myLines = new List<Line>();
        /// <summary>
        /// Marker circles transformed in place by updateLocationPoints; their centers are the live
        /// positions of the location points.
        /// </summary>
        private List<Circle> myCircles = new List<Circle>();
        private List<Point3dCollection> myPolys = new List<Point3dCollection>();
        /// <summary>
        /// Label texts and their anchors in myDescsLoc are parallel by index; the anchors are
        /// transformed with the circles so labels follow their markers.
        /// </summary>
        private List<string> myDescs = new List<string>();
        private List<Point3d> myDescsLoc = new List<Point3d>();
        /// <summary>
        /// Mode for WorldDraw and for the Next and Prev keywords: 0 translates the markers with the
        /// cursor, and 1 rotates them about the current location point so the base point turns
        /// toward the cursor.
        /// </summary>
        private int _promptCounter = 0;

        private Point3d _LocPt;
        /// <summary>
        /// While true, Sampler ignores new cursor positions and returns NoChange, so the markers
        /// stay put; Lock, Move, Next, Prev and Rotate set it and unLock clears it.
        /// </summary>
        public bool LockPos = false;
        /// <summary>
        /// Set once circle centers have been copied back into LocPts, either by Save or by an OK
        /// point result.
        /// </summary>
        public bool SavePts;
        /// <summary>
        /// When true the labels are hidden and the prompt offers "Text on" instead of "Text off".
        /// </summary>
        bool TextOff = false;
        TextStyle myTextStyle;
        public Point3dCollection Points
        {
            get { return _Pts; }
            set { _Pts = value; }
        }

        public int PromptCounter
        {
            get { return _promptCounter; }
            set { _promptCounter = value; }
        }

        public Point3d CurrentLocationPoint
        {
            get { return _LocPt; }
            set { _LocPt = value; }
        }
        /// <summary>
        /// Index of the current location point: the prompt's rubber-band base and the pivot for
        /// rotation.
        /// </summary>
        private int LocPtIdx = 0;
        /// <summary>
        /// Index of the second point whose direction is aligned to the cursor in rotate mode;
        /// Rotate, Next and Prev move it off LocPtIdx when the two coincide and more than one point
        /// exists.
        /// </summary>
        private int BasePtIdx;
        /// <summary>
        /// Makes Sampler build the markers only on its first call.
        /// </summary>
        private bool LocPtsCreated = false;

        public PointCopyJig()
        {
            LocPtColor = gcol(0, 255, 0);
            BasePtColor = gcol(255, 255, 0);
            myTextStyle = new TextStyle();
            // The label font size comes from MetricGap(8), twice the gap used for the circle
            // radius in createLocationPoints.
            myTextStyle.Font = new FontDescriptor("Calibri", false, true, 0, 0);
            myTextStyle.TextSize = mmToR(MetricGap(8));
            

        }

        /// <summary>
        /// Reads one cursor point or keyword per call. Keywords change the mode, selection, color,
        /// label visibility or saved state, then return OK to force a redraw or NoChange to skip
        /// one. A point is flattened and may be saved back, then stored unless the position is
        /// locked or unchanged.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Deferred to the first sample so LocPts and displacement can be assigned after
            // construction.
            if (!LocPtsCreated)
                createLocationPoints();

            Point3d PickedPoint;
            JigPromptPointOptions jigOpts = new JigPromptPointOptions();
            // Typed 3D coordinates and an empty response are accepted, and negative responses are
            // rejected.
            jigOpts.UserInputControls = UserInputControls.Accept3dCoordinates |
                                   UserInputControls.NullResponseAccepted |
                                   UserInputControls.NoNegativeResponseAccepted |
                                   UserInputControls.NoZDirectionOrtho;
                                  
            // The rubber band starts at the saved center of the current point, which changes only
            // when centers are written back, not at the moving circle.
            jigOpts.BasePoint = (LocPts[LocPtIdx].LocationCtr);
            jigOpts.UseBasePoint = true;
            jigOpts.Keywords.Add("Color");
            jigOpts.Keywords.Add("Save");
            // The label toggle keyword names the action that is not currently in effect.
            jigOpts.Keywords.Add((!(TextOff)) ? "Text off" : "Text on");
            jigOpts.AppendKeywordsToMessage = true;
            jigOpts.Message = "\nAlign Point as best you can, Click to set Point:";
            PromptPointResult pres = prompts.AcquirePoint(jigOpts);
            if (pres.Status == PromptStatus.Keyword)
            {
                string keyword = pres.StringResult;
                if (keyword != null)
                {
                    // Dispatch is on length first, then on the first letter, then an exact Equals
                    // check, so a keyword must match all three; for example "Rotate" is found
                    // under case 6, 'R'.
                    switch (keyword.Length)
                    {
                        case 4:
                            switch (keyword[0])
                            {
                                case 'L':
                                    if (keyword.Equals("Lock"))
                                    {
                                        LockPos = true;
                                    }
                                    break;
                                case 'M':
                                    if (keyword.Equals("Move"))
                                    {
                                        _promptCounter = 0;
                                        LockPos = true;
                                    }
                                    break;
                                case 'N':
                                    if (keyword.Equals("Next"))
                                    {
                                        // In rotate mode Next picks a new base point, wrapping
                                        // from the last index to 0 and stepping once more if it
                                        // lands on the pivot; with 3 points, LocPtIdx 1 and
                                        // BasePtIdx 0, the result is 2.
                                        if (_promptCounter == 1)
                                        {
                                            BasePtIdx = (BasePtIdx == LocPts.Count - 1) ? 0 : BasePtIdx + 1;
                                            if (LocPtIdx == BasePtIdx)
                                            {
                                                BasePtIdx = (BasePtIdx == LocPts.Count - 1) ? 0 : BasePtIdx + 1;
                                            }
                                            // drawPoint is pulled to the pivot center, so unless
                                            // the last cursor point sits exactly there, WorldDraw
                                            // sees a difference and re-rotates toward the cursor
                                            // using the new base.
                                            drawPoint = myCircles[LocPtIdx].Center;
                                            return SamplerStatus.OK;
                                        }
                                        else
                                        {
                                            // In move mode Next steps to the next location point
                                            // with wraparound and locks the position. It sets both
                                            // _acquiredPoint and drawPoint to that circle's
                                            // center, so WorldDraw finds no difference and moves
                                            // nothing.
                                            LocPtIdx = (LocPtIdx == LocPts.Count - 1) ? 0 : LocPtIdx + 1;
                                            LockPos = true;
                                            _acquiredPoint = myCircles[LocPtIdx].Center;
                                            drawPoint = myCircles[LocPtIdx].Center;
                                            return SamplerStatus.OK;
                                        }
                                        
                                    }
                                    break;
                                case 'P':
                                    if (keyword.Equals("Prev"))
                                    {
                                        if (_promptCounter == 1)
                                        {
                                            // Mirror of Next: steps the base index backward,
                                            // wrapping from 0 to the last index, and skips the
                                            // pivot once.
                                            BasePtIdx = (BasePtIdx == 0) ? LocPts.Count - 1 : BasePtIdx - 1;
                                            if (LocPtIdx == BasePtIdx)
                                            {
                                                BasePtIdx = (BasePtIdx == 0) ? LocPts.Count - 1 : BasePtIdx - 1;
                                            }
                                            drawPoint = myCircles[LocPtIdx].Center;
                                            return SamplerStatus.OK;
                                        }
                                        else
                                        {
                                            LocPtIdx = (LocPtIdx == 0) ? LocPts.Count - 1 : LocPtIdx - 1;
                                            LockPos = true;
                                            _acquiredPoint = myCircles[LocPtIdx].Center;
                                            drawPoint = myCircles[LocPtIdx].Center;
                                            return SamplerStatus.OK;
                                        }
                                        
                                    }
                                    break;
                                case 'S':
                                    if (keyword.Equals("Save"))
                                    {
                                        // Copies live circle centers into the LocationPoint at the
                                        // same index; the lists line up because
                                        // createLocationPoints builds the circles from LocPts in
                                        // order.
                                        for (int i = 0; i < myCircles.Count; i++)
                                        {
                                            LocPts[i].LocationCtr = myCircles[i].Center;
                                        }
                                        SavePts = true;
                                        return SamplerStatus.OK;
                                    }
                                    break;

                            }
                            break;
                        case 5:
                            if (keyword.Equals("Color"))
                            {
                                // Opens AutoCAD's color dialog seeded with the current marker
                                // color; a redraw is requested only when the chosen color differs,
                                // otherwise the keyword falls through to NoChange.
                                Autodesk.AutoCAD.Windows.ColorDialog myColorDialog = new Autodesk.AutoCAD.Windows.ColorDialog();
                                myColorDialog.Color = LocPtColor;
                                System.Windows.Forms.DialogResult dr = myColorDialog.ShowDialog();
                                if (LocPtColor != myColorDialog.Color)
                                {
                                    LocPtColor = myColorDialog.Color;

                                    return SamplerStatus.OK;

                                }
                            }
                            break;
                        case 6:
                            switch (keyword[0])
                            {
                                case 'R':
                                    if (keyword.Equals("Rotate"))
                                    {
                                        // Switches WorldDraw to rotation and moves the base index
                                        // to the next point, wrapping to 0, if it coincides with
                                        // the pivot; with 2 points and both indices at 1, the base
                                        // becomes 0.
                                        _promptCounter = 1;
                                        if (BasePtIdx == LocPtIdx)
                                        {
                                            BasePtIdx = LocPtIdx + 1;
                                            if (BasePtIdx > LocPts.Count - 1)
                                            {
                                                BasePtIdx = 0;
                                            }
                                        }
                                        LockPos = true;
                                    }
                                    break;
                                case 'u':
                                    if (keyword.Equals("unLock"))
                                    {
                                        LockPos = false;
                                    }
                                    break;
                            }
                            break;
                        case 7:
                            if (keyword.Equals("Text on"))
                            {
                                TextOff = false;
                                return SamplerStatus.OK;
                            }
                            break;
                        case 8:
                            if (keyword.Equals("Text off"))
                            {
                                TextOff = true;
                                return SamplerStatus.OK;
                            }
                            break;
                    }
                }
                
                // Keywords that fall out of the switch, including Lock, Move, Rotate and unLock,
                // return NoChange, so their effect only shows on the next sample that redraws.
                return SamplerStatus.NoChange;
            }
            else
            {
                PickedPoint = pres.Value;
            }
                
            // Only X and Y of the picked point are kept and Z is set to 0, so all movement stays
            // in the XY plane; (12, 7, 3) becomes (12, 7, 0).
            Point3d nuPoint = new Point3d();
            double height = PickedPoint.X;
            double width = PickedPoint.Y;
            nuPoint = new Point3d(height, width,0);



            // Whenever AcquirePoint reports OK, every live circle center is written into its
            // LocationPoint and the points are marked saved.
            if (pres.Status == PromptStatus.OK)
            {
                for (int i = 0; i < myCircles.Count; i++)
                {
                    LocPts[i].LocationCtr = myCircles[i].Center;
                }
                SavePts = true;
            }
                
            // The new point is stored only when it differs from the last one and the position is
            // unlocked; otherwise nothing is redrawn.
            if (nuPoint != _acquiredPoint && LockPos == false)
                _acquiredPoint = nuPoint;
                
            else
                return SamplerStatus.NoChange;
            if (pres.Status == PromptStatus.Cancel)
            {
                return SamplerStatus.Cancel;
            }
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Applies the pending cursor change to the cached geometry according to _promptCounter,
        /// then draws it; a mode value other than 0 or 1 draws nothing.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            switch (_promptCounter)
            {
                case 0:
                    
                    if (_acquiredPoint != drawPoint)
                    {
                        // Moves every marker by the vector from where it was last drawn to the
                        // cursor; drawPoint (0,0,0) and _acquiredPoint (10,5,0) shift each circle,
                        // label and polyline by (10,5,0).
                        Matrix3d displacementMatrix = Matrix3d.Displacement(drawPoint.GetVectorTo(_acquiredPoint));
                        updateLocationPoints(displacementMatrix);
                        drawPoint = _acquiredPoint;
                    }
                    drawStuff(draw);
                    break;
                case 1:
                    Point2d adjacentPoint;
                    Point2d locationPoint;
                    Point2d basePoint;
                    if (_acquiredPoint != drawPoint)
                    {
                        // The pivot is the current location circle; rotation is skipped when the
                        // pivot-to-cursor vector exactly equals the pivot-to-base vector.
                        Vector3d normalVector = myCircles[LocPtIdx].Center.GetVectorTo(myCircles[BasePtIdx].Center);
                        Vector3d adjacentVector = myCircles[LocPtIdx].Center.GetVectorTo(_acquiredPoint);

                        if (!normalVector.Equals(adjacentVector))
                        {
                            locationPoint = new Point2d(myCircles[LocPtIdx].Center.X, myCircles[LocPtIdx].Center.Y);
                            adjacentPoint = new Point2d(_acquiredPoint.X, _acquiredPoint.Y);
                            basePoint = new Point2d(myCircles[BasePtIdx].Center.X, myCircles[BasePtIdx].Center.Y);
                            Vector2d acVector = locationPoint.GetVectorTo(adjacentPoint);
                            Vector2d bsVector = locationPoint.GetVectorTo(basePoint);
                            // Rotating about the Z axis through the pivot by the angle between
                            // pivot-to-cursor and pivot-to-base turns the base onto the cursor
                            // direction; pivot (0,0), base (10,0) and cursor (0,10) give π/2 − 0 =
                            // π/2, which swings the base to (0,10).
                            double angle = acVector.Angle - bsVector.Angle;
                            Matrix3d rotationMatrix = Matrix3d.Rotation(angle, new Vector3d(0, 0, 1), myCircles[LocPtIdx].Center);
                            updateLocationPoints(rotationMatrix);
                        }
                        // Recorded even when no rotation was applied, so the same cursor position
                        // is not processed twice.
                        drawPoint = _acquiredPoint;
                    }
                    drawStuff(draw);
                    break;

            }
            return true;

        }
        /// <summary>
        /// Draws every circle with two chords inside it, then the labels unless they are hidden,
        /// then lines and polylines; circle colors are reset to LocPtColor each frame so a color
        /// change shows immediately.
        /// </summary>
        private void drawStuff(WorldDraw draw)
        {
            int i;
            for (i = 0; i < myCircles.Count; i++)
            {
                myCircles[i].Color = LocPtColor;
            }
            foreach (Circle circle in myCircles)
            {
                draw.Geometry.Draw(circle);
                // Chord ends are measured by arc length from the circle's start point; for radius
                // 4 the first chord joins the points 3.5 and 1.5 units along the arc, and the
                // second joins 0.5 and 2.5.
                Line myLine = new Line(circle.GetPointAtDist(circle.Radius * 0.875),
                                       circle.GetPointAtDist(circle.Radius * 0.375));
                myLine.SetDatabaseDefaults();
                myLine.Color = circle.Color;
                draw.Geometry.Draw(myLine);

                Line otherLine = new Line(circle.GetPointAtDist(circle.Radius * 0.125),
                                       circle.GetPointAtDist(circle.Radius * 0.625));
                otherLine.SetDatabaseDefaults();
                otherLine.Color = circle.Color;
                draw.Geometry.Draw(otherLine);
                otherLine.Dispose();
            }
            
            // Text drawn through the geometry call takes its color from the sub-entity traits, not
            // from an entity.
            draw.SubEntityTraits.Color = gisocol( LocPtColor);
            if (!TextOff)
            {
                for (int j = 0; j < myDescs.Count; j++)
                {
                    draw.Geometry.Text(myDescsLoc[j],
                        new Vector3d(0, 0, 1),
                        new Vector3d(1, 0, 0),
                        myDescs[j],
                        true,
                        myTextStyle);

                }
            }
            foreach (Line deLine in myLines)
            {
                draw.Geometry.Draw(deLine);

            }
            foreach (Point3dCollection polyline in myPolys)
            {

                draw.Geometry.Polyline(polyline, new Vector3d(0, 0, 1), IntPtr.Zero);

            }
        }
        /// <summary>
        /// Applies one transform to the circles in place. Label anchors and polyline vertices are
        /// replaced by their transformed copies, because Point3d is a value type and TransformBy
        /// returns a new point.
        /// </summary>
        private void updateLocationPoints(Matrix3d myMatrix)
        {

            foreach (Circle circle in myCircles)
            {
                circle.TransformBy(myMatrix);

            };
            for (int i = 0; i < myDescs.Count; i++)
            {

                Point3d oldLoc = myDescsLoc[i];
                Point3d newLoc = oldLoc.TransformBy(myMatrix);
                myDescsLoc[i] = newLoc;
                
            }
            for (int i = 0; i < myPolys.Count; i++)
            {
                for (int j = 0; j < myPolys[i].Count; j++)
                {
                    Point3d oldPoint = myPolys[i][j];
                    Point3d newPoint = oldPoint.TransformBy(myMatrix);
                    myPolys[i][j] = newPoint;
                }
            }
        }
        

        /// <summary>
        /// Rebuilds all cached geometry from LocPts, one circle per entry in the same order; the
        /// radius comes from MetricGap(4) and each label from HeightWidthElevation.GetDescription.
        /// </summary>
        public void createLocationPoints()
        {
            myCircles.Clear();
            myLines.Clear();
            myDescs.Clear();
            myDescsLoc.Clear();
            myPolys.Clear();
            Vector3d myNormal = new Vector3d(0, 0, 1);
            Vector3d myOffSet = new Vector3d(-4, -4, 0);
            TextStyle myStyle = GetTextStyle();
            foreach (LocationPoint pt in LocPts)
            {
                Circle myCircle = CreateCircle(new Point3d(pt.LocationX, pt.LocationY, pt.LocationZ), myNormal, mmToR(MetricGap(4)));
                myCircle.SetDatabaseDefaults();
                myCircle.Color = LocPtColor;
                myCircles.Add(myCircle);
                myDescs.Add(HeightWidthElevation.GetDescription(pt));
                // The label anchor is the circle's lower-left extent shifted by (-4,-4,0) twice; a
                // circle at (100,50) with radius 4 has minimum (96,46), so its label starts at
                // (88,38).
                myDescsLoc.Add(myCircle.GeometricExtents.MinPoint.Add(myOffSet).Add(myOffSet));
            }
            // Starting drawPoint at displacement makes the first WorldDraw move the markers by the
            // vector from displacement to the first accepted cursor point.
            drawPoint = displacement;
            LocPtsCreated = true;


        }
    }
}
