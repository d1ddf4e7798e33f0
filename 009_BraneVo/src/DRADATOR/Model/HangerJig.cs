/*
 * Drives an interactive AutoCAD jig that previews a duct run as a Line and lays out hanger points
 * along it. Sampler reads one point per stage, chosen by _promptCounter: the start corner, then
 * the other start corner, then the run end. The run end is placed on the line through the two
 * corners. Update acts only in stage 2, where it rebuilds HangerPts from the corner midpoint,
 * hands the jig to ComJig.ipMarkGeneratorJig.UpdateDucts and moves the preview line. The caller
 * sets Spacing and advances PromptCounter between drags, because the jig never changes the counter
 * itself.
 */
using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Windows.Forms;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;

namespace DRADATOR.Model
{
    public class HangerJig : EntityJig
    {
        public Document CurDoc;
        public string BlockPath;
        private Point3d _acquiredPoint;
        /// <summary>
        /// Midpoint of the two start corners, which is the origin of the run and of every hanger
        /// position.
        /// </summary>
        private Point3d _midWidthPt;
        private double _spacing;
        private double _insulOffset;
        private double _trapezeOffset;
        private double _jointOffset;
        private bool _ductSinglePoint;
        private bool _roundDuct;

        private Point3d _startPt;
        private Point3d _startWidthPt;
        private Point3d _endPt;
        /// <summary>
        /// Hanger locations, rebuilt by Update in stage 2: first the joint hanger, then one point
        /// per whole spacing.
        /// </summary>
        Point3dCollection _hangerPts;

        /// <summary>
        /// Stage selector shared by Sampler and Update, where 0 and 1 pick the two start corners
        /// and 2 picks the run end. Any other value makes Sampler report NoChange and Update do
        /// nothing.
        /// </summary>
        int _promptCounter;

        /// <summary>
        /// The dragged entity starts as an empty Line, with stage 0 and a joint offset of 2.
        /// Spacing stays 0 until it is set, so it must be assigned before stage 2 updates run.
        /// Stage 0 replaces ptStart with the first cursor point that differs from it.
        /// </summary>
        public HangerJig(Point3d ptStart, bool roundDuct) : base(new Line())
        {
            _startPt = ptStart;
            _hangerPts = new Point3dCollection();
            _promptCounter = 0;
            _roundDuct = roundDuct;
            _insulOffset = 0;
            _jointOffset = 2;
        }
        #region Accessors
        public double Spacing
        {
            get { return _spacing; }
            set { _spacing = value; }
        }

        public double InsulOffset
        {
            get { return _insulOffset; }
            set { _insulOffset = value; }
        }

        public double TrapezeOffset
        {
            get { return _trapezeOffset; }
            set { _trapezeOffset = value; }
        }

        public double JointOffset
        {
            get { return _jointOffset; }
            set { _jointOffset = value; }
        }

        public bool DuctSinglePoint
        {
            get { return _ductSinglePoint; }
            set { _ductSinglePoint = value; }
        }

        public bool RoundDuct
        {
            get { return _roundDuct; }
            set { _roundDuct = value; }
        }

        public Point3d StartPt
        {
            get { return _startPt; }
            set { _startPt = value; }
        }

        public Point3d StartWidthPt
        {
            get { return _startWidthPt; }
            set { _startWidthPt = value; }
        }

        public Point3d EndPt
        {
            get { return _endPt; }
            set { _endPt = value; }
        }

        public Point3dCollection HangerPts
        {
            get { return _hangerPts; }
            set { _hangerPts = value; }
        }

        public int PromptCounter
        {
            get { return _promptCounter; }
            set { _promptCounter = value; }
        }

        #endregion

        #region EntityJig Methods

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions prOptPoint = new JigPromptPointOptions();

            // Accepts 3D coordinates but rejects zero and negative responses.
            prOptPoint.UserInputControls = UserInputControls.NoZDirectionOrtho | UserInputControls.Accept3dCoordinates
                                            | UserInputControls.NoNegativeResponseAccepted | UserInputControls.NoZeroResponseAccepted;

            PromptPointResult prPoint;

            switch (_promptCounter)
            {
                case 0:

                    prOptPoint.Message = "\nSelect Start corner of Duct:";

                    prPoint = prompts.AcquirePoint(prOptPoint);
                    Point3d pt0 = prPoint.Value;

                    // Returning NoChange for an unchanged cursor means AutoCAD does not call
                    // Update and redraw for this sample.
                    if (pt0 == _startPt)
                        return SamplerStatus.NoChange;
                    else
                        _startPt = pt0;
                    if (prPoint.Status == PromptStatus.Cancel)
                        return SamplerStatus.Cancel;
                    return SamplerStatus.OK;

                case 1:

                    // Rubber-bands from the first corner, so the width is shown while the second
                    // corner is picked.
                    prOptPoint.BasePoint = _startPt;
                    prOptPoint.UseBasePoint = true;

                    prOptPoint.Message = "\nSelect other start corner of Duct:";

                    prPoint = prompts.AcquirePoint(prOptPoint);
                    _acquiredPoint = prPoint.Value;
                    if (_acquiredPoint == _startWidthPt)
                        return SamplerStatus.NoChange;
                    else
                        _startWidthPt = _acquiredPoint;
                    if (prPoint.Status == PromptStatus.Cancel)
                        return SamplerStatus.Cancel;
                    return SamplerStatus.OK;

                case 2:


                    // For example, corners (0,0,0) and (10,0,0) give a midpoint of (5,0,0).
                    _midWidthPt = new LineSegment3d(_startPt, _startWidthPt).MidPoint;

                    // Update clears this collection before it rebuilds the hanger list.
                    _hangerPts.Add(_midWidthPt);

                    prOptPoint.BasePoint = _midWidthPt;
                    prOptPoint.UseBasePoint = true;

                    prOptPoint.Message = "\nSelect end of Duct Run:";

                    prPoint = prompts.AcquirePoint(prOptPoint);
                    _acquiredPoint = prPoint.Value;

                    if (_acquiredPoint != _endPt)
                    {
                        // Only the cursor's distance from the midpoint is kept. Its direction is
                        // replaced below by the direction of the corner line.
                        var dist = new LineSegment3d(_midWidthPt, _acquiredPoint).Length;

                        Vector3d xVec1 = new Vector3d(_startWidthPt.X - _midWidthPt.X,
                                                   _startWidthPt.Y - _midWidthPt.Y, _startWidthPt.Z - _midWidthPt.Z);

                        Vector3d normVec1 = xVec1.GetNormal();

                        Vector3d xVec2 = new Vector3d(_acquiredPoint.X - _midWidthPt.X, 
                                                    _acquiredPoint.Y - _midWidthPt.Y, _acquiredPoint.Z - _midWidthPt.Z);

                        // A positive dot product means the cursor lies on the side of the other
                        // start corner. For example, with corners (0,0) and (10,0) and the
                        // cursor at (0,5), the dot product is -5, so the end goes toward (0,0).
                        if (xVec2.DotProduct(normVec1) > 0)
                            _endPt = _midWidthPt + (xVec1.GetNormal() * dist);
                        else
                            _endPt = _midWidthPt + (-xVec1.GetNormal() * dist);
                    }
                    else
                        return SamplerStatus.NoChange;

                    if (prPoint.Status == PromptStatus.Cancel)
                        return SamplerStatus.Cancel;
                    return SamplerStatus.OK;
                default:
                    // Stages past 2 take no input.
                    return SamplerStatus.NoChange;
            }

        }

        protected override bool Update()
        {
            switch (_promptCounter)
            {
                case 2:
                    _hangerPts.Clear();

                    // This is a count of whole spacings that fit after the joint offset, not a
                    // length. For example, a run of 100 with joint offset 2 at spacing 30 gives 3
                    // hangers after the joint hanger. A spacing of 0 makes this infinite or NaN.
                    double lineLength = Math.Floor((new LineSegment3d(_midWidthPt, _endPt).Length - _jointOffset) / _spacing);

                    // Direction from the midpoint to the run end; the joint hanger and every
                    // spaced hanger lie on this line.
                    Vector3d xVecJoint = new Vector3d(_endPt.X - _midWidthPt.X,
                                                    _endPt.Y - _midWidthPt.Y,
                                                    _endPt.Z - _midWidthPt.Z);

                    Point3d jointOffsetPt = _midWidthPt + (xVecJoint.GetNormal() * _jointOffset);

                    _hangerPts.Add(jointOffsetPt);

                    // Each step advances one spacing from the previous hanger, and the last one
                    // stays within the run end.
                    for (int i = 0; i < lineLength; i++)
                    {
                        Vector3d xVecSpace = new Vector3d(_endPt.X - _midWidthPt.X,
                                                    _endPt.Y - _midWidthPt.Y,
                                                    _endPt.Z - _midWidthPt.Z);

                        // For example, a midpoint of (0,0,0), an end of (100,0,0), a joint offset
                        // of 2 and a spacing of 30 give hangers at x = 2, 32, 62 and 92.
                        Point3d spacingPt = jointOffsetPt + (xVecSpace.GetNormal() * _spacing);

                        _hangerPts.Add(spacingPt);
                        jointOffsetPt = spacingPt;
                    }

                    try
                    {
                        // UpdateDucts gets the jig after HangerPts is rebuilt, so it sees this
                        // sample's points. The preview line moves only if that call does not
                        // throw.
                        ComJig.ipMarkGeneratorJig.UpdateDucts(this);

                        ((Line)GetEntity()).StartPoint = _midWidthPt;
                        ((Line)GetEntity()).EndPoint = _endPt;
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception from UpdateDucts or from moving the line makes Update
                        // return false instead of propagating out of the drag.
                        return false;
                    }

                    return true;

                default:
                    return true;
            }
        }

        #endregion

        /// <summary>
        /// Exposes the protected Entity, which is the Line being dragged. Update casts it, and
        /// being public, other code can read it too.
        /// </summary>
        public Entity GetEntity()
        {
            return Entity;
        }
    }
}
