/*
 * Holds the drawing entities of a pipe route with their start and end points in parallel public
 * lists, plus two sizes. The route plane is derived from Height2.
 */
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

#nullable disable
namespace Hangers
{
    public sealed class PipeRoute
    {
        public List<DrawingEntity> Entities = new List<DrawingEntity>();
        public List<Point3d> StartPoints = new List<Point3d>();
        public List<Point3d> EndPoints = new List<Point3d>();
        private double _width2;
        private double _height2;
        private Plane _plane;

        public double Width2
        {
            get => _width2;
            set => _width2 = value;
        }

        public double Height2
        {
            get => _height2;
            set => _height2 = value;
        }

        public Plane Plane
        {
            get
            {
                // The plane is rebuilt on every read, parallel to XY through Z = Height2, so it
                // follows any later change to Height2.
                _plane = new Plane(new Point3d(1, 1, _height2), Vector3d.ZAxis);
                return _plane;
            }
            private set => _plane = value;
        }

        /// <summary>
        /// seg sets Height2, and with it the plane's Z. elev sets Width2.
        /// </summary>
        public PipeRoute(double seg, double elev)
        {
            _height2 = seg;
            _width2 = elev;
        }
    }
}
