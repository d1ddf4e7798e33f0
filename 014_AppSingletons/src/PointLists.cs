/*
 * Shared bundle of point lists: all points, the selected ones, and names and ids to exclude,
 * matched without regard to case.
 */
using System;
using System.Collections.Generic;

namespace App.Singletons
{
    public sealed class PointLists
    {
        public List<PointItem> AllPoints = new List<PointItem>();
        public List<PointItem> SelectedPoints = new List<PointItem>();
        public HashSet<string> ExcludedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> ExcludedIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    }
}
