/*
 * Models a run of duct made from DuctPart sections. It stores the run's ends, size and hanger
 * settings, and works out from the section list where the run starts and ends, which way it
 * points, and whether a new part belongs to it. SetStartEndPts pairs up section endpoints that
 * meet within a unit-scaled tolerance and keeps the unmatched ones as the run's ends.
 * StackDuctsInRun then reorders the sections into a chain starting at startPt_. The four hanger
 * corner points read startDir_ and endDir_ as last written by SetStartEndPts or the
 * StartDir/EndDir getters, so one of those must run first. Comparers order runs by
 * ModRun.GetWidth.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using DRADATOR.Controller;
namespace DRADATOR.Model
{
    public partial class DuctRun : IComparable<DuctRun>
    {
        double cElev_;
        bool rodRequired_;
        bool trapezeHanger_;
        double hangerOffset_;
        double hangerTrapOffset_;
        bool roundDuct_;
        int measurement_;
        Point3d startPt_;
        Point3d endPt_;
        double width_;
        double height_;
        /// <summary>
        /// Cache written by the HalfPerimeter getter on every read; nothing in this class reads it
        /// directly.
        /// </summary>
        double halfPerimeter_;
        /// <summary>
        /// Written by SetStartEndPts and by the StartDir getter, and read by StartPtLeft and
        /// EndPtLeft; it stays a zero vector until one of those writers runs.
        /// </summary>
        Vector3d startDir_;
        /// <summary>
        /// Written by SetStartEndPts and by the EndDir getter, and read by StartPtRight and
        /// EndPtRight; SetStartEndPts and EndDir store it as the reverse of the run direction.
        /// </summary>
        Vector3d endDir_;

        /// <summary>
        /// Public and mutable; the order of the sections matters, because SetStartEndPts picks the
        /// run ends by list position and StackDuctsInRun rewrites the order.
        /// </summary>
        public List<DuctPart> DuctSections_ = new List<DuctPart>();

        public DuctRun()
        {
            // Both ends start as the GeoConvert error point and stay that way until SetStartEndPts
            // finds real ends; height_ and trapezeHanger_ keep their default zero/false.
            startPt_ = GeoConvert.GetErrorPoint3d();
            endPt_ = GeoConvert.GetErrorPoint3d();
            width_ = 0;
            measurement_ = 0;
            roundDuct_ = false;
            hangerOffset_ = 0;
            hangerTrapOffset_ = 0;
            rodRequired_ = false;
            cElev_ = 0;
        }

        public double cElev
        {
            get { return cElev_; }
            set { cElev_ = value; }
        }

        public bool RodRequired
        {
            get { return rodRequired_; }
            set { rodRequired_ = value; }
        }

        public bool TrapezeHanger
        {
            get { return trapezeHanger_; }
            set { trapezeHanger_ = value; }
        }

        public double HangerOffset
        {
            get { return hangerOffset_; }
            set { hangerOffset_ = value; }
        }

        public double HangerTrapOffset
        {
            get { return hangerTrapOffset_; }
            set { hangerTrapOffset_ = value; }
        }

        public bool RoundDuct
        {
            get { return roundDuct_; }
            set { roundDuct_ = value; }
        }

        public int Measurement
        {
            get
            {
                return measurement_;
            }

            set
            {
                measurement_ = value;
            }
        }

        public Point3d StartPt
        {
            get
            {
                return startPt_;
            }

            set
            {
                startPt_ = value;
            }
        }

        public Point3d EndPt
        {
            get
            {
                return endPt_;
            }

            set
            {
                endPt_ = value;
            }
        }

        public double Width
        {
            get
            {
                return width_;
            }

            set
            {
                width_ = value;
            }
        }

        public double Height
        {
            get
            {
                return height_;
            }

            set
            {
                height_ = value;
            }
        }

        public double HalfPerimeter
        {
            get
            {
                // Recomputed from the current width and height on every read, so it never goes
                // stale: a 20 by 12 duct gives 32.
                halfPerimeter_ = width_ + height_;
                return halfPerimeter_;
            }
        }

        public Vector3d StartDir
        {
            get
            {
                // Normalised vector from start to end, stored in startDir_ as a side effect; for
                // (0,0,0) to (10,0,0) this is (1,0,0).
                startDir_ = (new Vector3d(endPt_.X - startPt_.X, endPt_.Y - startPt_.Y,
                    endPt_.Z - startPt_.Z)).GetNormal();
                return startDir_;
            }
        }

        public Vector3d EndDir
        {
            get
            {
                // Reverse of StartDir, from end back to start, and stored in endDir_ so that the
                // Right corner points use it.
                endDir_ = (new Vector3d(startPt_.X - endPt_.X, startPt_.Y - endPt_.Y,
                    startPt_.Z - endPt_.Z)).GetNormal();
                return endDir_;
            }
        }

        public Point3d StartPtLeft
        {
            get
            {
                // A side effect of reading: with TrapezeHanger false this permanently zeroes the
                // stored HangerTrapOffset, so enable TrapezeHanger before setting the offset.
                if (!trapezeHanger_)
                {
                    hangerTrapOffset_ = 0;
                }
                // Offsets the start point sideways along a perpendicular of startDir_ by half the
                // width plus the hanger offsets. For example, width 20, HangerOffset 1.5 and no
                // trapeze gives 10 + 1.5 = 11.5.
                return startPt_.Add(startDir_.GetPerpendicularVector().GetNormal().
                        MultiplyBy(width_ / 2 + hangerOffset_ + hangerTrapOffset_));
            }
        }

        public Point3d StartPtRight
        {
            get
            {
                if (!trapezeHanger_)
                {
                    hangerTrapOffset_ = 0;
                }
                // Same distance as StartPtLeft, but along a perpendicular of endDir_ instead of
                // startDir_.
                return startPt_.Add(endDir_.GetPerpendicularVector().GetNormal().MultiplyBy(width_ / 2 + hangerOffset_ + hangerTrapOffset_));
            }
        }

        public Point3d EndPtLeft
        {
            get
            {
                if (!trapezeHanger_)
                {
                    hangerTrapOffset_ = 0;
                }
                // Same offset as StartPtLeft, applied at the end point.
                return endPt_.Add(startDir_.GetPerpendicularVector().GetNormal().
                        MultiplyBy(width_ / 2 + hangerOffset_ + hangerTrapOffset_));
            }
        }

        public Point3d EndPtRight
        {
            get
            {
                if (!trapezeHanger_)
                {
                    hangerTrapOffset_ = 0;
                }
                // Same offset as StartPtRight, applied at the end point.
                return endPt_.Add(endDir_.GetPerpendicularVector().GetNormal().MultiplyBy(width_ / 2 + hangerOffset_ + hangerTrapOffset_));
            }
        }

        public bool IsConnected(DuctPart ductPart)
        {
            // Base tolerance of 2 in inch units; for other drawing units it is multiplied by the
            // unit factor (a factor of 25.4 would give 50.8).
            double tolerance = 2;
            if (ModDim.GetUnits(this) != (int)UnitsValue.Inches)
            {
                tolerance = tolerance * UnitAndScaleUtils.GetUnitkFactor(UnitsValue.Inches, (UnitsValue)ModDim.GetUnits(this));
            }

            // An empty run never connects. For each section, only the first of the four endpoint
            // pairings that falls within tolerance is tested for collinearity. If that test fails,
            // the other pairings of the same section are not tried and the loop moves to the next
            // section.
            foreach (DuctPart dPart in DuctSections_)
            {
                if (ModGeom.distanceOfPoints2D(ductPart.EndPoint2d, dPart.StartPoint2d) < tolerance)
                {
                    if (ModGeom.IsCollinear(this, ductPart))
                    {
                        // Connecting a liner part marks the whole run as having a liner before
                        // reporting the connection.
                        if (ModDuctRun.IsLinerPart(ductPart))
                        {
                            ModDuctRun.SetLinerPresent(this, true);
                        }
                        return true;
                    }
                }
                else if (ModGeom.distanceOfPoints2D(ductPart.StartPoint2d, dPart.StartPoint2d) < tolerance)
                {
                    // Start of the new part meets the start of a section, meaning the part runs in
                    // the opposite sense.
                    if (ModGeom.IsCollinear(this, ductPart))
                    {
                        if (ModDuctRun.IsLinerPart(ductPart))
                        {
                            ModDuctRun.SetLinerPresent(this, true);
                        }
                        return true;
                    }
                }
                else if (ModGeom.distanceOfPoints2D(ductPart.EndPoint2d, dPart.EndPoint2d) < tolerance)
                {
                    // End meets end, the other reversed-orientation case.
                    if (ModGeom.IsCollinear(this, ductPart))
                    {
                        if (ModDuctRun.IsLinerPart(ductPart))
                        {
                            ModDuctRun.SetLinerPresent(this, true);
                        }
                        return true;
                    }
                }
                else if (ModGeom.distanceOfPoints2D(ductPart.StartPoint2d, dPart.EndPoint2d) < tolerance)
                {
                    // Start of the new part meets the end of a section, so the part continues the
                    // run forward.
                    if (ModGeom.IsCollinear(this, ductPart))
                    {
                        if (ModDuctRun.IsLinerPart(ductPart))
                        {
                            ModDuctRun.SetLinerPresent(this, true);
                        }
                        return true;
                    }
                }
            }

            return false;
        }
        public bool IsParallel(DuctPart ductPart)
        {
            // An empty run accepts any part as parallel, so the first part can always seed a run.
            if (DuctSections_.Count == 0)
            {
                return true;
            }
            else
            {
                // One parallel section is enough to return true; the other sections are not
                // required to match.
                foreach (DuctPart duct in DuctSections_)
                {
                    Vector3d dir = duct.Direction;
                    if (dir.IsParallelTo(ductPart.Direction))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsLiner(DuctRun ductRun)
        {
            // As in IsParallel, an empty run answers true.
            if (DuctSections_.Count == 0)
            {
                return true;
            }
            else
            {
                // Tests the other run's centre against each section's rounded start point, and
                // needs that section's Radius to exceed the other run's width.
                Point3d pt = ModRun.GetCenterOfRun(ductRun);
                foreach (DuctPart duct in DuctSections_)
                {
                    if (ModGeom.PointIsOnSegment(duct.StartRounded, pt))
                    {
                        if (duct.Radius > ModRun.GetWidth(ductRun))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public void SetStartEndPts()
        {
            // Same 2-inch tolerance as IsConnected, except that the unit factor is rounded to 4
            // decimals first.
            double tolerance = 2;
            if (ModDim.GetUnits(this) != (int)UnitsValue.Inches)
            {
                tolerance = tolerance * Math.Round(UnitAndScaleUtils.GetUnitkFactor(UnitsValue.Inches, (UnitsValue)ModDim.GetUnits(this)), 4);
            }
            // With no sections, both ends are reset to the error point and startDir_ and endDir_
            // keep their old values.
            if (DuctSections_.Count == 0)
            {
                startPt_ = GeoConvert.GetErrorPoint3d();
                endPt_ = GeoConvert.GetErrorPoint3d();
                return;
            }
            else if (DuctSections_.Count == 1)
            {
                // A single section supplies its own ends, with endDir_ as the reverse of its
                // direction.
                startPt_ = DuctSections_[0].StartPoint;
                this.startDir_ = DuctSections_[0].Direction.GetNormal();
                endPt_ = DuctSections_[0].EndPoint;
                this.endDir_ = DuctSections_[0].Direction.GetNormal().Negate();
            }
            else if (DuctSections_.Count > 1)
            {
                List<Point3d> lPtStart = new List<Point3d>();
                List<Point3d> lPtEnd = new List<Point3d>();
                // Walks the sections backwards, so both point lists hold the last section's points
                // at index 0. Each time two adjacent sections are parallel, the earlier one is
                // mutated through SwitchThetaAndRho before its points are collected.
                for (int i = DuctSections_.Count - 1; i >= 0; i--)
                {
                    DuctPart dp = DuctSections_[i];
                    if (i > 0)
                    {
                        if (DuctSections_[i - 1].Direction.IsParallelTo(dp.Direction))
                        {
                            DuctPart.SwitchThetaAndRho(DuctSections_[i - 1]);
                        }
                    }
                    lPtStart.Add(dp.StartRounded);
                    lPtEnd.Add(dp.EndRounded);
                }
                // Each start that lies within the 3D tolerance of some end is a shared joint, and
                // both points are removed. For A (0,0)-(10,0) and B (10,0)-(20,0), B's start
                // cancels A's end, leaving start (0,0) and end (20,0).
                for (int i = lPtStart.Count - 1; i > -1; i--)
                {
                    for (int j = lPtEnd.Count - 1; j > -1; j--)
                    {
                        if (ModGeom.distanceOfPoints(lPtEnd[j], lPtStart[i]) < tolerance)
                        {
                            lPtEnd.RemoveAt(j);
                            lPtStart.RemoveAt(i);
                            break;
                        }
                    }
                }
                // When more than one start and more than one end are still left, a second pass
                // matches in plan only and ignores Z, so joints that differ only in elevation also
                // cancel.
                if (lPtStart.Count > 1)
                {
                    if (lPtEnd.Count > 1)
                    {
                        for (int i = lPtStart.Count - 1; i > -1; i--)
                        {
                            for (int j = lPtEnd.Count - 1; j > -1; j--)
                            {
                                Point2d pt1 = new Point2d(lPtEnd[j].X, lPtEnd[j].Y);
                                Point2d pt2 = new Point2d(lPtStart[i].X, lPtStart[i].Y);
                                if (ModGeom.distanceOfPoints2D(pt1, pt2) < tolerance)
                                {
                                    lPtEnd.RemoveAt(j);
                                    lPtStart.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                }
                // The first unmatched start and end become the run's ends, and their directions
                // are looked up from the sections. If either list is empty, both ends fall back to
                // the error point.
                if (lPtStart.Count > 0)
                {
                    if (lPtEnd.Count > 0)
                    {
                        startPt_ = lPtStart[0];
                        lPtStart.Clear();
                        endPt_ = lPtEnd[0];
                        lPtEnd.Clear();
                        startDir_ = setStartDir(startPt_);
                        endDir_ = setEndDir(endPt_);
                        return;
                    }
                }
                startPt_ = GeoConvert.GetErrorPoint3d();
                endPt_ = GeoConvert.GetErrorPoint3d();
                return;
            }
        }

        /// <summary>
        /// Same start/end cancelling idea as SetStartEndPts, but it uses exact Point3d equality
        /// through List.Contains and the unrounded points, with no tolerance. The do-while repeats
        /// passes until exactly one start remains.
        /// </summary>
        private Point3d getStartPt()
        {
            if (DuctSections_.Count == 0)
            {
                return GeoConvert.GetErrorPoint3d();
            }
            else if (DuctSections_.Count == 1)
            {
                return DuctSections_[0].StartPoint;
            }
            else if (DuctSections_.Count > 1)
            {
                List<Point3d> lPtStart = new List<Point3d>();
                List<Point3d> lPtEnd = new List<Point3d>();
                foreach (DuctPart dp in DuctSections_)
                {
                    lPtStart.Add(dp.StartPoint);
                    lPtEnd.Add(dp.EndPoint);
                }

                do
                {
                    for (int i = lPtStart.Count - 1; i > -1; i--)
                    {
                        if (lPtEnd.Contains(lPtStart[i]))
                        {
                            lPtEnd.RemoveAt(lPtEnd.IndexOf(lPtStart[i]));
                            lPtStart.RemoveAt(i);
                        }
                    }
                }
                while (lPtStart.Count != 1);

                return (lPtStart[0]);
            }
            return (GeoConvert.GetErrorPoint3d());
        }
        /// <summary>
        /// Mirror of getStartPt using a single pass: ends that equal some start are removed, and
        /// the first remaining end is returned.
        /// </summary>
        private Point3d getEndPt()
        {
            if (DuctSections_.Count == 0)
            {
                return GeoConvert.GetErrorPoint3d();
            }
            else if (DuctSections_.Count == 1)
            {
                return DuctSections_[0].EndPoint;
            }
            else if (DuctSections_.Count > 1)
            {
                List<Point3d> lPtStart = new List<Point3d>();
                List<Point3d> lPtEnd = new List<Point3d>();
                foreach (DuctPart dp in DuctSections_)
                {
                    lPtStart.Add(dp.StartPoint);
                    lPtEnd.Add(dp.EndPoint);
                }

                for (int i = lPtEnd.Count - 1; i > -1; i--)
                {
                    if (lPtStart.Contains(lPtEnd[i]))
                    {
                        lPtStart.RemoveAt(lPtStart.IndexOf(lPtEnd[i]));
                        lPtEnd.RemoveAt(i);
                    }
                }

                return (lPtEnd[0]);
            }
            return (GeoConvert.GetErrorPoint3d());
        }

        private Vector3d setStartDir(Point3d ptStart)
        {
            // Stays the zero vector if no section's rounded start matches the point; when several
            // match, the last one in the list wins.
            Vector3d dir = new Vector3d();
            foreach (DuctPart duct in DuctSections_)
            {
                if (ModGeom.PointIsOnSegment(ptStart, duct.StartRounded))
                {
                    dir = duct.Direction;
                }
            }
            return dir;
        }
        private Vector3d setEndDir(Point3d ptEnd)
        {
            Vector3d dir = new Vector3d();
            foreach (DuctPart duct in DuctSections_)
            {
                if (ModGeom.PointIsOnSegment(ptEnd, duct.EndRounded))
                {
                    // Negated so that endDir_ keeps the same convention as SetStartEndPts,
                    // pointing back into the run from its end.
                    dir = duct.Direction.Negate();
                }
            }
            return dir;
        }

        /// <summary>
        /// This method was created to fix no start/end pt for runs, attempting to make ductparts collinear to run.
        /// </summary>
        public void StackDuctsInRun()
        {
            // Needs startPt_ from SetStartEndPts: the chain is seeded with the first section whose
            // rounded start ModGeom.PointIsOnSegment accepts against startPt_. If no section
            // matches, the list is left unchanged.
            if (DuctSections_.Count == 0 || DuctSections_.Count == 1)
            {
                return;
            }

            List<DuctPart> dpTemp = new List<DuctPart>();

            int index = -1;
            foreach (DuctPart dp in DuctSections_)
            {
                index++;
                if (ModGeom.PointIsOnSegment(dp.StartRounded, startPt_))
                {
                    dpTemp.Add(dp); break;
                }
            }
            if (dpTemp.Count > 0)
            {
                DuctSections_.RemoveAt(index);
            }
            else
            {
                return;
            }
            double tolerance = 2;
            if (ModDim.GetUnits(this) != (int)UnitsValue.Inches)
            {
                tolerance = tolerance * UnitAndScaleUtils.GetUnitkFactor(UnitsValue.Inches, (UnitsValue)ModDim.GetUnits(this));
            }
            int before;
            int after;
            // Each pass scans the remaining sections backwards against the last part chained so
            // far, and passes repeat while one of them removed something. An exact duplicate of
            // that part is dropped. A part whose start or end touches its end is appended. A part
            // whose start touches its start is flipped with SwitchThetaAndRho and then appended.
            do
            {
                before = DuctSections_.Count;
                for (int i = DuctSections_.Count - 1; i > -1 && DuctSections_.Count > 0; i--)
                {
                    if (dpTemp[dpTemp.Count - 1].StartPoint.IsEqualTo(DuctSections_[i].StartPoint) &&
                        dpTemp[dpTemp.Count - 1].EndPoint.IsEqualTo(DuctSections_[i].EndPoint))
                    {
                        //Need to make sure that any Liner is recorded if duct part collinearity is determined.
                        if (ModDuctRun.IsLinerPart(DuctSections_[i]) && !ModDuctRun.IsLinerPart(dpTemp[dpTemp.Count - 1]))
                        {
                            ModDuctRun.SetLiner(dpTemp, dpTemp.Count - 1, DuctSections_[i]);
                        }
                        DuctSections_.RemoveAt(i);
                    }
                    else if (ModGeom.distanceOfPoints(dpTemp[dpTemp.Count - 1].EndRounded, DuctSections_[i].StartRounded) < tolerance)
                    {
                        dpTemp.Add(DuctSections_[i]);
                        DuctSections_.RemoveAt(i);
                    }
                    else if (ModGeom.distanceOfPoints(dpTemp[dpTemp.Count - 1].EndRounded,
                        DuctSections_[i].EndRounded) < tolerance)
                    {
                        dpTemp.Add(DuctSections_[i]);
                        DuctSections_.RemoveAt(i);
                    }
                    else if (ModGeom.distanceOfPoints(dpTemp[dpTemp.Count - 1].StartRounded,
                        DuctSections_[i].StartRounded) < tolerance)
                    {
                        DuctPart.SwitchThetaAndRho(DuctSections_[i]);
                        dpTemp.Add(DuctSections_[i]);
                        DuctSections_.RemoveAt(i);
                    }
                    // Once a single section is left, it is appended to the chain without any
                    // geometric test.
                    if (DuctSections_.Count == 1)
                    {
                        dpTemp.Add(DuctSections_[0]);
                        DuctSections_.RemoveAt(0);
                    }
                }
                if (DuctSections_.Count <= 0)
                {
                    break;
                }
                after = DuctSections_.Count;
            }
            while (after < before);
            // Sections that never joined the chain stay at the front of the list, and the chained
            // parts follow in chain order.
            DuctSections_.AddRange(dpTemp);
            dpTemp.Clear();
        }

        static public IComparer<DuctRun> SortWidthAscending
        {
            get { return new sortWidthAscendingHelper(); }
        }
        static public IComparer<DuctRun> SortWidthDescending
        {
            get { return new sortWidthDescendingHelper(); }
        }

        /// <summary>
        /// Compares by ModRun.GetWidth rather than the Width property, so the natural order is
        /// ascending width.
        /// </summary>
        public int CompareTo(DuctRun other)
        {
            double retVal = ModRun.GetWidth(this);
            return retVal.CompareTo(ModRun.GetWidth(other));
        }

        private sealed class sortWidthAscendingHelper : IComparer<DuctRun>
        {
            /// <summary>
            /// Returns 1, -1 or 0 as x is wider, narrower or equal; equal widths give 0, so an
            /// unstable sort such as List.Sort may reorder them.
            /// </summary>
            public int Compare(DuctRun x, DuctRun y)
            {
                if (ModRun.GetWidth(x) > ModRun.GetWidth(y))
                {
                    return (1);
                }
                else if (ModRun.GetWidth(x) < ModRun.GetWidth(y))
                {
                    return (-1);
                }
                else
                {
                    return (0);
                }
            }
        }

        private sealed class sortWidthDescendingHelper : IComparer<DuctRun>
        {
            /// <summary>
            /// Reverse of the ascending comparer, so the widest runs sort first.
            /// </summary>
            public int Compare(DuctRun x, DuctRun y)
            {
                if (ModRun.GetWidth(x) > ModRun.GetWidth(y))
                {
                    return (-1);
                }
                else if (ModRun.GetWidth(x) < ModRun.GetWidth(y))
                {
                    return (1);
                }
                else
                {
                    return (0);
                }
            }
        }
    }
}
