using System.Collections.Generic;
using System.Data;
using Autodesk.AutoCAD.ApplicationServices;

namespace Hangers
{
	/// <summary>
	/// Per-run placement settings, with the members the built commands and forms use
	/// (ObjectData.cs, which holds the full class, needs hidden values and is not built).
	/// </summary>
	public sealed partial class PlacementOptions
	{
		public bool IsReady = true;
		public bool IsBusy;
		public Document ActiveDocument;
		public string TemplateName = "";
		public int Mode = 1;
		public bool useCustomLayer;
		public string customLayer = "";
		public bool saved;
		public List<int> selectedIds = new List<int>();
		public DataTable resultTable = new DataTable();
		/// <summary>The log the command writes its progress to.</summary>
		public ProgressLogger GetClicDataCMD;
	}
}
