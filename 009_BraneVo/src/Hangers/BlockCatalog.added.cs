using System;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
	internal sealed partial class BlockCatalog
	{
		public int TotalSelected() => Templates.Sum(t => t.BlockRefs.Count);

		/// <summary>
		/// Sets the height properties of each selected hanger block: the block's elevation (its Z)
		/// less the fixed parts of the template's HeightFormula ("@HEIGHT" stands for the elevation).
		/// </summary>
		public void EditHeights(Document doc)
		{
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				foreach (BlockTemplate template in Templates)
				{
					double fixedParts = (template.HeightFormula ?? "").Split(',')
						.Where(p => p.Trim() != "@HEIGHT")
						.Sum(p => double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0);
					foreach (BlockReference blk in template.BlockRefs)
					{
						var br = (BlockReference)t.GetObject(blk.ObjectId, OpenMode.ForWrite);
						double height = br.Position.Z - fixedParts;
						foreach (DynamicBlockReferenceProperty p in br.DynamicBlockReferenceProperties)
						{
							if (!p.ReadOnly && template.HeightKeys.Contains(p.PropertyName.ToUpperInvariant()))
							{
								p.Value = height;
							}
						}
					}
				}
				t.Commit();
			}
		}
	}
}
