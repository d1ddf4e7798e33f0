using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
	public static class AttributeSaver
	{
		/// <summary>Marks the edited entity's graphics as changed so it is redrawn.</summary>
		public static void Save(Entity ent) => ent.RecordGraphicsModified(true);
	}
}
