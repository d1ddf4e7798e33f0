using Autodesk.AutoCAD.DatabaseServices;
using MepObjects;

namespace Hangers
{
	/// <summary>The drawing data of a QuickPen pipe: size text, drawn diameter, layer and system code.</summary>
	public sealed class PipeSpecRecord
	{
		public string Size_format_dwg = "";
		public double DwgDia;
		public string LayerName = "";
		public string SysCode = "";

		public void Rxload_Dxfs_MpPipeDrawData(ObjectId id)
		{
			using (Transaction tr = id.Database.TransactionManager.StartOpenCloseTransaction())
			{
				if (!(tr.GetObject(id, OpenMode.ForRead) is MepPart pipe)) return;
				Size_format_dwg = pipe.SizeText;
				DwgDia = pipe.Diameter;
				LayerName = pipe.Layer;
				SysCode = pipe.SystemCode;
			}
		}
	}
}
