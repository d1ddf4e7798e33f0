/*
 * Turns raw drawing points, or selected point blocks, into numbered LocationPoint entries ordered
 * by a comparer chosen from Pattern. A caller fills AcadPts_ and then calls sortPoints to wrap,
 * order and number them, or ProcessPts to wrap them without numbering. SortPointsFromBlocks
 * instead reads blocks from a selection, orders them, and writes new numbers back into the
 * drawing. Numbering starts at StartNumber and leaves EndNumber one past the last integer used, so
 * a following batch can start from it. All three methods add to LocationPts_, and none of them
 * clears it.
 */
#nullable disable
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;

using System.Collections.Generic;
using DRADATOR.Model;
using Hangers;

namespace DRADATOR.Presenter
{
  /// <summary>
  /// Besides its sorting settings, it carries its own Location, PointNumber and Type to satisfy
  /// IMepPoint, and Type is also copied onto the points it numbers.
  /// </summary>
  public class SortPoints : IMepPoint
  {
        private double pointNumber_;
        private Point3d location_;
        private string type_;
        /// <summary>
        /// Input points read by sortPoints and ProcessPts; SortPointsFromBlocks does not read this
        /// list.
        /// </summary>
        public List<Point3d> AcadPts_;
        /// <summary>
        /// Output list, filled by every sorting method without being cleared first, so a repeated
        /// call renumbers earlier entries together with the new ones.
        /// </summary>
        public List<LocationPoint> LocationPts_;
        private string pointPrefix_;
        private int startNumber_;
        private int endNumber_;
        private PipeStatusKind pattern_;
        /// <summary>
        /// Read only by SortPointsFromBlocks: when true, secondary points matched to a primary get
        /// whole consecutive numbers instead of the primary's number plus their own suffix.
        /// </summary>
        public bool RemoveDecimals;
        /// <summary>
        /// Backs MepSys; SortPointsFromBlocks filters by its sys argument, not by this value.
        /// </summary>
        private MEPsystem mepSys_;

        public SortPoints(int startNumb, PipeStatusKind pattern)
        {
            this.startNumber_ = startNumb;
            this.pattern_ = pattern;
            this.pointPrefix_ = "";
            this.AcadPts_ = new List<Point3d>();
            this.LocationPts_ = new List<LocationPoint>();
        }

        /// <summary>
        /// Unlike the other constructor, this one leaves PointPrefix null, and that null is copied
        /// onto every point created later.
        /// </summary>
        public SortPoints(PipeStatusKind pattern)
        {
            this.startNumber_ = 0;
            this.pattern_ = pattern;
            this.AcadPts_ = new List<Point3d>();
            this.LocationPts_ = new List<LocationPoint>();
        }

        public Point3d Location
        {
            get => this.location_;
            set => this.location_ = value;
        }

        public double PointNumber
        {
            get => this.pointNumber_;
            set => this.pointNumber_ = value;
        }

        public string Type
        {
            get => this.type_;
            set => this.type_ = value;
        }

        public double Easting => this.location_.X;

        public double Northing => this.location_.Y;

        public double Elevation => this.location_.Z;

        /// <summary>
        /// Divides by 12, so an Easting of 120 gives 10; the Meters variants multiply by 0.001, so
        /// 2500 gives 2.5.
        /// </summary>
        public double EastingToDecimalFeet => this.Easting / 12.0;

        public double NorthingToDecimalFeet => this.Northing / 12.0;

        public double ElevationToDecimalFeet => this.Elevation / 12.0;

        public double EastingToDecimalMeters => this.Easting * 0.001;

        public double NorthingToDecimalMeters => this.Northing * 0.001;

        public double ElevationToMeters => this.Elevation * 0.001;

        public string PointPrefix
        {
            get => this.pointPrefix_;
            set => this.pointPrefix_ = value;
        }

        public int StartNumber
        {
            get => this.startNumber_;
            set => this.startNumber_ = value;
        }

        public int EndNumber
        {
            get => this.endNumber_;
            private set => this.endNumber_ = value;
        }

        public PipeStatusKind Pattern
        {
            get => this.pattern_;
            set => this.pattern_ = value;
        }

        public void sortPoints()
        {
            foreach (Point3d acadPt in this.AcadPts_)
            {
                LocationPoint locationPoint = new LocationPoint(acadPt);
                locationPoint.PointPrefix = this.PointPrefix;
                this.LocationPts_.Add(locationPoint);
            }
            PointComparer comparer = this.Pattern.X_Y_Z();

            // The comparer is given the extents of the same list it is about to sort, so this call
            // must come before Sort.
            comparer.SetExtents(this.LocationPts_);
            this.LocationPts_.Sort(comparer);
            // Numbers follow the sorted order: a StartNumber of 5 with three points gives 5, 6 and
            // 7.
            int startNumber = this.StartNumber;
            foreach (LocationPoint locationPt in this.LocationPts_)
            {
                locationPt.PointNumber = startNumber;
                locationPt.Type = this.Type;
                locationPt.PointPrefix = this.PointPrefix;
                startNumber += 1;
            }
            // The post-increment stores the value before incrementing it, so after 5, 6 and 7
            // EndNumber is 8; an empty list leaves EndNumber equal to StartNumber.
            this.EndNumber = startNumber++;
        }

        /// <summary>
        /// Only wraps the points with prefix and type; there is no sorting, no numbering and no
        /// change to EndNumber.
        /// </summary>
        public void ProcessPts()
        {
            foreach (Point3d acadPt in this.AcadPts_)
            {
                LocationPoint locationPoint = new LocationPoint(acadPt);
                locationPoint.PointPrefix = this.PointPrefix;
                locationPoint.Type = this.Type;
                this.LocationPts_.Add(locationPoint);
            }
        }

        public void SortPointsFromBlocks(
          Document doc,
          SelectionSet selSet,
          MEPsystem sys)
        {
            List<LocationPoint> others = new List<LocationPoint>();
            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (ObjectId id in selSet.GetObjectIds())
                    {
                        // The cast throws for any selected object that is not a block reference;
                        // the catch then aborts and returns before any renumbering, although
                        // points added so far stay in LocationPts_.
                        AttributeCollection attCol = ((BlockReference)transaction.GetObject(id, OpenMode.ForRead)).AttributeCollection;
                        LocationPoint locationPoint = new LocationPoint();
                        if (locationPoint.CreateLocationPointFromBlk(id, doc, false))
                        {
                            // With sys NONE every point passes; otherwise a point must match sys,
                            // except that a point whose system is NONE still passes when sys is
                            // HANGER.
                            if (sys != MEPsystem.NONE && locationPoint.MepSys != sys && (locationPoint.MepSys != MEPsystem.NONE || sys != MEPsystem.HANGER))
                            {
                                continue;
                            }

                            // A prefix that GetAlphaPrefix leaves unchanged marks a primary point;
                            // every other point waits in others to be numbered next to a primary
                            // with the same alpha prefix.
                            if (locationPoint.PointPrefix == locationPoint.PointPrefix.GetAlphaPrefix())
                            {
                                LocationPts_.Add(locationPoint);
                                
                            }
                            else
                            {
                                others.Add(locationPoint);
                            }
                        }
                            
                    }
                }
                catch (Exception ex)
                {
                    transaction.Abort();
                    return;
                }
                // Numbering runs after the commit, and each point writes itself back through its
                // own UpdatePointNumber call.
                transaction.Commit();
            }
            PointComparer comparer = this.Pattern.X_Y_Z();
            comparer.SetExtents(this.LocationPts_);
            this.LocationPts_.Sort(comparer);
            int startNumber = this.StartNumber;
            foreach (LocationPoint locationPoint in this.LocationPts_)
            {
                // Scanning backward lets RemoveAt drop a match without skipping the item after it.
                for (int index = others.Count - 1; index >= 0; --index)
                {
                    LocationPoint other = others[index];
                    if (other.PointPrefix.GetAlphaPrefix() == locationPoint.PointPrefix)
                    {
                        // With RemoveDecimals set, matched others take the next integers before
                        // their primary does: a start of 10 with two matches gives them 10 and 11,
                        // and the primary gets 12.
                        if (RemoveDecimals)
                        {
                            other.PointNumber = startNumber++;
                        }
                        else
                        {
                            // Otherwise the point keeps the primary's integer plus its own suffix,
                            // rounded to the suffix's own decimal places: 10 plus a suffix of 0.25
                            // gives 10.25, and the primary still gets 10.
                            other.PointNumber = startNumber + Convert.ToDouble(Math.Round(other.PointPrefix.GetNumericalSuffix(), other.PointPrefix.GetNumericalSuffix().GetUnitsAfterDecimal()));
                        }
                        // An empty Type leaves the type the block already has.
                        if (!string.IsNullOrEmpty(this.Type))
                        {
                            other.Type = this.Type;
                        }

                        other.UpdatePointNumber(doc);

                        others.RemoveAt(index);
                    }
                }
                locationPoint.PointNumber = startNumber;
                if (!string.IsNullOrEmpty(this.Type))
                {
                    locationPoint.Type = this.Type;
                }
                locationPoint.UpdatePointNumber(doc);
                startNumber += 1;
            }
            // Others whose alpha prefix matched no primary are grouped by alpha prefix; each group
            // shares one integer plus each member's suffix, and the counter rises once per group.
            while (others.Count > 0)
            {
                LocationPoint other1 = others[0];
                for (int index = others.Count - 1; index >= 1; --index)
                {
                    LocationPoint other2 = others[index];
                    if (other2.PointPrefix.GetAlphaPrefix() == other1.PointPrefix.GetAlphaPrefix())
                    {
                        other2.PointNumber = startNumber + Convert.ToDouble(Math.Round(other2.PointPrefix.GetNumericalSuffix(), other2.PointPrefix.GetNumericalSuffix().GetUnitsAfterDecimal()));
                        if (!string.IsNullOrEmpty(this.Type))
                        {
                            other2.Type = this.Type;
                        }

                        other2.UpdatePointNumber(doc);
                        others.RemoveAt(index);
                    }
                }
                other1.PointNumber = startNumber + Convert.ToDouble(Math.Round(other1.PointPrefix.GetNumericalSuffix(), other1.PointPrefix.GetNumericalSuffix().GetUnitsAfterDecimal()));
                if (!string.IsNullOrEmpty(this.Type))
                {
                    other1.Type = this.Type;
                }

                other1.UpdatePointNumber(doc);
                ++startNumber;
                others.RemoveAt(0);
            }
            // EndNumber ends up one past the last integer used by either the primaries or the
            // leftover groups.
            this.EndNumber = startNumber++;
        }

        public MEPsystem MepSys
        {
            get => this.mepSys_;
            set => this.mepSys_ = value;
        }
    }
}
