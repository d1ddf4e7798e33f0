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
        Point2d UL = Isle.pdt();
        Point2d LL = Isle.pdt();
        Point2d UR = Isle.pdt();
        Point2d LR = Isle.pdt();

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
            if (ListCounter2.lay(locPts) > 0)
            {
                position = LocationPointPositionReader.jwr(ListItemGetter.lee(locPts, 0));
                maxx = SharedInstance211.irt(ref position);
                position = LocationPointPositionReader.jwr(ListItemGetter.lee(locPts, 0));
                minx = SharedInstance211.irt(ref position);
                position = LocationPointPositionReader.jwr(ListItemGetter.lee(locPts, 0));
                maxy = CoordinateExtractor.jqz(ref position);
                position = LocationPointPositionReader.jwr(ListItemGetter.lee(locPts, 0));
                miny = CoordinateExtractor.jqz(ref position);
            }
            // Starts at 1 because the first point already seeded the bounds. For points (2,5),
            // (8,1), (4,9) the corners come out as LL (2,1), UL (2,9), LR (8,1) and UR (8,9).
            for (int i = 1; i < ListCounter2.lay(locPts); i++)
            {
                LocationPoint lp = ListItemGetter.lee(locPts, i);
                // if the y value is greater than the current max set the y value as a new max.
                position = LocationPointPositionReader.jwr(lp);
                maxy = Maximizer.kza(maxy, CoordinateExtractor.jqz(ref position));
                // if the x value is greater than the current max set the x value as a new max.
                position = LocationPointPositionReader.jwr(lp);
                maxx = Maximizer.kza(maxx, SharedInstance211.irt(ref position));
                // if the y value is smaller than the current min value set the y value as a new min
                position = LocationPointPositionReader.jwr(lp);
                miny = Drift.pbt(miny, CoordinateExtractor.jqz(ref position));
                // if the x value is smaller than the current min value set the x value as a new min
                position = LocationPointPositionReader.jwr(lp);
                minx = Drift.pbt(minx, SharedInstance211.irt(ref position));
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
            Point3d position = LocationPointPositionReader.jwr(locPt);
            double px = SharedInstance211.irt(ref position);
            position = LocationPointPositionReader.jwr(locPt);
            return new Point2d(px, CoordinateExtractor.jqz(ref position));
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
                    d1 = Marker344.opi(ref LL, PlanPoint(x));
                    d2 = Marker344.opi(ref LL, PlanPoint(y));
                    break;
                case PipeStatusKind.UpperLeft:
                    d1 = Marker344.opi(ref UL, PlanPoint(x));
                    d2 = Marker344.opi(ref UL, PlanPoint(y));
                    break;
                case PipeStatusKind.LowerRight:
                    d1 = Marker344.opi(ref LR, PlanPoint(x));
                    d2 = Marker344.opi(ref LR, PlanPoint(y));
                    break;
                case PipeStatusKind.UpperRight:
                    d1 = Marker344.opi(ref UR, PlanPoint(x));
                    d2 = Marker344.opi(ref UR, PlanPoint(y));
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
