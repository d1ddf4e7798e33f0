/*
 * Carries export settings: a list of labels, on or off flags, and a rectangle bounded by MinX and
 * MinY to MaxX and MaxY.
 */
using System.Collections.Generic;

namespace App.Singletons
{
    public sealed class ExportOptions
    {
        public List<string> Labels = new List<string>();
        public bool IncludeNames;
        public bool IncludeDates;
        public bool IncludeCoords;
        public bool IncludeDeleted;
        public bool Flatten;
        public double MinX;
        public double MinY;
        public double MaxX;
        public double MaxY;
    }
}
