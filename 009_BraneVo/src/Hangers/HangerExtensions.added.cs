using HangerTablesLib;

namespace Hangers
{
	public static class HangerExtensions
	{
		/// <summary>Holds a real-valued setting of the section until the drawing's store saves it.</summary>
		public static void AddDoubleSetting(string section, string key, double value) => HangerSettings.Put(section, key, value);
	}
}
