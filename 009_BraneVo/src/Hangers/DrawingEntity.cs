/*
 * Describes a drawn item by a start point, an end point and descriptive strings, and derives its
 * geometry from those two points. Direction, Span, StartRay, EndRay, GuideLine and WorkPlaneValue
 * each rebuild their value from the current points on every read. They therefore follow any change
 * to StartPoint or EndPoint, and their backing fields only hold the last value built. StartRounded
 * and EndRounded give two-decimal copies of the points.
 */
namespace Hangers
{
    using System;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;

    #region abstract class DrawingEntity
    public abstract class DrawingEntity : object
    {
        #region Public Fields
        public Document Document;

        private double length;

        private string label;

        private double radius;

        private double angle;

        private Point3d startPoint;

        private Point3d endPoint;

        private string tag;

        private string description;

        private string layer;

        private Vector3d direction;

        private double span;

        private Ray startRay;

        private Ray endRay;

        private Xline guideLine;

        private Plane workPlane;

        private string note;

        public object userData;

        private string tooltip;

        #endregion

        #region Properties

        public double Length
            {
            get { return length; }
            private set { length = value; }
            }
        public string Label
            {
            get { return label; }
            set
                {
                label = value;
                }
            }

        public double Radius
            {
            get { return radius; }
            set
                {
                radius = value;
                }
            }

        public double Angle
            {
            get { return angle; }
            set
                {
                angle = value;
                }
            }

        public Point3d StartPoint
            {
            get { return startPoint; }
            set
                {
                startPoint = value;
                }
            }

        /// <summary>
        /// Projects onto XY by dropping Z, and likewise for EndPoint2d.
        /// </summary>
        public Point2d StartPoint2d
            { get { return new Point2d(startPoint.X, startPoint.Y); }
            }
        public Point3d EndPoint
            {
            get { return endPoint; }
            set
                {
                endPoint = value;
                }
            }

        public Point2d EndPoint2d
            { get { return new Point2d(endPoint.X, endPoint.Y); }
            }

        public string Tag
            {
            get { return tag; }
            set
                {
                tag = value;
                }
            }

        public string Description
            {
            get { return description; }
            set { description = value; }
            }

        public string Layer
            {
            get { return layer; }
            set { layer = value; }
            }

        public Vector3d Direction
            {
            get
                {
                // End minus start, normalised: from (0,0,0) to (3,4,0) the direction is (0.6, 0.8,
                // 0).
                this.direction = new Vector3d(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y, endPoint.Z - startPoint.Z);
                return this.direction.GetNormal();
                }
            }

        public double Span
            {
            get
                {
                // Straight-line distance rounded to two decimals; 10.4567 becomes 10.46, and
                // (0,0,0) to (3,4,0) gives 5.
                span = Math.Round(this.StartPoint.DistanceTo(EndPoint), 2);
                return span;
                }
            }

        public Ray StartRay
            {
            get
                {
                // A new Ray that is not in any database is built on each read, so repeated reads
                // return distinct objects.
                startRay = new Ray();
                startRay.BasePoint = startPoint;
                // Uses the direction computed from the current start and end points.
                startRay.UnitDir = Direction;
                return startRay;
                }
            private set { startRay = value; }
            }

        public Ray EndRay
            {
            get
                {
                endRay = new Ray();
                endRay.BasePoint = endPoint;
                // Points back from end toward start, built from the raw difference rather than the
                // normalised Direction.
                endRay.UnitDir = new Vector3d(startPoint.X - endPoint.X, startPoint.Y - endPoint.Y, startPoint.Z - endPoint.Z);
                return endRay;
                }
            private set
                {
                endRay = value;
                }
            }

        public Xline GuideLine
            {
            get
                {
                // A new Xline on each read, infinite in both directions through the start point.
                this.guideLine = new Xline();
                this.guideLine.BasePoint = this.startPoint;
                // Uses the same direction as StartRay.
                this.guideLine.UnitDir = Direction;
                return this.guideLine;
                }
            private set { this.guideLine = value; }
            }

        public Plane WorkPlaneValue
            {
            get
                {
                // Built from the direction of the current start and end points.
                this.workPlane = new Plane(startPoint, Direction, Direction.GetPerpendicularVector());
                return workPlane;
                }
            private set { workPlane = value; }
            }

        public string Note
            {
            get { return note; }
            set { note = value; }
            }

        public string Tooltip
            {
            get { return tooltip; }
            set { tooltip = value; }
            }

        public Point3d StartRounded
            {
            get
                {
                // Each coordinate is rounded to two decimals, so 12.3456 becomes 12.35, and
                // EndRounded does the same for the end point.
                var Ass = Math.Round(this.startPoint.X, 2);
                var Bss = Math.Round(this.startPoint.Y, 2);
                var Css = Math.Round(this.startPoint.Z, 2);
                return new Point3d(Ass, Bss, Css);
                }
            }

        public Point3d EndRounded
            {
            get
                {
                var Ass = Math.Round(this.endPoint.X, 2);
                var Bss = Math.Round(this.endPoint.Y, 2);
                var Css = Math.Round(this.endPoint.Z, 2);
                return new Point3d(Ass, Bss, Css);
                }
            }
        #endregion
        }
    #endregion
    }
