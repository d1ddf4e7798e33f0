/*
 * Holds the working collections for one layout pass, namely entities, points, labels, location
 * points, duct runs and pipe runs, together with the placement options it was built from. The
 * constructor starts every list empty and sets the count to zero.
 */
namespace Hangers
{
    using System.Collections.Generic;
    using Autodesk.AutoCAD.Geometry;
    using DRADATOR.Model;

    #region class LayoutContext
    public sealed class LayoutContext
    {
        #region Fields
        public List<DrawingEntity> Entities;
        public List<Point3d> Points;
        public List<string> Labels;
        public List<LocationPoint> LocationPoints;
        public List<DuctRun> DuctRuns;
        public List<PipeRun> PipeRuns;

        private PlacementOptions options;
        private double defaultOffset;
        private double maximumGap;
        private int count;
        private Plane workPlane;
        #endregion

        #region Ctor
        public LayoutContext(PlacementOptions placementOptions)
        {
            options = placementOptions;

            this.Entities = new List<DrawingEntity>();
            this.Points = new List<Point3d>();
            this.Labels = new List<string>();
            this.DuctRuns = new List<DuctRun>();
            this.PipeRuns = new List<PipeRun>();

            this.LocationPoints = new List<LocationPoint>();

            this.count = 0;
            this.defaultOffset = 2.0;
            // A MaximumGap of zero or less falls back to 2.0, so 3.5 stays 3.5 and -1 becomes 2.0.
            this.maximumGap = (placementOptions.MaximumGap > 0.0) ? placementOptions.MaximumGap : 2.0;
        }
        #endregion

        #region Properties
        public int Count { get => count; set => count = value; }
        public Plane WorkPlane
        {
            get
            {
                // Each read builds a new plane normal to Z at the height of options.PointsPerInch,
                // so a value of 4 gives the plane z = 4.
                workPlane = new Plane(new Point3d(1, 1, options.PointsPerInch), Vector3d.ZAxis);
                return workPlane;
            }
            private set { workPlane = value; }
        }
        #endregion
    }
    #endregion
}
