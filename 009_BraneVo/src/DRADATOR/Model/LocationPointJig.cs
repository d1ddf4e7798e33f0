/*
 * Runs an interactive AutoCAD drag jig that lets the user lay out a straight duct, pipe or
 * electrical run and preview where hanger location points fall along it. Sampler reads the cursor
 * for the stage held in PromptCounter: start point A, then point B, then the run end, then
 * individual location clicks. It sets every acquired point's Z to zElev and stores it in the
 * shared DuctRun and point fields, and WorldDraw reads that same state to draw the preview. Hanger
 * spacing comes from PipeHangerTable lookups or DefaultSpacing, chosen by comparing PointSystem
 * with MepSystemType names. DoIt repeats the drag until the user cancels, gives a null response or
 * picks Done; it never changes PromptCounter itself.
 */
#nullable enable
using Hangers;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace DRADATOR.Model
{
    /// <summary>
    /// Derives from DrawJig, so during Editor.Drag AutoCAD calls Sampler for input and WorldDraw
    /// for the preview on each cursor move.
    /// </summary>
    public class LocationPointJig : DrawJig
    {
        /// <summary>
        /// Source of hanger profiles and spacings; every size lookup in this jig goes through it.
        /// </summary>
        public PipeHangerTable _hangerTbl;
        public DuctRun _ductRun;
        public PipeRun _pipeRun;
        /// <summary>
        /// Compared against the DUCT, PIPE and ELEC names of MepSystemType to pick how spacing is
        /// found; any other value leaves the stage 2 spacing at 0.0.
        /// </summary>
        public string PointSystem;
        /// <summary>
        /// Unit selector for the segment length label: 4 gives decimal text with no decimal places,
        /// and any other value gives architectural text at precision 3.
        /// </summary>
        public int measurement;
        public bool widthOR;
        TextStyle myTextStyle;

        /// <summary>
        /// Z value written onto every point the sampler acquires, so all preview geometry lies in
        /// one plane.
        /// </summary>
        double _zElev;
        /// <summary>
        /// Copied onto DuctHanger.Elevation on each stage 2 and stage 3 redraw.
        /// </summary>
        double _cElev;

        HangerSpacing _pipeHanger;
        PointProfile _ductHanger;

        /// <summary>
        /// Holds the latest cursor point during stages 1 to 3.
        /// </summary>
        Point3d _acquiredPoint;

        /// <summary>
        /// Added to the run's Height for the rectangular duct and ELEC lookups, and used alone as
        /// the size for the round duct and pipe lookups.
        /// </summary>
        double _ductHeight;
        /// <summary>
        /// In the one-argument updateHangerPoints this widens the side distance; in the ELEC
        /// overload it instead adds a separate point off the run when nonzero.
        /// </summary>
        double _insulOffset;
        double _trapezeOffset;
        /// <summary>
        /// Extra distance beyond the side points for strut bar ends; -1 turns the bars off, and the
        /// default 0.0 draws them at the side points.
        /// </summary>
        double _strutOffset;
        double _jointOffset;
        /// <summary>
        /// Stage 2 always uses this value as the distance from the run start to the first spaced
        /// point, whatever JointOffset holds.
        /// </summary>
        double _jointOffsetOverride;

        /// <summary>
        /// When true, each hanger is a single point on the run line instead of a pair at its sides.
        /// </summary>
        bool _ductSinglePoint;

        /// <summary>
        /// Spacing for ELEC runs, and for PIPE runs when RoundDuct is false.
        /// </summary>
        double _defaultSpacing;
        /// <summary>
        /// Switches the first prompt to single start point wording, selects the ROD and pipe-size
        /// lookups, and gives one marker per hanger in the non-ELEC preview.
        /// </summary>
        bool _roundDuct;
        public LocationPointJig(PipeHangerTable hangerTbl, string ptSystem)
        {
            _hangerTbl = hangerTbl;
            PointSystem = ptSystem;
            _hangerPts = new Point3dCollection();
            _promptCounter = 0;

            _insulOffset = 0.0;
            _trapezeOffset = 0.0;
            _strutOffset = 0.0;
            _jointOffset = BlockInserter.ScaleValue(2d);
            _ductHeight = 0;
            _ductRun = new DuctRun();
            // Because stage 2 always uses this as the joint offset, this default puts the first
            // spaced point right at the run start.
            _jointOffsetOverride = 0.0;

            _zElev = 0.0;
            _cElev = 0.0;
            myTextStyle = new TextStyle();
            myTextStyle.Font = new Autodesk.AutoCAD.GraphicsInterface.FontDescriptor("Calibri", false, true, 0, 0);
            myTextStyle.TextSize = BlockInserter.ScaleValue(8d);
            widthOR = false;
        }

        //Get set methods for properties
        public double zElev { get => _zElev; set => _zElev = value; }
        public double cElev { get => _cElev; set => _cElev = value; }
        public HangerSpacing PipeHanger { get => _pipeHanger; set => _pipeHanger = value; }
        public PointProfile DuctHanger { get => _ductHanger; set => _ductHanger = value; }
        public double DuctHeight { get => _ductHeight; set => _ductHeight = value; }
        public double InsulOffset { get => _insulOffset; set => _insulOffset = value; }
        public double TrapezeOffset { get => _trapezeOffset; set => _trapezeOffset = value; }
        public double StrutOffset { get => _strutOffset; set => _strutOffset = value; }
        public double JointOffset { get => _jointOffset; set => _jointOffset = value; }
        public double JointOffsetOverride { get => _jointOffsetOverride; set => _jointOffsetOverride = value; }
        public bool DuctSinglePoint { get => _ductSinglePoint; set => _ductSinglePoint = value; }
        public double DefaultSpacing { get => _defaultSpacing; set => _defaultSpacing = value; }
        public bool RoundDuct { get => _roundDuct; set => _roundDuct = value; }

        Point3d _startPt;

        Point3d _startWidthPt;

        /// <summary>
        /// Points drawn as hangers; stage 2 rebuilds it on every redraw, while stage 3 keeps
        /// earlier entries and overwrites only the last one with the run end.
        /// </summary>
        Point3dCollection _hangerPts;

        /// <summary>
        /// Selects the prompt and preview stage, 0 to 3; any other value makes Sampler report
        /// NoChange and WorldDraw draw nothing.
        /// </summary>
        int _promptCounter;

        public Point3d StartPt { get => _startPt; set => _startPt = value; }
        public Point3d StartWidthPt { get => _startWidthPt; set => _startWidthPt = value; }
        public Point3dCollection HangerPts { get => _hangerPts; set => _hangerPts = value; }
        public int PromptCounter { get => _promptCounter; set => _promptCounter = value; }
        /// <summary>
        /// Runs Editor.Drag in a loop: an OK result, or any keyword other than Done, starts another
        /// drag at the same stage, while Done, Cancel, a null response or any other status ends it.
        /// </summary>
        public void DoIt()
        {
            Editor ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;
            PromptResult pr = null;

            do
            {
                pr = ed.Drag(this);

                if (pr.Status != PromptStatus.OK)
                {
                    if (pr.Status == PromptStatus.None)
                    {
                        break;
                    }
                    //Canceled
                    if (pr.Status == PromptStatus.Cancel)
                    {
                        break;
                    }
                }
            } while (pr.Status == PromptStatus.OK || (pr.Status == PromptStatus.Keyword && pr.StringResult != "Done"));
        }
        /// <summary>
        /// Reads one cursor position per call for the current stage and returns NoChange when it
        /// matches the last stored point, so WorldDraw reruns only after real movement.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            Point3d centerPoint;
            JigPromptPointOptions opts = new JigPromptPointOptions();
            // Accepting a null response lets Enter end the drag through DoIt's None check, and
            // NoZDirectionOrtho keeps ortho from acting along Z.
            opts.UserInputControls = UserInputControls.NullResponseAccepted | UserInputControls.NoZeroResponseAccepted | UserInputControls.NoNegativeResponseAccepted | UserInputControls.Accept3dCoordinates | UserInputControls.NoZDirectionOrtho;

            if (_promptCounter == 0)
            {
                if (RoundDuct)
                {
                    opts.Message = "\nSelect Start Point:";
                }
                else
                {
                    opts.Message = "\nSelect Start point A:";
                }
                PromptPointResult res = prompts.AcquirePoint(opts);
                centerPoint = new Point3d(res.Value.X, res.Value.Y, zElev);

                if (centerPoint != _startPt)
                {
                    _startPt = centerPoint;
                }
                else
                {
                    return SamplerStatus.NoChange;
                }
                // Until point B is picked, the run starts at A itself.
                _ductRun.StartPt = _startPt;
                if (res.Status == PromptStatus.Cancel)
                {
                    return SamplerStatus.Cancel;
                }
                else
                {
                    return SamplerStatus.OK;
                }
            }
            else if (_promptCounter == 1)
            {
                // Rubber-bands from point A so the width line follows the cursor.
                opts.BasePoint = _startPt;
                opts.UseBasePoint = true;
                opts.Message = "\nSelect Start point B:";

                PromptPointResult res2 = prompts.AcquirePoint(opts);
                _acquiredPoint = new Point3d(res2.Value.X, res2.Value.Y, zElev);

                //  Check if the new acquiredPoint differs from the last
                if (_acquiredPoint != _startWidthPt)
                {
                    _startWidthPt = _acquiredPoint;
                }
                else
                {
                    return SamplerStatus.NoChange;
                }
                // Width is the A to B distance and the run start moves to their midpoint; for
                // example A (0,0) and B (0,20) give width 20 and start (0,10).
                _ductRun.Width = new LineSegment3d(_startPt, _startWidthPt).Length;
                _ductRun.StartPt = new LineSegment3d(_startPt, _startWidthPt).MidPoint;

                if (res2.Status == PromptStatus.Cancel)
                {
                    return SamplerStatus.Cancel;
                }
                else
                {
                    return SamplerStatus.OK;
                }
            }
            else if (_promptCounter == 2)
            {
                opts.BasePoint = _ductRun.StartPt;
                opts.UseBasePoint = true;
                opts.Message = "\nSelect END point of Run OR hold Ctrl and select End Hanger Location:";
                PromptPointResult res2 = prompts.AcquirePoint(opts);
                _acquiredPoint = new Point3d(res2.Value.X, res2.Value.Y, zElev);
                // The cursor is handed to DuctRun as its control point before the comparison
                // against DuctRun.EndPt below.
                _ductRun.CtrlPoint = _acquiredPoint;

                //  Check if the new acquiredPoint differs from the last
                if (_acquiredPoint == _ductRun.EndPt)
                {
                    return SamplerStatus.NoChange;
                }
                if (res2.Status == PromptStatus.Cancel)
                {
                    return SamplerStatus.Cancel;
                }
                else
                {
                    return SamplerStatus.OK;
                }
            }
            else if (_promptCounter == 3)
            {
                opts.BasePoint = _ductRun.StartPt;
                opts.UseBasePoint = true;
                opts.Keywords.Add("Undo");
                opts.Keywords.Add("Done");
                opts.Keywords.Default = "Done";
                opts.AllowNone = true;
                // Done ends the drag through DoIt; Undo removes the most recent location point and
                // keeps the stage open.
                opts.Message = "\nClick at each spot you would like Location Points:";
                PromptPointResult res2 = prompts.AcquirePoint(opts);
                if (res2.Status == PromptStatus.Keyword)
                {
                    String acceptString = res2.StringResult;
                    if (acceptString == "Done")
                    {
                        return SamplerStatus.OK;
                    }
                    else if (acceptString == "Undo")
                    {
                        // The last entry is the slot WorldDraw overwrites with the run end, so the
                        // entry before it is removed; with fewer than two entries nothing changes.
                        // Example: [P1, P2, end] becomes [P1, end], and the control point is set
                        // to that last entry.
                        if (HangerPts.Count >= 2)
                        {
                            HangerPts.RemoveAt(HangerPts.Count - 2);
                            if (HangerPts.Count > 0)
                            {
                                _ductRun.CtrlPoint = HangerPts[HangerPts.Count - 1];
                            }
                        }
                        return SamplerStatus.NoChange;
                    }
                }

                _acquiredPoint = new Point3d(res2.Value.X, res2.Value.Y, zElev);
                _ductRun.CtrlPoint = _acquiredPoint;

                //  Check if the new acquiredPoint differs from the last
                if (_acquiredPoint == _ductRun.EndPt)
                {
                    return SamplerStatus.NoChange;
                }
                if (res2.Status == PromptStatus.Cancel)
                {
                    return SamplerStatus.Cancel;
                }
                else
                {
                    return SamplerStatus.OK;
                }
            }
            else
            {
                return SamplerStatus.NoChange;
            }
        }
        /// <summary>
        /// Draws the preview for the current stage from the state Sampler stored; it returns true
        /// in every branch.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (_promptCounter == 0)
            {
                // Nothing exists to draw before point A is fixed.
                return true;
            }
            else if (_promptCounter == 1)
            {
                bool r = draw.Geometry.Line(_startPt, _startWidthPt);
                return true;
            }
            else if (_promptCounter == 2)
            {
                // The list is rebuilt each redraw, so stage 2 shows hangers for the current end
                // point only.
                _hangerPts.Clear();

                double dist = (_ductRun.StartPt - _ductRun.EndPt).Length;
                double hSpacing = 0.0;
                // DUCT uses the profile Depth, PIPE uses the pipe PrimarySpacing for round runs
                // and DefaultSpacing otherwise, and ELEC uses DefaultSpacing but still looks up a
                // profile so its elevation can be set.
                if (PointSystem == MepSystemType.DUCT.ToString())
                {
                    hSpacing = setDuctHangerSpacing();
                }
                else if (PointSystem == MepSystemType.PIPE.ToString())
                {
                    if (RoundDuct)
                    {
                        hSpacing = setPipeHangerSpacing();
                    }
                    else
                    {
                        hSpacing = DefaultSpacing;
                    }
                }
                else if (PointSystem == MepSystemType.ELEC.ToString())
                {
                    hSpacing = DefaultSpacing;
                    _ductHanger = _hangerTbl.getHangerByDuctSize(_ductRun.Height + _ductHeight);
                }
                if (DuctHanger != null)
                {
                    DuctHanger.Elevation = cElev;
                }

                Vector3d v = (_ductRun.EndPt - _ductRun.StartPt).GetNormal();
                // Hangers are laid out only when the run is longer than one spacing or Ctrl is
                // held; otherwise only the run line is drawn.
                if (dist > hSpacing || System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                {
                    if (dist > hSpacing)
                    {
                        // Either branch leaves offset equal to _jointOffsetOverride.
                        double offset = _jointOffset;
                        if (_jointOffsetOverride != offset)
                        {
                            offset = _jointOffsetOverride;
                        }
                        // The floor of dist over spacing counts the points after the first one.
                        // Example: dist 100, spacing 30 and offset 0 give hCount 3 and points at
                        // 0, 30, 60 and 90 along the run.
                        int hCount = (int)(dist / hSpacing);
                        Point3d startPt = _ductRun.StartPt + v * (offset);
                        int r = _hangerPts.Add(startPt);

                        for (int x = 0; x < hCount; x++)
                        {
                            Point3d endPt = startPt + v * (hSpacing);
                            int s = _hangerPts.Add(endPt);
                            startPt = endPt;
                        }
                    }
                    // With Ctrl held, the run end itself is added as a hanger point after any
                    // spaced points.
                    if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                    {
                        int s = _hangerPts.Add(_ductRun.EndPt);
                    }
                    if (PointSystem == MepSystemType.ELEC.ToString())
                    {
                        updateHangerPoints(draw, PointSystem);
                    }
                    else
                    {
                        updateHangerPoints(draw);
                    }
                }
                bool k = draw.Geometry.Line(_ductRun.StartPt, _ductRun.EndPt);
                return true;
            }
            else if (_promptCounter == 3)
            {
                // Called here to refresh _ductHanger and _pipeHanger; stage 3 places points by
                // click, so the returned spacing is not needed.
                if (PointSystem == MepSystemType.DUCT.ToString())
                {
                    setDuctHangerSpacing();
                }
                else if (PointSystem == MepSystemType.PIPE.ToString())
                {
                    if (RoundDuct)
                    {
                        setPipeHangerSpacing();
                    }
                }
                else if (PointSystem == MepSystemType.ELEC.ToString())
                {
                    _ductHanger = _hangerTbl.getHangerByDuctSize(_ductRun.Height + _ductHeight);
                }
                if (DuctHanger != null)
                {
                    DuctHanger.Elevation = cElev;
                }

                // A placeholder makes sure the next line always has a last slot to overwrite with
                // the run end.
                if (_hangerPts.Count == 0)
                {
                    int f = _hangerPts.Add(Point3d.Origin);
                }
                _hangerPts[_hangerPts.Count - 1] = _ductRun.EndPt;
                if (PointSystem == MepSystemType.ELEC.ToString())
                {
                    updateHangerPoints(draw, PointSystem);
                }
                else
                {
                    updateHangerPoints(draw);
                }


                // The label measures from the previous location point, or from the run start when
                // only the end slot exists.
                LineSegment3d curSeg;
                if (_hangerPts.Count > 1)
                {
                    curSeg = new LineSegment3d(_hangerPts[_hangerPts.Count - 2], _hangerPts[_hangerPts.Count - 1]);
                }
                else
                {
                    curSeg = new LineSegment3d(_ductRun.StartPt, _hangerPts[0]);
                }
                Point3d acquiredPoint = curSeg.EndPoint;
                // The label sits a scaled 36 units above the segment end.
                Point3d myTextPos = new Point3d(acquiredPoint.X, acquiredPoint.Y, acquiredPoint.Z + BlockInserter.ScaleValue(36d));

                // Text runs along the segment direction with Z as its normal.
                bool m_TextIsVisible = draw.Geometry.Text(myTextPos, new Vector3d(0, 0, 1), curSeg.Direction,
                    Converter.DistanceToString(curSeg.Length, measurement == 4 ? DistanceUnitFormat.Decimal : DistanceUnitFormat.Architectural, measurement == 4 ? 0 : 3), true, myTextStyle);
                bool k = draw.Geometry.Line(_ductRun.StartPt, _ductRun.EndPt);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Draws a circle with scaled radius 2 in the XY plane at each hanger: at the point itself
        /// for round or single-point runs, otherwise one on each side of the run.
        /// </summary>
        private void updateHangerPoints(WorldDraw draw)
        {
            double startWidthDist = (_startWidthPt.X);
            // pStrWidNorm points from the run start toward B, and pStrtNorm points toward A; once
            // the start is the midpoint of A and B, these are opposite directions.
            Vector3d pStrWidNorm = new Vector3d((startWidthDist - _ductRun.StartPt.X), (_startWidthPt.Y - _ductRun.StartPt.Y), (_startWidthPt.Z - _ductRun.StartPt.Z)).GetNormal();

            Vector3d pStrtNorm = new Vector3d((_startPt.X - _ductRun.StartPt.X), (_startPt.Y - _ductRun.StartPt.Y), (_startPt.Z - _ductRun.StartPt.Z)).GetNormal();

            Point3dCollection _hangerZAxisPts = new Point3dCollection();
            // The side distance is half the A to B width plus the insulation and trapeze offsets;
            // for example width 20, insulation 1 and trapeze 2 put each side point 13 from the
            // hanger point.
            double hWidth = new LineSegment3d(_ductRun.StartPt, _startPt).Length + _insulOffset + _trapezeOffset;

            foreach (Point3d p in _hangerPts)
            {
                if (_roundDuct)
                {
                    _hangerZAxisPts.Add(p);
                }
                else if (_ductSinglePoint)
                {
                    int r = _hangerZAxisPts.Add(p);
                }
                else
                {
                    Point3d ptEnd1 = p + pStrWidNorm * hWidth;
                    Point3d ptEnd2 = p + pStrtNorm * hWidth;

                    _hangerZAxisPts.Add(ptEnd1);
                    int s2 = _hangerZAxisPts.Add(ptEnd2);
                }
            }
            Vector3d v = new Vector3d(0, 0, 1);

            foreach (Point3d l in _hangerZAxisPts)
            {
                bool j = draw.Geometry.Circle(l, BlockInserter.ScaleValue(2d), v);
            }
        }

        /// <summary>
        /// ELEC form: side points leave insulation out of the side distance, a nonzero insulation
        /// offset adds one more point off the run, and strut ends are drawn as two-point polylines.
        /// </summary>
        private void updateHangerPoints(WorldDraw draw, string pType)
        {
            double startWidthDist = (_startWidthPt.X);
            Vector3d pStrWidNorm = new Vector3d((startWidthDist - _ductRun.StartPt.X), (_startWidthPt.Y - _ductRun.StartPt.Y), (_startWidthPt.Z - _ductRun.StartPt.Z)).GetNormal();

            Vector3d pStrtNorm = new Vector3d((_startPt.X - _ductRun.StartPt.X), (_startPt.Y - _ductRun.StartPt.Y), (_startPt.Z - _ductRun.StartPt.Z)).GetNormal();

            Point3dCollection _hangerZAxisPts = new Point3dCollection();
            Point3dCollection _hangerStrutPts = new Point3dCollection();
            double hWidth = new LineSegment3d(_ductRun.StartPt, _startPt).Length + _trapezeOffset;

            foreach (Point3d p in _hangerPts)
            {
                if (_ductSinglePoint)
                {
                    int g = _hangerZAxisPts.Add(p);
                }
                else
                {
                    Point3d ptEnd1 = p + pStrWidNorm * hWidth;
                    Point3d ptEnd2 = p + pStrtNorm * hWidth;

                    _hangerZAxisPts.Add(ptEnd1);
                    int s2 = _hangerZAxisPts.Add(ptEnd2);

                    if (_insulOffset != 0)
                    {
                        Point3d offsetAdd;

                        Vector3d offsetVect = _ductRun.StartDir.GetPerpendicularVector();
                        // The offset distance is half the run height plus the magnitude of the
                        // insulation offset.
                        double off = _ductRun.Height / 2 + Math.Abs(_insulOffset);
                        offsetVect = offsetVect * off;
                        // For a positive offset, a perpendicular with a negative X or Y component
                        // (rounded to 4 places) is reversed before use; a negative offset uses the
                        // perpendicular as returned.
                        if (_insulOffset > 0 && (Math.Round(offsetVect.X, 4) < 0.0 || Math.Round(offsetVect.Y, 4) < 0.0))
                        {
                            offsetAdd = p - offsetVect;
                        }
                        else
                        {
                            offsetAdd = p + offsetVect;
                        }

                        int oA = _hangerZAxisPts.Add(offsetAdd);
                    }
                    // -1 is the value that turns strut bars off.
                    if (_strutOffset != -1)
                    {
                        Point3d ptEnd1TrapezeBar = p + pStrWidNorm * (hWidth + _strutOffset);
                        Point3d ptEnd2TrapezeBar = p + pStrtNorm * (hWidth + _strutOffset);

                        int s = _hangerStrutPts.Add(ptEnd1TrapezeBar);
                        int s12 = _hangerStrutPts.Add(ptEnd2TrapezeBar);
                    }
                }
            }
            Vector3d v = new Vector3d(0, 0, 1);

            foreach (Point3d l in _hangerZAxisPts)
            {
                draw.Geometry.Circle(l, BlockInserter.ScaleValue(2d), v);
            }
            // Steps by two because strut ends are added in pairs, one for each side of the same
            // hanger.
            for (int x = 0; x < _hangerStrutPts.Count; x += 2)
            {
                Point3dCollection hLoc = new Point3dCollection();
                hLoc.Add(_hangerStrutPts[x]);
                int c2 = hLoc.Add(_hangerStrutPts[x + 1]);
                bool y = draw.Geometry.Polyline(hLoc, v, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Chooses the duct hanger profile and returns its Depth as the spacing. Rectangular runs
        /// look up by run height plus _ductHeight, and round runs look up _ductHeight through the
        /// ROD lookup; both paths read Depth from the result, so the table must return a profile.
        /// </summary>
        private double setDuctHangerSpacing()
        {
            if (!_roundDuct)
            {
                double extroHeight = _ductRun.Height + _ductHeight;
                _ductHanger = _hangerTbl.getHangerByDuctSize(extroHeight);
            }
            else
            {
                _ductHanger = _hangerTbl.getHangerByROD(_ductHeight);
            }

            return _ductHanger.Depth;
        }

        /// <summary>
        /// Looks up the pipe hanger by _ductHeight and returns its PrimarySpacing as the spacing
        /// between hangers.
        /// </summary>
        private double setPipeHangerSpacing()
        {
            _pipeHanger = _hangerTbl.getHangerByPipeSize(_ductHeight);

            return _pipeHanger.PrimarySpacing;
        }
    }
}
