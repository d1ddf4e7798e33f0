/*
 * Orders LocationPointRev objects by their plan distance from one corner of a bounding rectangle,
 * so List.Sort can rank points outward from that corner. SetExtents must run on the point list
 * before sorting; until then all four corners stay at the origin and distances are measured from
 * (0,0). Pattern_ chooses the corner, and Z is dropped from every point so elevation never affects
 * the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Support;

namespace DRADATOR.ModelRev
{
    public class PointComparer : IComparer<LocationPointRev>
    {
        /// <summary>
        /// Public and writable, so the corner can be switched between sorts without rebuilding the
        /// extents.
        /// </summary>
        public Rank Pattern_ = Rank.LL;
        Autodesk.Revit.DB.XYZ UL = Autodesk.Revit.DB.XYZ.Zero;
        Autodesk.Revit.DB.XYZ LL = Autodesk.Revit.DB.XYZ.Zero;
        Autodesk.Revit.DB.XYZ UR = Autodesk.Revit.DB.XYZ.Zero;
        Autodesk.Revit.DB.XYZ LR = Autodesk.Revit.DB.XYZ.Zero;

        public PointComparer(Rank pattern)
        {
            Pattern_ = pattern;
        }

        /// <summary>
        /// Seeds all four bounds from the first point rather than from zero, so a set lying wholly
        /// at negative X or Y still gets its true box; e.g. points (-5,2) and (-1,8) give west -5,
        /// east -1, south 2, north 8. An empty list leaves every corner at the origin.
        /// </summary>
        public void SetExtents(List<LocationPointRev> locPts)
        {
            double north = 0;
            double east = 0;
            double south = 0;
            double west = 0;

            if (locPts.Count() > 0)
            {
                east = locPts[0].location_.X;
                west = locPts[0].location_.X;
                north = locPts[0].location_.Y;
                south = locPts[0].location_.Y;
            }

            for (int i = 1; i < locPts.Count(); i++)
            {
                var pt = locPts[i];

                north = Math.Max(north, pt.location_.Y);
                east = Math.Max(east, pt.location_.X);
                south = Math.Min(south, pt.location_.Y);
                west = Math.Min(west, pt.location_.X);

            }

            UL = new Autodesk.Revit.DB.XYZ(west, north, 0);

            LL = new Autodesk.Revit.DB.XYZ(west, south, 0);

            UR = new Autodesk.Revit.DB.XYZ(east, north, 0);

            LR = new Autodesk.Revit.DB.XYZ(east, south, 0);
        }

        public int Compare(LocationPointRev x, LocationPointRev y)
        {
            var xd = 0.0;
            var yd = 0.0;
            // A Rank other than the four corners leaves both distances at zero, so every pair
            // compares equal.
            switch (Pattern_)
            {
                case Rank.LL:
                    xd = LL.DistanceTo(new Autodesk.Revit.DB.XYZ(x.location_.X, x.location_.Y, 0));
                    yd = LL.DistanceTo(new Autodesk.Revit.DB.XYZ(y.location_.X, y.location_.Y, 0));
                    break;
                case Rank.UL:
                    xd = UL.DistanceTo(new Autodesk.Revit.DB.XYZ(x.location_.X, x.location_.Y, 0));
                    yd = UL.DistanceTo(new Autodesk.Revit.DB.XYZ(y.location_.X, y.location_.Y, 0));
                    break;
                case Rank.LR:
                    xd = LR.DistanceTo(new Autodesk.Revit.DB.XYZ(x.location_.X, x.location_.Y, 0));
                    yd = LR.DistanceTo(new Autodesk.Revit.DB.XYZ(y.location_.X, y.location_.Y, 0));
                    break;
                case Rank.UR:
                    xd = UR.DistanceTo(new Autodesk.Revit.DB.XYZ(x.location_.X, x.location_.Y, 0));
                    yd = UR.DistanceTo(new Autodesk.Revit.DB.XYZ(y.location_.X, y.location_.Y, 0));
                    break;
                default:
                    break;
            }


            if (xd < yd)
            {
                return -1;
            }
            else if (xd > yd)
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
