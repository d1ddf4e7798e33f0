/*
 * Groups pipe parts into one run, works out where the run starts and ends, and puts its parts into
 * chain order. Parts are added to PipeSections_ by callers. SetStartEndPts then fixes the run's
 * end points and directions by pairing part ends that lie within PartGap of each other.
 * StackPipesInRun relies on that start point to rebuild the list as a connected chain. IsParallel
 * and IsConnected test whether a candidate part belongs with the run, and CompareTo and the two
 * comparers sort runs by Width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace DRADATOR.Model
{
    public class PipeRun : IComparable<PipeRun>
    {
        private bool roundPart_;
        /// <summary>
        /// Public and mutable: StackPipesInRun reorders it in place, and SetStartEndPts sets
        /// IsCombined_ on its parts.
        /// </summary>
        public List<PipePart> PipeSections_ = new List<PipePart>();
        private bool rodRequired_;
        private bool trapezeHanger_;
        private int measurement_;
        private Point3d startPt_;
        private Point3d endPt_;
        private double width_;
        /// <summary>
        /// Cache for the start and end directions. SetStartEndPts writes them, but the StartDir and
        /// EndDir getters overwrite them on every read.
        /// </summary>
        private Vector3d startDir_;
        private Vector3d endDir_;
        /// <summary>
        /// Kept in inches. Each method that uses it scales a local copy into the drawing units, and
        /// this field is never changed.
        /// </summary>
        private double partGap_;

        public PipeRun()
        {
            startPt_ = new Point3d();
            endPt_ = new Point3d();
            width_ = 0;
            measurement_ = 0;
            rodRequired_ = false;
            partGap_ = 0;
        }

        public bool RoundPart
        {
            get { return roundPart_; }
            set { roundPart_ = value; }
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

        public int Measurement
        {
            get { return measurement_; }
            set { measurement_ = value; }
        }

        public Point3d StartPt
        {
            get { return startPt_; }
            set { startPt_ = value; }
        }

        public Point3d EndPt
        {
            get { return endPt_; }
            set { endPt_ = value; }
        }

        public double Width
        {
            get { return width_; }
            set { width_ = value; }
        }

        public Vector3d StartDir
        {
            get
            {
                // Recomputed from the current StartPt and EndPt on each read, so a direction set
                // by SetStartEndPts is replaced by the straight start-to-end unit vector.
                Vector3d startDir = new Vector3d(endPt_.X - startPt_.X, endPt_.Y - startPt_.Y, endPt_.Z - startPt_.Z);
                this.startDir_ = startDir.GetNormal();
                return startDir_;
            }
        }

        public Vector3d EndDir
        {
            get
            {
                // The reverse of StartDir: it points from the end back toward the start.
                Vector3d endDir = new Vector3d(startPt_.X - endPt_.X, startPt_.Y - endPt_.Y, startPt_.Z - endPt_.Z);
                this.endDir_ = endDir.GetNormal();
                return endDir_;
            }
        }

        public double PartGap
        {
            get { return partGap_; }
            set { partGap_ = value; }
        }

        public bool IsParallel(PipePart part)
        {
            // An empty run accepts any part, so the first part can always seed a run.
            if (PipeSections_.Count == 0) 
            {
                return true;
            }

            // It is enough for the part to be parallel to any one section; it need not match all
            // of them.
            foreach(PipePart pipe in PipeSections_)
            {
                Vector3d vector = pipe.Direction;
                if (vector.IsParallelTo(part.Direction))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsConnected(PipePart basePart)
        {
            double partGap = partGap_;

            // A units value other than 1 scales the inch gap into the drawing unit. For example, a
            // 0.5 inch gap in millimetres becomes 0.5 × 25.4 = 12.7.
            if (Controller.ModDim.GetUnits(this) != 1) 
            {
                partGap *= UnitsConverter.GetConversionFactor(UnitsValue.Inches, (UnitsValue)Controller.ModDim.GetUnits(this));
            }
            
            // Each section's four end pairings are tried in a fixed order, measured in 2D only.
            // Only the first pairing within the gap is examined. If its end-point test fails, the
            // later pairings for that section are skipped and the next section is tried.
            foreach (PipePart pipe in PipeSections_)
            {
                if (new LineSegment2d(basePart.EndPoint2d, pipe.StartPoint2d).Length < partGap)
                {
                    // A part that shares an end point with the run's current StartPt or EndPt is
                    // not reported as connected through this pairing.
                    if ((StartPt != basePart.StartPoint) && (StartPt != basePart.EndPoint)
                        && (EndPt != basePart.StartPoint) && (EndPt != basePart.EndPoint))
                    {
                        return true;
                    }
                }
                else if (new LineSegment2d(basePart.StartPoint2d, pipe.StartPoint2d).Length < partGap)
                {
                    if ((StartPt != basePart.StartPoint) && (StartPt != basePart.EndPoint)
                        && (EndPt != basePart.StartPoint) && (EndPt != basePart.EndPoint))
                    {
                        return true;
                    }
                }
                else if (new LineSegment2d(basePart.EndPoint2d, pipe.EndPoint2d).Length < partGap)
                {
                    if ((StartPt != basePart.StartPoint) && (StartPt != basePart.EndPoint)
                        && (EndPt != basePart.StartPoint) && (EndPt != basePart.EndPoint))
                    {
                        return true;
                    }
                }
                else if (new LineSegment2d(basePart.StartPoint2d, pipe.EndPoint2d).Length < partGap)
                {
                    if ((StartPt != basePart.StartPoint) && (StartPt != basePart.EndPoint)
                        && (EndPt != basePart.StartPoint) && (EndPt != basePart.EndPoint))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Must run before StackPipesInRun, which looks up the section whose rounded start equals
        /// the start point set here.
        /// </summary>
        public void SetStartEndPts()
        {
            double partGap = partGap_;

            if (Controller.ModDim.GetUnits(this) != 1)
            {
                partGap *= UnitsConverter.GetConversionFactor(
                    UnitsValue.Inches, (UnitsValue)Controller.ModDim.GetUnits(this));
            }

            // An empty run gets origin points and keeps its previous cached directions.
            if (PipeSections_.Count == 0)
            {
                startPt_ = new Point3d();
                endPt_ = new Point3d();
            }
            else if (PipeSections_.Count == 1)
            {
                startPt_ = PipeSections_[0].StartPoint;
                startDir_ = PipeSections_[0].Direction.GetNormal();
                endPt_ = PipeSections_[0].EndPoint;
                endDir_ = (PipeSections_[0].Direction.GetNormal()).Negate();
            }
            else if (PipeSections_.Count > 1) 
            {
                List<Point3d> pt1PointList = new List<Point3d>();
                List<Point3d> pt2PointList = new List<Point3d>();

                // Walks the sections backwards, so index 0 of both point lists holds the last
                // section's ends. Each earlier section that is parallel to the section after it is
                // flagged IsCombined_.
                for (int j = PipeSections_.Count - 1; j >= 0; j--) 
                { 
                    PipePart i = PipeSections_[j];
                    
                    if (j > 0)
                    {
                        if (PipeSections_[j - 1].Direction.IsParallelTo(i.Direction))
                        {
                            PipeSections_[j - 1].IsCombined_ = true;
                        }
                    }

                    pt1PointList.Add(i.StartRounded);
                    pt2PointList.Add(i.EndRounded);
                }

                // Cancels each start point against the first end point within the gap. Example: A
                // (0,0)->(10,0) and B (10,0)->(10,5). B's start pairs with A's end, which leaves
                // A's start (0,0) and B's end (10,5) as the run's ends. With a gap of 0 nothing
                // pairs, because the test is strictly less than.
                for (int k = pt1PointList.Count - 1; k > -1; k--) 
                {
                    for (int m = pt2PointList.Count - 1; m > -1; m--) 
                    {
                        if (new LineSegment3d(pt2PointList[m], pt1PointList[k]).Length < partGap)
                        {
                            pt2PointList.RemoveAt(m);
                            pt1PointList.RemoveAt(k);
                            break;
                        }
                    }
                }

                // When every end has been paired, as in a closed loop, the run falls back to
                // origin points.
                if ((pt1PointList.Count > 0) && (pt2PointList.Count > 0)) 
                {
                    // When several points are left unpaired, index 0 wins, which is the one from
                    // the latest section in PipeSections_.
                    startPt_ = pt1PointList[0];
                    pt1PointList.Clear();
                    endPt_ = pt2PointList[0];
                    pt2PointList.Clear();

                    startDir_ = setStartDir(startPt_);
                    endDir_ = setEndDir(endPt_);
                }
                else 
                {
                    startPt_ = new Point3d();
                    endPt_ = new Point3d();
                }
            }
        }

        /// <summary>
        /// Uses exact, unrounded point equality rather than the gap. Any start point that equals an
        /// end point is cancelled, and the start point left over is taken as the run start.
        /// </summary>
        private Point3d getStartPt()
        {
            if (PipeSections_.Count == 0)
            {
                return new Point3d();
            }
            else if (PipeSections_.Count == 1)
            {
                return PipeSections_[0].StartPoint;
            }
            else if (PipeSections_.Count > 1)
            {
                List<Point3d> allPoints = new List<Point3d>();
                List<Point3d> removedPoints = new List<Point3d>();

                foreach(PipePart pipe in PipeSections_)
                {
                    allPoints.Add(pipe.StartPoint);
                    removedPoints.Add(pipe.EndPoint);
                }
                // Each pass removes matched start points together with one equal end point each,
                // so repeated end points are used only once.
                do
                {
                    for (int i = allPoints.Count - 1; i > -1; i--)
                    {
                        if (removedPoints.Contains(allPoints[i]))
                        {
                            removedPoints.RemoveAt(removedPoints.IndexOf(allPoints[i]));
                            allPoints.RemoveAt(i);
                        }
                    }
                }
                while (allPoints.Count != 1);

                return allPoints[0];
            }
            return new Point3d();
        }

        /// <summary>
        /// Mirrors getStartPt from the end side in a single pass. It returns the first end point
        /// that no start point cancelled.
        /// </summary>
        private Point3d getEndPt()
        {
            if (PipeSections_.Count == 0)
            {
                return new Point3d();
            }
            else if (PipeSections_.Count == 1)
            {
                return PipeSections_[0].EndPoint;
            }
            else if (PipeSections_.Count > 1)
            {
                List<Point3d> allPoints = new List<Point3d>();
                List<Point3d> removedPoints = new List<Point3d>();

                foreach (PipePart pipe in PipeSections_)
                {
                    allPoints.Add(pipe.StartPoint);
                    removedPoints.Add(pipe.EndPoint);
                }

                for (int i = removedPoints.Count - 1; i > -1; i--)
                {
                    if (allPoints.Contains(removedPoints[i]))
                    {
                        allPoints.RemoveAt(allPoints.IndexOf(removedPoints[i]));
                        removedPoints.RemoveAt(i);
                    }
                }

                return removedPoints[0];
            }
            return new Point3d();
        }

        /// <summary>
        /// Matches the rounded start exactly. The loop does not stop at a match, so if several
        /// sections match, the last one wins. It returns the zero vector if none match.
        /// </summary>
        private Vector3d setStartDir(Point3d ptStart)
        {
            Vector3d vector = new Vector3d();

            foreach (PipePart iPipePart in PipeSections_)
            {
                if (ptStart.Equals(iPipePart.StartRounded))
                {
                    vector = iPipePart.Direction;
                }
            }

            return vector;
        }

        /// <summary>
        /// Negated so the end direction points back into the run, the same way as the EndDir
        /// getter.
        /// </summary>
        private Vector3d setEndDir(Point3d ptEnd)
        {
            Vector3d vector = new Vector3d();

            foreach (PipePart iPipePart in PipeSections_)
            {
                if (ptEnd.Equals(iPipePart.EndRounded))
                {
                    vector = iPipePart.Direction.Negate();
                }
            }

            return vector;
        }

        /// <summary>
        /// Rebuilds PipeSections_ in chain order from the section whose rounded start equals
        /// startPt_. Unchained sections are kept in front of the chain.
        /// </summary>
        public void StackPipesInRun()
        {
            if ((PipeSections_.Count == 0) || (PipeSections_.Count == 1))
            {
                return;
            }
            else
            {
                List<PipePart> newRunPart = new List<PipePart>();

                int startIndex = -1;

                foreach (PipePart pipePart2 in PipeSections_)
                {
                    startIndex++;
                    if (pipePart2.StartRounded.Equals(startPt_))
                    {
                        newRunPart.Add(pipePart2);
                        break;
                    }
                }

                // If no section starts exactly at startPt_, the list is left untouched.
                if (newRunPart.Count > 0)
                {
                    this.PipeSections_.RemoveAt(startIndex);
                }
                else
                {
                    return;
                }

                double partGap = partGap_;

                if (Controller.ModDim.GetUnits(this) != 1)
                {
                    partGap *= UnitsConverter.GetConversionFactor(UnitsValue.Inches, (UnitsValue)Controller.ModDim.GetUnits(this));
                }

                int num;
                // Repeats whole passes until a pass removes nothing, because a section skipped
                // early may join once a later section is appended.
                do
                {
                    num = PipeSections_.Count;
                    for (int pipeIndex = PipeSections_.Count - 1; pipeIndex > -1 && PipeSections_.Count > 0; pipeIndex--)
                    {
                        // The last element of newRunPart changes as sections are appended, so
                        // later indices in the same pass are tested against the newest link.
                        using (LineSegment3d lineSegment3d = new LineSegment3d(newRunPart[newRunPart.Count - 1].EndRounded, PipeSections_[pipeIndex].StartRounded))
                        {
                            using (LineSegment3d lineSegment3d2 = new LineSegment3d(newRunPart[newRunPart.Count - 1].EndRounded, PipeSections_[pipeIndex].EndRounded))
                            {
                                using (LineSegment3d lineSegment3d3 = new LineSegment3d(newRunPart[newRunPart.Count - 1].StartRounded, PipeSections_[pipeIndex].StartRounded))
                                {
                                    using (LineSegment3d lineSegment3d4 = new LineSegment3d(newRunPart[newRunPart.Count - 1].StartRounded, PipeSections_[pipeIndex].EndRounded))
                                    {
                                        // A part joins the ordered list when any of its ends lies
                                        // within the gap of either end of the last part taken.
                                        if (lineSegment3d.Length < partGap || (lineSegment3d2.Length < partGap || (lineSegment3d3.Length < partGap || lineSegment3d4.Length < partGap)))
                                        {
                                            newRunPart.Add(PipeSections_[pipeIndex]);
                                            PipeSections_.RemoveAt(pipeIndex);
                                        }
                                    }
                                }
                            }
                        }
                        // A lone remaining section is appended without any distance check.
                        if (this.PipeSections_.Count == 1)
                        {
                            newRunPart.Add(this.PipeSections_[0]);
                            this.PipeSections_.RemoveAt(0);
                        }
                    }
                    if (PipeSections_.Count <= 0)
                    {
                        break;
                    }
                }
                while (PipeSections_.Count < num);
                
                // Any sections that never came within the gap stay in PipeSections_ ahead of the
                // ordered chain.
                PipeSections_.AddRange(newRunPart);
                newRunPart.Clear();
            }
        }

        /// <summary>
        /// Returns a new comparer on every access, ordering runs from narrowest to widest.
        /// </summary>
        public static IComparer<PipeRun> SortWidthAscending
        {
            get
            {
                return new sortWidthAscendingHelper();
            }
        }

        public static IComparer<PipeRun> SortWidthDescending
        {
            get
            {
                return new sortWidthDescendingHelper();
            }
        }

        /// <summary>
        /// Gives the same ascending order as SortWidthAscending. other must not be null, or the
        /// Width access throws.
        /// </summary>
        public int CompareTo(PipeRun other)
        {
            double width = this.Width;
            return width.CompareTo(other.Width);
        }

        private sealed class sortWidthAscendingHelper : IComparer<PipeRun>
        {
            public int Compare(PipeRun x, PipeRun y)
            {
                if (x.Width > y.Width)
                {
                    return 1;
                }
                if (x.Width < y.Width)
                {
                    return -1;
                }
                return 0;
            }
        }

        private sealed class sortWidthDescendingHelper : IComparer<PipeRun>
        {
            /// <summary>
            /// Swaps the comparison signs of the ascending helper so the widest run sorts first.
            /// Equal widths return 0.
            /// </summary>
            public int Compare(PipeRun x, PipeRun y)
            {
                if (x.Width < y.Width)
                {
                    return 1;
                }
                if (x.Width > y.Width)
                {
                    return -1;
                }
                return 0;
            }
        }
    }
}
