using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
	/// <summary>The hanger-block BOM (GTPS_HangerBlockBom): the selected blocks of each template counted by their style values.</summary>
	internal sealed partial class BlockCatalog
	{
		private readonly List<List<List<string>>> quantities = new List<List<List<string>>>();

		/// <summary>Counts each template's selected blocks by the values of its style properties: one row
		/// (block name, style values, count) per distinct set of values.</summary>
		public void CountQuantity(Document doc)
		{
			quantities.Clear();
			foreach (BlockTemplate template in Templates)
			{
				quantities.Add(template.BlockRefs
					.Select(br => template.StyleKeys.Select(k => br.DynamicBlockReferenceProperties.Cast<DynamicBlockReferenceProperty>()
						.Where(p => p.PropertyName.ToUpperInvariant() == k).Select(p => p.Value?.ToString()).FirstOrDefault() ?? "").ToList())
					.GroupBy(values => string.Join("\t", values))
					.Select(g => new List<string> { template.Name }.Concat(g.First()).Concat(new[] { g.Count().ToString() }).ToList())
					.ToList());
			}
		}

		/// <summary>The rows CountQuantity made, one list per template.</summary>
		public List<List<List<string>>> ReportOn() => quantities;
	}
}
