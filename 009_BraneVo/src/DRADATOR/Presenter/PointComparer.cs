using System;
using Autodesk.AutoCAD.Geometry;
using DRADATOR.Model;
using Hangers;
using System.Collections.Generic;

namespace DRADATOR.Presenter
{
    /// <summary>
    /// Orders location points by their plan distance from one corner of the points' overall extent,
    /// nearest first. SetExtents must be called on the same list before sorting, or every corner
    /// stays at its initial value.
    /// </summary>
    public class PointComparer : IComparer<LocationPoint>
    {
        public PipeStatusKind Pattern_ = PipeStatusKind.LowerLeft;
        Point2d UL = new Point2d();
        Point2d LL = new Point2d();
        Point2d UR = new Point2d();
        Point2d LR = new Point2d();

        public PointComparer(PipeStatusKind pattern)
        {
            Pattern_ = pattern;
        }


        /// <summary>
        /// Computes the bounding box of the points in plan and stores its four corners. With an
        /// empty list all bounds stay 0.0, so every corner becomes the origin.
        /// </summary>
        public void SetExtents(List<LocationPoint> locPts)
        {
            double minx = 0.0;
            double maxx = 0.0;

            double miny = 0.0;
            double maxy = 0.0;

            Point3d position;
            // Seeding min and max from the first point instead of 0.0 keeps a box that lies wholly
            // away from the origin from being stretched to include it.
            if (locPts.Count > 0)
            {
                position = locPts[0].Location;
                maxx = position.X;
                position = locPts[0].Location;
                minx = position.X;
                position = locPts[0].Location;
                maxy = position.Y;
                position = locPts[0].Location;
                miny = position.Y;
            }
            // Starts at 1 because the first point already seeded the bounds. For points (2,5),
            // (8,1), (4,9) the corners come out as LL (2,1), UL (2,9), LR (8,1) and UR (8,9).
            for (int i = 1; i < locPts.Count; i++)
            {
                LocationPoint lp = locPts[i];
                // if the y value is greater than the current max set the y value as a new max.
                position = lp.Location;
                maxy = Math.Max(maxy, position.Y);
                // if the x value is greater than the current max set the x value as a new max.
                position = lp.Location;
                maxx = Math.Max(maxx, position.X);
                // if the y value is smaller than the current min value set the y value as a new min
                position = lp.Location;
                miny = Math.Min(miny, position.Y);
                // if the x value is smaller than the current min value set the x value as a new min
                position = lp.Location;
                minx = Math.Min(minx, position.X);
            }
            UL = new Point2d(minx, maxy);
            LL = new Point2d(minx, miny);
            UR = new Point2d(maxx, maxy);
            LR = new Point2d(maxx, miny);
        }

        /// <summary>
        /// Drops the third coordinate so only plan position counts toward distance.
        /// </summary>
        private static Point2d PlanPoint(LocationPoint locPt)
        {
            Point3d position = locPt.Location;
            double px = position.X;
            position = locPt.Location;
            return new Point2d(px, position.Y);
        }

        /// <summary>
        /// Ties and any pattern outside the four corners give 0, so such a comparer leaves the
        /// order to the sort algorithm, which is not stable for List.Sort.
        /// </summary>
        public int Compare(LocationPoint x, LocationPoint y)
        {
            double d1 = 0d;
            double d2 = 0d;

            switch (Pattern_)
            {
                case PipeStatusKind.LowerLeft:
                    d1 = LL.GetDistanceTo(PlanPoint(x));
                    d2 = LL.GetDistanceTo(PlanPoint(y));
                    break;
                case PipeStatusKind.UpperLeft:
                    d1 = UL.GetDistanceTo(PlanPoint(x));
                    d2 = UL.GetDistanceTo(PlanPoint(y));
                    break;
                case PipeStatusKind.LowerRight:
                    d1 = LR.GetDistanceTo(PlanPoint(x));
                    d2 = LR.GetDistanceTo(PlanPoint(y));
                    break;
                case PipeStatusKind.UpperRight:
                    d1 = UR.GetDistanceTo(PlanPoint(x));
                    d2 = UR.GetDistanceTo(PlanPoint(y));
                    break;
            }
            // Explicit three-way result, so distances that differ by less than one unit still
            // order correctly where an integer cast of d1 - d2 would give 0.
            if (d1 < d2)
            {
                return -1;
            }
            else if (d1 > d2)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
