using Autodesk.AutoCAD.DatabaseServices;

namespace DRADATORVar.DRADATOR
{
	public static class EntityUtils
	{
		/// <summary>The entity's extended data of one registered application (its 1001 entry first), or null.</summary>
		public static ResultBuffer GetEntRData(Entity ent, string appName) => ent.GetXDataForApplication(appName);
	}
}
