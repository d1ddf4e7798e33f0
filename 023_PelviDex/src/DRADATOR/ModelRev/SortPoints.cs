/*
 * Turns a set of points into numbered LocationPointRev entries ordered outward from the corner
 * given by Pattern. sortPoints wraps the raw XYZ values in AcadPts_, sorts them with a
 * PointComparer whose extents come from the same list, then numbers them from StartNumber;
 * ProcessPts only wraps them, unsorted and unnumbered. SortPointsFromBlocks reads Revit elements
 * instead and writes each number back through UpdatePointNumber. Every path appends to
 * LocationPts_, which nothing here clears.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Support;

namespace DRADATOR.ModelRev
{
    public class SortPoints : IHangerPoint
    {
        private XYZ location_;
        private double pointNumber_;
        private string type_;

        #region properties

        public XYZ Location { get => location_; set => location_ = value; }
        public double PointNumber { get => pointNumber_; set => pointNumber_ = value; }
        public string Type { get => type_; set => type_ = value; }
        /// <summary>
        /// These read location_ directly, so Location must be assigned first; neither constructor
        /// sets it. The feet values divide the raw coordinates by 12 and the meter values multiply
        /// them by 0.001.
        /// </summary>
        public double Easting { get => location_.X; }
        public double Northing { get => location_.Y; }
        public double Elevation { get => location_.Z; }

        public double EastingToDecimalFeet { get => (Easting) / 12.0; }
        public double NorthingToDecimalFeet { get => (Northing) / 12.0; }
        public double ElevationToDecimalFeet { get => (Elevation) / 12.0; }

        public double EastingToDecimalMeters { get => Easting * 0.001; }
        public double NorthingToDecimalMeters { get => Northing * 0.001; }
        public double ElevationToMeters { get => Elevation * 0.001; }


        public string PointPrefix { get => pointPrefix_; set => pointPrefix_ = value; }
        public int StartNumber { get => startNumber_; set => startNumber_ = value; }
        public int EndNumber { get => endNumber_; private set => endNumber_ = value; }
        public Rank Pattern { get => pattern_; set => pattern_ = value; }
        #endregion

        #region constructors

        public SortPoints(int startNumb, Rank pattern)
        {
            startNumber_ = startNumb;
            pattern_ = pattern;
            pointPrefix_ = "";
            AcadPts_ = new List<XYZ>();
            LocationPts_ = new List<LocationPointRev>();
        }
        /// <summary>
        /// Leaves PointPrefix null, and sortPoints and ProcessPts then copy that null onto every
        /// point.
        /// </summary>
        public SortPoints(Rank pattern)
        {
            startNumber_ = 0;
            pattern_ = pattern;
            AcadPts_ = new List<XYZ>();
            LocationPts_ = new List<LocationPointRev>();
        }

        #endregion
        public void sortPoints()
        {
            foreach (var p in this.AcadPts_)
            {
                var sp = new LocationPointRev(p);
                sp.setupLocation(Pattern);
                LocationPts_.Add(sp);
            }

            var spc = new PointComparer(Pattern);
            spc.SetExtents(LocationPts_);

            LocationPts_.Sort(spc);

            var index = StartNumber;

            foreach (var lp in LocationPts_)
            {
                lp.pointNumber_ = index;
                lp.PointPrefix = PointPrefix;
                lp.setupLocation(Pattern);
                index++;
            }
            // EndNumber is the first unused number: StartNumber 5 with three points numbers them
            // 5, 6 and 7 and sets EndNumber to 8.
            EndNumber = index++;
        }

        public void ProcessPts()
        {
            
            foreach (var p in this.AcadPts_)
            {
                var sp = new LocationPointRev(p);
                sp.setupLocation(Pattern);
                sp.PointPrefix = PointPrefix;
                LocationPts_.Add(sp);
            }
        }

        #region Process by Block

        public int SortPointsFromBlocks(Document doc, List<Element> selSet, string sys)
        {
            int count = 0;

            List<LocationPointRev> results = new List<LocationPointRev>();

            try
            {
                foreach (Element e in selSet)
                {
                    LocationPointRev lp = new LocationPointRev();
                    var success = lp.CreateLocationPointFromBlk(e, doc, false);

                    // Unless sys contains NONE, an element is kept only when its name has at least
                    // four characters and sys starts with them, ignoring case; e.g. sys DUCT
                    // SUPPLY keeps a block named Duct Pt.
                    if (!sys.Contains("NONE"))
                    {
                        if (e.Name.Length < 4 || !sys.StartsWith(e.Name.Substring(0, 4), true, CultureInfo.CurrentCulture))
                            continue;
                    }


                    // Whole-number elevations mark main points, which are sorted and numbered; a
                    // fractional elevation is held back to be numbered with the main point that
                    // shares its integer part.
                    if (Math.Floor(lp.Elevation) == lp.Elevation)
                        LocationPts_.Add(lp);
                    else
                    {
                        results.Add(lp);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while reading the selection returns 0 before any point is sorted or
                // numbered.
                return 0;
            }

            PointComparer spc = new PointComparer(Pattern);

            spc.SetExtents(LocationPts_);

            LocationPts_.Sort(spc);

            int index = startNumber_;

            foreach (var lp in LocationPts_)
            {
                // Walks backward so RemoveAt does not shift entries still to be visited.
                for (int i = results.Count() - 1; i >= 0; i--)
                {
                    var v = results[i];

                    if (Math.Floor(v.Elevation) == lp.Elevation)
                    {
                        // The decimal round trip gives the clean fraction: with a main point at
                        // elevation 3 numbered 12, a point at 3.1 gets 12.1, whereas plain double
                        // subtraction would make 3.1 - 3 equal 0.10000000000000009.
                        v.pointNumber_ = index + (double)((decimal)v.Elevation - Math.Floor((decimal)v.Elevation));
                        v.UpdatePointNumber(doc);

                        results.RemoveAt(i);
                    }
                }

                lp.pointNumber_ = index;
                lp.UpdatePointNumber(doc);
                count++;
                index++;
            }

            // Fractional points with no matching main point are grouped by integer elevation; each
            // group takes the next number and every member adds its own fraction, so leftovers at
            // 5.2 and 5.7 with index 20 become 20.2 and 20.7.
            while (results.Count() > 0)
            {
                var lp = results[0];
                for (int i = results.Count() - 1; i >= 1; i--)
                {
                    var v = results[i];

                    if (Math.Floor(v.Elevation) == Math.Floor(lp.Elevation))
                    {
                        v.pointNumber_ = index + (double)((decimal)v.Elevation - Math.Floor((decimal)v.Elevation));
                        v.UpdatePointNumber(doc);

                        results.RemoveAt(i);
                    }
                }

                lp.pointNumber_ = index + (double)((decimal)lp.Elevation - Math.Floor((decimal)lp.Elevation));
                lp.UpdatePointNumber(doc);

                // count grows once per main point and once per leftover group, not once per
                // fractional point.
                count++;
                index++;
                results.RemoveAt(0);
            }

            EndNumber = index++;
            return count;
        }

        #endregion
        #region Fields
        private string pointPrefix_;
        private int startNumber_;
        private int endNumber_;
        private Rank pattern_;
        private MepSystem mepSys_;
        public List<XYZ> AcadPts_;
        public List<LocationPointRev> LocationPts_;
        #endregion

        public MepSystem MepSys { get => mepSys_; set => mepSys_ = value; }
    }
}
