using Autodesk.AutoCAD.DatabaseServices;

namespace DRADATOR.Controller
{
	public static class UnitAndScaleUtils
	{
		/// <summary>The factor that turns a length in one unit into the other.</summary>
		public static double GetUnitkFactor(UnitsValue from, UnitsValue to) => UnitsConverter.GetConversionFactor(from, to);
	}
}
