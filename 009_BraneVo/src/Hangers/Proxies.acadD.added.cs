using System;
using Autodesk.AutoCAD.Geometry;

namespace Hangers
{
	/// <summary>One-line proxies of DrawingEntity's span: the distance between two points, rounded to two places like the entity's rounded points.</summary>
	internal static class SharedInstance020 { public static double Measure(Point3d a, Point3d b) => a.DistanceTo(b); }
	internal static class DistanceRounding { public static double Round(double value) => Math.Round(value, 2); }
}
