using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using MepObjects;

namespace GTP_Entity
{
	/// <summary>Collects the text and real values an object files out, in filing order (none for an
	/// object that is not an MEP object).</summary>
	public sealed class EntFiler
	{
		public List<string> entStrings = new List<string>();
		public FiledDoubles entDoubles = new FiledDoubles();

		public static EntFiler Create => new EntFiler();

		public void CollectFilePlanData(Entity ent)
		{
			entStrings.Clear();
			entDoubles.Clear();
			if (ent is MepPart part)
			{
				entStrings.AddRange(part.FiledStrings);
				entDoubles.AddRange(part.FiledDoubles);
			}
		}

		/// <summary>The filed real values.</summary>
		public sealed class FiledDoubles : List<double>
		{
			public double GetVal(int index) => this[index];
		}
	}
}
