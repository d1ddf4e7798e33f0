using System.Collections.Generic;
using System.Linq;

namespace Hangers
{
	/// <summary>The store as the control-point import (GTPS_ImportCtrlPts) uses it: the building designator,
	/// the import and label tolerances and the extents offset.</summary>
	public sealed partial class BlockDataReader
	{
		public const string BldgDesignatorKey = "BldgDesignator", ImportToleranceKey = "ImportTolerance", LabelToleranceKey = "LabelTolerance",
			ExtentsOffsetKey = "ExtentsOffset";

		public Dictionary<string, string> RegistrySettings = new Dictionary<string, string>();
		public Dictionary<string, double> RegistrySettingsDbl = new Dictionary<string, double>();
		public Dictionary<string, int> RegistryAtt = new Dictionary<string, int>();

		public Dictionary<string, string> GetRegistrySettings() => RegistrySettings = Pick(ReadSingles<string>(TextCode), BldgDesignatorKey);

		public Dictionary<string, double> GetRegistrySettingsDbl() =>
			RegistrySettingsDbl = Pick(ReadSingles<double>(RealCode), ImportToleranceKey, LabelToleranceKey);

		/// <summary>The stored extents offset, as a real.</summary>
		public Dictionary<string, double> GetRegistryAttDbl()
		{
			RegistryAtt = Pick(ReadSingles<int>(IntCode), ExtentsOffsetKey);
			return RegistryAtt.ToDictionary(kv => kv.Key, kv => (double)kv.Value);
		}

		public void SaveRegistrySettings() => WriteSingles(RegistrySettings, TextCode);
		public void SaveRegistrySettingsDbl() => WriteSingles(RegistrySettingsDbl, RealCode);
		public void SaveRegistryAtt() => WriteSingles(RegistryAtt, IntCode);
	}
}
