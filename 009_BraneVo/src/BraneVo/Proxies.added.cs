using Autodesk.AutoCAD.DatabaseServices;
using DRADATOR.Model;
using Hangers;
using System.Collections.Generic;

namespace BraneVo
{
	internal static class Builder
	{
		public static LocationPoint BuildLocationPoint() => new LocationPoint();
		public static BuildingControlPoint BuildBuildingControlPointEmpty() => new BuildingControlPoint();
	}

	/// <summary>The add-in's own state: the active space and the folder last used.</summary>
	internal sealed class This
	{
		public static readonly This Obj = new This();
		public ObjectId ActiveSpace => ActiveSpaceReader.Read(ActiveDocumentProvider.Get());
		public string GetLastFolderPath() => WELCOME.WELCOME.Settings.TryGetValue("LastFolder", out string folder) ? folder : "";
	}
}

namespace BraneVo
{
	/// <summary>The selection options GTPS_AddCADmepPts sets (as APL_ConvertFacesToLines sets them by name).</summary>
	internal static class AllowNoneSetter { public static void Set(Autodesk.AutoCAD.EditorInput.PromptSelectionOptions o, bool value) => o.AllowDuplicates = value; }
	internal static class AllowSelectSetter { public static void Set(Autodesk.AutoCAD.EditorInput.PromptSelectionOptions o, bool value) => o.AllowSubSelections = value; }
}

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
