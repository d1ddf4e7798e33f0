using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using DRADATOR.Model;
using Hangers;
using MepObjects;

namespace BraneVo
{
	/// <summary>
	/// The Fabrication (CADmep) item positions of the drawing as location points: the ends of each item
	/// (MAPS_SOLID) are its positioning points; a hanger item (service code HANGER) gives its position.
	/// Each point carries its item's number and, as its rotation, the item's direction in plan.
	/// </summary>
	public sealed class PositionMarker
	{
		public List<LocationPoint> locationData = new List<LocationPoint>();
		private readonly Dictionary<LocationPoint, long> itemOf = new Dictionary<LocationPoint, long>();

		/// <summary>Reads the items given by their handles (hex), or every item when null: mark 0 their
		/// positioning points, 1 the hangers' positions, 2 both.</summary>
		public void configureData(List<string> handles, int mark)
		{
			Document doc = ActiveDocumentProvider.Get();
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				foreach (ObjectId id in (BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead))
				{
					if (!(t.GetObject(id, OpenMode.ForRead) is Maps_Solid item) || handles != null && !handles.Contains(id.Handle.Value.ToString("X")))
						continue;
					bool hanger = string.Equals(item.SystemCode, "HANGER", StringComparison.OrdinalIgnoreCase);
					if (hanger ? mark == 0 : mark == 1)
						continue;
					double rotation = Math.Atan2(item.EndPoint.Y - item.StartPoint.Y, item.EndPoint.X - item.StartPoint.X);
					foreach (var at in hanger ? new[] { item.StartPoint } : new[] { item.StartPoint, item.EndPoint })
					{
						var lp = new LocationPoint(at) { PointNumber = item.ItemNumber, RotValue = rotation };
						locationData.Add(lp);
						itemOf[lp] = id.Handle.Value;
					}
				}
				t.Commit();
			}
		}

		/// <summary>Keeps of each item only its highest (elevation 1) or lowest (2) points; 0 keeps all.
		/// Hangers (mark 1) have one point each and stay.</summary>
		public void filterByElevationType(int mark, int elevation)
		{
			if (elevation == 0 || mark == 1)
				return;
			locationData = locationData.GroupBy(lp => itemOf[lp]).SelectMany(g =>
			{
				double z = elevation == 1 ? g.Max(lp => lp.Elevation) : g.Min(lp => lp.Elevation);
				return g.Where(lp => lp.Elevation == z);
			}).ToList();
		}
	}
}
