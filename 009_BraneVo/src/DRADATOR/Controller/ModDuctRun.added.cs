using System.Collections.Generic;
using DRADATOR.Model;

namespace DRADATOR.Controller
{
	public static class ModDuctRun
	{
		/// <summary>A part is a liner when its description or notes name one.</summary>
		public static bool IsLinerPart(DuctPart part) => Names(part.Desc_) || Names(part.Notes_) || Names(part.Description);

		public static void SetLinerPresent(DuctRun run, bool present) => run.LinerPresent = present;

		/// <summary>Records the liner on the part at that index: its notes take the liner's text.</summary>
		public static void SetLiner(List<DuctPart> parts, int index, DuctPart liner) =>
			parts[index].Notes_ = Names(liner.Desc_) ? liner.Desc_ : Names(liner.Notes_) ? liner.Notes_ : liner.Description;

		private static bool Names(string text) => text != null && text.ToUpperInvariant().Contains("LINER");
	}
}
