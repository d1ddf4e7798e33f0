/*
 * Holds the data for a point copy: the snap points and location points collected so far, plus the
 * placement options given at construction.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using VALRELIO = Autodesk.AutoCAD.ApplicationServices;
using DRADATOR.Model;
using Autodesk.AutoCAD;

namespace Hangers
{
    public sealed class PointCopyState
    {

        public List<Point3d> SnapPoints;

        public List<LocationPoint> LocationPoints;

        private PlacementOptions _options;

        private int _currentIndex;

        /// <summary>
        /// Both lists start empty, and the options are stored as passed, with no copy made.
        /// </summary>
        public PointCopyState(PlacementOptions options)
        {
            _options = options;
            SnapPoints = new List<Point3d>();
            LocationPoints = new List<LocationPoint>();
        }
    }
}
