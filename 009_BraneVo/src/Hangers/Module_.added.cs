using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using DRADATOR.Model;

namespace Hangers
{
	public static class Module_
	{
		public static class ObjectRef
		{
			/// <summary>The location points among the picked objects (control points only when not lpOnly).</summary>
			public static List<LocationPoint> GetLocationPointsFromSelection(ObjectId[] ids, bool lpOnly)
			{
				Document doc = Application.DocumentManager.MdiActiveDocument;
				var points = new List<LocationPoint>();
				foreach (ObjectId id in ids)
				{
					var lp = new LocationPoint();
					if (id.ObjectClass?.DxfName == "INSERT" && lp.CreateLocationPointFromBlk(id, doc, lpOnly))
					{
						points.Add(lp);
					}
				}
				return points;
			}
		}
	}
}
