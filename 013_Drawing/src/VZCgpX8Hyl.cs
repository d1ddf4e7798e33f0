/*
 * Declares a four-value mode enumeration and an internal contract for AutoCAD shapes with start
 * and end points, measurements, a closed flag and a label.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Drawing
{
    public enum OperationMode { First, Second, Third, Fourth }
    internal interface IMeasuredShape
    {
        Point3d StartPoint
        {
            get; set;
        }
        Point3d EndPoint
        {
            get; set;
        }
        /// <summary>
        /// Callers can set the endpoints but only read these measurements.
        /// </summary>
        double Width
        {
            get;
        }
        double Height
        {
            get;
        }
        double Depth
        {
            get;
        }
        double Radius
        {
            get;
        }
        double Length
        {
            get;
        }
        bool IsClosed
        {
            get;
        }
        string Label
        {
            get; set;
        }
    }
}
