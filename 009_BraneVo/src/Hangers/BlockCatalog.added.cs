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

		/// <summary>Whether the object is a reference to one of the catalogue's hanger blocks (by its dynamic block's name).</summary>
		public bool isHangerBlock(ObjectId id)
		{
			using (Transaction t = id.Database.TransactionManager.StartTransaction())
			{
				bool found = false;
				if (t.GetObject(id, OpenMode.ForRead) is BlockReference br)
				{
					string name = ((BlockTableRecord)t.GetObject(br.DynamicBlockTableRecord, OpenMode.ForRead)).Name;
					found = Templates.Any(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
				}
				t.Commit();
				return found;
			}
		}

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
