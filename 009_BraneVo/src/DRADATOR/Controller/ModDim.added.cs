using Autodesk.AutoCAD.DatabaseServices;

namespace DRADATOR.Controller
{
	public static class ModDim
	{
		/// <summary>The drawing units (INSUNITS, as a UnitsValue number) of the working drawing the run is in.</summary>
		public static int GetUnits(object run) => (int)HostApplicationServices.WorkingDatabase.Insunits;
	}
}
