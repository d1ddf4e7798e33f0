/*
 * Shows an on-screen preview of surveyed building points so the user can line them up with the
 * drawing before saving where they ended up. On the first sample, one marked circle and a caption
 * are built for each location point, and one square-with-diagonals marker for each control point.
 * Every position is taken relative to the first control point, and the whole set is shifted so the
 * first circle sits at the start point. Sampler reads the cursor and keywords, and WorldDraw turns
 * the newest point into a move or a rotation applied to every marker. Save copies the control
 * point positions into CtrlPtsLoc and ends the jig with Cancel, leaving SavePts set for the caller
 * to check.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;
using Hangers;

namespace DRADATOR.Model
{
    public partial class ImportJig : DrawJig
    {
        public Document CurDoc;
        public string BlockPath;
        /// <summary>
        /// Newest cursor point taken by Sampler, flattened to Z = 0; WorldDraw moves or rotates the
        /// markers only when it differs from drawPoint.
        /// </summary>
        Point3d _acquiredPoint;
        /// <summary>
        /// Control point positions relative to the first control point, before any move or
        /// rotation; updateLocationPoints does not touch this collection.
        /// </summary>
        Point3dCollection _Pts = new Point3dCollection();
        public List<BuildingControlPoint> CtrlPts;
        public List<BuildingControlPoint> LocPts;
        /// <summary>
        /// Filled only by the Save keyword with the moved and rotated position of each control
        /// point, in the same order as CtrlPts.
        /// </summary>
        public List<Point3d> CtrlPtsLoc;
        /// <summary>
        /// Selects the drag mode: 0 moves every marker with the cursor, 1 rotates every marker
        /// about the selected circle.
        /// </summary>
        int _promptCounter = 0;
        Point3d _LocPt;
        Point3d _RotatePt;
        Point3d _BaseAngle;
        /// <summary>
        /// While true, Sampler ignores cursor motion and returns NoChange, so the markers stay
        /// where the last keyword left them.
        /// </summary>
        public bool LockPos = false;
        bool TextOff = false;
        TextStyle myTextStyle;
        /// <summary>
        /// Point at which the markers were last drawn; a differing _acquiredPoint triggers the next
        /// transform.
        /// </summary>
        private Point3d drawPoint;
        private Color LocPtColor;
        private Color BasePtColor;
        /// <summary>
        /// Index into myCircles of the selected circle, which is both the move handle and the
        /// rotation centre.
        /// </summary>
        int LocPtIdx = 0;
        /// <summary>
        /// Index of the circle that is turned toward the cursor in rotate mode; the keywords keep
        /// it different from LocPtIdx.
        /// </summary>
        int BasePtIdx = 0;
        /// <summary>
        /// Lets Sampler build the markers lazily on its first call, after the caller has set LocPts
        /// and CtrlPts.
        /// </summary>
        bool LocPtsCreated = false;
        /// <summary>
        /// Tells the caller that Save ended the jig, as distinct from an ordinary cancel.
        /// </summary>
        public bool SavePts = false;
        private List<Line> myLines = new List<Line>();
        private List<Circle> myCircles = new List<Circle>();
        private List<Point3dCollection> myPolys = new List<Point3dCollection>();
        private List<string> myDescs = new List<string>();
        private List<Point3d> myDescsLoc = new List<Point3d>();

        public ImportJig() : base()
        {
            drawPoint = new Point3d(0, 0, 0);
            LocPtColor = new Color();
            BasePtColor = new Color();
            LocPtColor = Color.FromRgb(0, 255, 0);
            BasePtColor = Color.FromRgb(255, 255, 0);
            myTextStyle = new TextStyle();
            // Calibri, italic and not bold, for the captions drawn by drawStuff.
            myTextStyle.Font = new FontDescriptor("Calibri", false, true, 0, 0);
            myTextStyle.TextSize = BlockInserter.ScaleValue(8d);
        }
        public Point3dCollection Pts
        {
            get { return _Pts; }
            set { _Pts = value; }
        }

        public int PromptCounter
        {
            get { return _promptCounter; }
            set { _promptCounter = value; }
        }

        public Point3d LocPt
        {
            get { return _LocPt; }
            set { _LocPt = value; }
        }

        public Point3d RotatePt
        {
            get { return _RotatePt; }
            set { _RotatePt = value; }
        }


        public Point3d BaseAngle
        {
            get { return _BaseAngle; }
            set { _BaseAngle = value; }
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {


            JigPromptPointOptions jigOpts = new JigPromptPointOptions();
            // Requires LocPts and CtrlPts to be set and non-empty, because createLocationPoints
            // indexes CtrlPts[0] and myCircles[0].
            if (!LocPtsCreated)
                createLocationPoints();
            jigOpts.UserInputControls = UserInputControls.Accept3dCoordinates
                                        | UserInputControls.NullResponseAccepted
                                        | UserInputControls.NoNegativeResponseAccepted
                                        | UserInputControls.GovernedByOrthoMode;

            jigOpts.Keywords.Add("Prev");
            jigOpts.Keywords.Add("Next");
            // Rotate is offered in move mode and Move in rotate mode, so exactly one mode switch
            // appears at a time.
            if (_promptCounter == 0)
            {
                jigOpts.Keywords.Add("Rotate");
            }
            else
            {
                jigOpts.Keywords.Add("Move");
            }
            jigOpts.Keywords.Add("Color");
            jigOpts.Keywords.Add("Save");
            jigOpts.Keywords.Add(TextOff ? "Text on" : "Text off");
            jigOpts.AppendKeywordsToMessage = true;
            jigOpts.Message = "\nAlign Points as best you can, Click to Lock/Unlock Points:";

            PromptPointResult res = prompts.AcquirePoint(jigOpts);
            if (res.Status == PromptStatus.Keyword)
            {
                string localKeyword = res.StringResult;
                if (localKeyword != null)
                {
                    switch (localKeyword)
                    {
                        case "Prev":
                            // In rotate mode the base point steps backward and wraps, skipping the
                            // selected point once. With 3 points, LocPtIdx 1 and BasePtIdx 2, Prev
                            // gives 1, which equals LocPtIdx, so it becomes 0. Resetting drawPoint
                            // to the selected centre makes WorldDraw rotate again so the new base
                            // point faces the unchanged cursor.
                            if (_promptCounter == 1)
                            {
                                BasePtIdx = BasePtIdx == 0 ? LocPts.Count - 1 : BasePtIdx - 1;
                                if (LocPtIdx == BasePtIdx)
                                    BasePtIdx = BasePtIdx == 0 ? LocPts.Count - 1 : BasePtIdx - 1;
                                drawPoint = myCircles[LocPtIdx].Center;
                            }
                            else
                            {
                                // In move mode the selection steps and wraps, and both points are
                                // set to the new circle's centre. WorldDraw then finds nothing to
                                // shift, and the lock keeps the markers from jumping to the
                                // cursor.
                                LocPtIdx = LocPtIdx == 0 ? LocPts.Count - 1 : LocPtIdx - 1;
                                LockPos = true;
                                _acquiredPoint = myCircles[LocPtIdx].Center;
                                drawPoint = myCircles[LocPtIdx].Center;
                            }

                            return SamplerStatus.OK;
                        case "Next":
                            if (_promptCounter == 1)
                            {
                                BasePtIdx = BasePtIdx == LocPts.Count - 1 ? 0 : BasePtIdx + 1;
                                if (LocPtIdx == BasePtIdx)
                                    BasePtIdx = BasePtIdx == LocPts.Count - 1 ? 0 : BasePtIdx + 1;
                                drawPoint = myCircles[LocPtIdx].Center;
                            }
                            else
                            {
                                LocPtIdx = LocPtIdx == LocPts.Count - 1 ? 0 : LocPtIdx + 1;
                                LockPos = true;
                                _acquiredPoint = myCircles[LocPtIdx].Center;
                                drawPoint = myCircles[LocPtIdx].Center;
                            }

                            return SamplerStatus.OK;
                        case "Lock":
                            LockPos = true;
                            break;
                        case "unLock":
                            LockPos = false;
                            break;
                        case "Rotate":
                            _promptCounter = 1;
                            // Ensures the base differs from the selected point, wrapping past the
                            // end. With 4 points and both indexes at 3, BasePtIdx becomes 4, which
                            // is past the last index, so it becomes 0.
                            if (BasePtIdx == LocPtIdx)
                            {
                                BasePtIdx = LocPtIdx + 1;
                                if (BasePtIdx > (LocPts.Count - 1))
                                {
                                    BasePtIdx = 0;
                                }
                            }
                            LockPos = true;
                            return SamplerStatus.OK;
                        case "Move":
                            _promptCounter = 0;
                            LockPos = true;
                            return SamplerStatus.OK;
                        case "Color":
                            ColorDialog myDlg = new ColorDialog();
                            myDlg.Color = LocPtColor;
                            System.Windows.Forms.DialogResult acadColorDialogResult = myDlg.ShowDialog();
                            // An unchanged colour falls through to break and then to NoChange
                            // below, so no redraw is requested.
                            if (LocPtColor != myDlg.Color)
                            {
                                LocPtColor = myDlg.Color;
                                return SamplerStatus.OK;
                            }
                            break;
                        case "Text off":
                            TextOff = true;
                            return SamplerStatus.OK;
                        case "Text on":
                            TextOff = false;
                            return SamplerStatus.OK;
                        case "Save":
                            CtrlPtsLoc = new List<Point3d>();
                            // Vertex 0 of each marker is the control point itself, so this gives
                            // its moved and rotated position.
                            foreach (Point3dCollection LocPt in myPolys)
                            {
                                CtrlPtsLoc.Add(LocPt[0]);
                            }
                            SavePts = true;
                            // Cancel ends the drag; the caller tells a save from a real cancel by
                            // SavePts.
                            return SamplerStatus.Cancel;
                        default:
                            return SamplerStatus.NoChange;
                    }
                }
                return SamplerStatus.NoChange;
            }
            Point3d mousePt = new Point3d(res.Value.X, res.Value.Y, 0);
            if (mousePt != _acquiredPoint && !LockPos)
            {
                _acquiredPoint = mousePt;
            }
            else
            {
                return SamplerStatus.NoChange;
            }

            if (res.Status == PromptStatus.Cancel)
            {
                return SamplerStatus.Cancel;
            }

            // After a new point is taken, OK is returned so WorldDraw runs and compares
            // _acquiredPoint with drawPoint.
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            Point2d oPt, tPt, aPt;
            switch (_promptCounter)
            {
                case 0://_promptCounter==0 Offset and lock
                    if (_acquiredPoint != drawPoint)
                    {
                        Point3d pt = myCircles[LocPtIdx].Center;
                        // Shifts every marker by the vector from the selected centre to the
                        // cursor, so the selected circle lands under the cursor.
                        var myMatrix = Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(pt.GetVectorTo(_acquiredPoint));
                        updateLocationPoints(myMatrix);
                        drawPoint = _acquiredPoint;
                    }
                    drawStuff(draw);
                    break;
                case 1://_promptCounter==1 Move the rest
                    if (_acquiredPoint != drawPoint)
                    {
                        Point3d pt = myCircles[LocPtIdx].Center;
                        Vector3d bpToCon = myCircles[LocPtIdx].Center.GetVectorTo(myCircles[BasePtIdx].Center);
                        pt = myCircles[LocPtIdx].Center;
                        Vector3d dpToAc = myCircles[LocPtIdx].Center.GetVectorTo(_acquiredPoint);
                        // Skips the rotation when the cursor lies exactly where the base point
                        // already is relative to the selected centre.
                        if (!bpToCon.Equals(dpToAc))
                        {
                            pt = myCircles[LocPtIdx].Center;
                            oPt = new Point2d(pt.X, pt.Y);
                            aPt = new Point2d(_acquiredPoint.X, _acquiredPoint.Y);
                            pt = myCircles[BasePtIdx].Center;
                            tPt = new Point2d(pt.X, pt.Y);
                            Vector2d tempA = oPt.GetVectorTo(aPt);
                            Vector2d tempT = oPt.GetVectorTo(tPt);
                            // Rotates about the selected centre by the angle from the base
                            // direction to the cursor direction. With the selected point at (0,0),
                            // the base at (10,0) (angle 0) and the cursor at (0,5) (angle π/2),
                            // the rotation is π/2 and the base moves to (0,10).
                            var myMatrix = Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(tempA.Angle - tempT.Angle, Vector3d.ZAxis, myCircles[LocPtIdx].Center);
                            updateLocationPoints(myMatrix);
                        }
                        drawPoint = _acquiredPoint;

                    }
                    drawStuff(draw);
                    break;
            }
            return true;
        }
        private void drawStuff(WorldDraw draw)
        {
            for (int i = 0; i < myCircles.Count; i++)
            {
                myCircles[i].Color = LocPtColor;
            }
            // All circles take the chosen colour first; then the selected one is recoloured green
            // or red depending on that colour's index, and in rotate mode the base one yellow.
            myCircles[LocPtIdx].Color = LocPtColor.ColorIndex > 200
                ? Color.FromRgb(0, 255, 0)
                : Color.FromRgb(255, 0, 0);
            if (_promptCounter == 1)
            {
                myCircles[BasePtIdx].Color = BasePtColor;
            }
            foreach(Circle Loc in myCircles)
            {
                var test = draw.Geometry.Draw(Loc);
                // Each circle gets two chords joining points at the given arc lengths from the
                // circle's start point, drawn in the circle's colour.
                Line CheckL = new Line(Loc.GetPointAtDist(Loc.Radius * 0.875), Loc.GetPointAtDist(Loc.Radius * 0.375));
                CheckL.SetDatabaseDefaults();
                CheckL.Color = Loc.Color;
                test = draw.Geometry.Draw(CheckL);
                CheckL = new Line(Loc.GetPointAtDist(Loc.Radius * 0.125), Loc.GetPointAtDist(Loc.Radius * 0.625));
                CheckL.SetDatabaseDefaults();
                CheckL.Color = Loc.Color;
                test = draw.Geometry.Draw(CheckL);
                CheckL.Draw();
            }
            // Set after the circles, which carry their own colours, so it colours the captions and
            // control point markers drawn next.
            draw.SubEntityTraits.TrueColor = LocPtColor.EntityColor;

            if (!TextOff)
            {
                for (int i = 0; i < myDescs.Count; i++)
                {
                    var drawTest = draw.Geometry.Text(myDescsLoc[i], new Vector3d(0, 0, 1), new Vector3d(1, 0, 0), myDescs[i], true, myTextStyle);
                }
            }
            foreach (Line Loc in myLines)
            {
                var test = draw.Geometry.Draw(Loc);
            }
            foreach (Point3dCollection Loc in myPolys)
            {
                draw.Geometry.Polyline(Loc, new Vector3d(0, 0, 1), (IntPtr)0);
            }
        }
        /// <summary>
        /// Applies one transform to all moving geometry: circles in place, and caption anchors and
        /// marker vertices written back because Point3d values are returned, not changed in place.
        /// </summary>
        private void updateLocationPoints(Matrix3d myMatrix)
        {
            foreach (Circle Loc in myCircles)
            {
                Loc.TransformBy(myMatrix);
            }
            for (int i = 0; i < myDescs.Count; i++)
            {
                var newDScLoc = myDescsLoc[i].TransformBy(myMatrix);
                myDescsLoc[i] = newDScLoc;
            }
            for (int i = 0; i < myPolys.Count; i++)
            {
                for (int j = 0; j < myPolys[i].Count; j++)
                {
                    var newPolyLoc = myPolys[i][j].TransformBy(myMatrix);
                    myPolys[i][j] = newPolyLoc;
                }
            }
        }

        public void createLocationPoints()
        {
            // Clearing first keeps a repeated call from duplicating markers.
            myCircles.Clear();
            myLines.Clear();
            myDescs.Clear();
            myDescsLoc.Clear();
            myPolys.Clear();
            Vector3d normal = new Vector3d(0, 0, 1);
            Vector3d NE = new Vector3d(4, 4, 0);
            Vector3d SE = new Vector3d(4, -4, 0);
            Vector3d NW = new Vector3d(-4, 4, 0);
            Vector3d SW = new Vector3d(-4, -4, 0);


            foreach (BuildingControlPoint BCP in LocPts)
            {
                // Circle centres are easting and northing distances minus those of the first
                // control point, so that control point maps to the origin before the final shift.
                Circle Loc = new Circle(new Point3d(BCP.getDist(BCP.Easting) - CtrlPts[0].getDist(CtrlPts[0].Easting), BCP.getDist(BCP.Northing) - CtrlPts[0].getDist(CtrlPts[0].Northing), 0), normal, BlockInserter.ScaleValue(4d));
                Loc.SetDatabaseDefaults();
                Loc.Color = LocPtColor;
                myCircles.Add(Loc);
                myDescs.Add(BCP.PointDesc);
                // The caption sits two SW steps, (-8,-8), below and left of the circle's
                // lower-left extent corner.
                myDescsLoc.Add(Loc.GeometricExtents.MinPoint.Add(SW).Add(SW));
            }
            _Pts = new Point3dCollection();
            for (int i=0; i < CtrlPts.Count; i++)
            {
                Point3d Loc = new Point3d(CtrlPts[i].getDist(CtrlPts[i].Easting) - CtrlPts[0].getDist(CtrlPts[0].Easting), CtrlPts[i].getDist(CtrlPts[i].Northing) - CtrlPts[0].getDist(CtrlPts[0].Northing), 0);
                var test = _Pts.Add(Loc);
            }
            foreach (Point3d Loc in _Pts)
            {
                // The first vertex is the point itself; the rest trace a line to the NE corner,
                // then the square outline and both diagonals, 4 units out on each axis.
                Point3dCollection LocPoly = new Point3dCollection();
                var test = LocPoly.Add(Loc);
                test = LocPoly.Add(Loc.Add(NE));
                test = LocPoly.Add(Loc.Add(SE));
                test = LocPoly.Add(Loc.Add(NW));
                test = LocPoly.Add(Loc.Add(SW));
                test = LocPoly.Add(Loc.Add(NE));
                test = LocPoly.Add(Loc.Add(NW));
                test = LocPoly.Add(Loc.Add(SW));
                test = LocPoly.Add(Loc.Add(SE));
                myPolys.Add(LocPoly);
            }
            // The inverse of the displacement from drawPoint to the first circle moves that circle
            // onto drawPoint. At the first call drawPoint is the origin, so a first circle at
            // (12,-5) is shifted by (-12,5).
            Matrix3d movefromZero = Matrix3d.Displacement(drawPoint.GetVectorTo(myCircles[0].Center));
            var myMatrix = movefromZero.Inverse();
            updateLocationPoints(myMatrix);
            LocPtsCreated = true;
        }
    }
}
