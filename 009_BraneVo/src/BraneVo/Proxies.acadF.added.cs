using System.Collections.Generic;
using DRADATOR.Model;
using Hangers;

namespace BraneVo
{
	/// <summary>Sets the order point lists are sorted in (LocationPoint.CompareTo).</summary>
	internal static class CommandEchoSetter
	{
		public static void Set(InsulationKind mode) => LocationPoint.SortingBy = mode;
	}

	/// <summary>Sorts a point list by LocationPoint.CompareTo.</summary>
	internal static class SharedInstance316
	{
		public static void Process(List<LocationPoint> points) => points.Sort();
	}

	/// <summary>Reverses a point list: LocationPoint.CompareTo orders descending, this turns the sorted list ascending.</summary>
	internal static class SharedInstance392
	{
		public static void Process(List<LocationPoint> points) => points.Reverse();
	}
}
