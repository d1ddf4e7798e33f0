using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace DRADATOR.ModelRev
{
    /// <summary>
    /// The point elements of the document or of the active view: layout points, with or without the
    /// control points.
    /// </summary>
    public static class ElementUtils
    {
        public static List<Element> GetElements(Document doc, bool curViewOnly, bool withControlPoints)
        {
            List<Element> points = LocationPointRev.GetBlocks(doc, withControlPoints, curViewOnly);
            if (withControlPoints)
                points.AddRange(BuildingControlPoint.GetBlocks(doc, curViewOnly));
            return points;
        }
    }

    /// <summary>
    /// Window handles as dialog owners.
    /// </summary>
    public static class WinUtils
    {
        public static System.Windows.Forms.IWin32Window IWin32Window(IntPtr handle) => new PelviDex.Utils.RevWindowHandle(handle);
    }
}
