using System.Collections.Generic;

namespace JalreTec
{
	/// <summary>One hanger of a bill of materials: its kind, rod and strap sizes and count; and the
	/// hanger type it is (name, serial, group and the type's parameters), with its spacing.</summary>
	public sealed class DuctHangerItem
	{
		public double RodSize;
		public double StrapsSpaceList;
		public int StrapsGaugeList;
		public double I;
		public int NoOfHanger;
		public string Type;
		public string Description;
		public string name;
		public string serial;
		public string group;
		public double Spacing;
		public Dictionary<string, string> Parameters = new Dictionary<string, string>();

		/// <summary>The value of a parameter of the hanger type; empty when the type has none of that name.</summary>
		public string GetParameterValue(string parameter) => Parameters.TryGetValue(parameter, out string v) ? v : "";
	}
}
