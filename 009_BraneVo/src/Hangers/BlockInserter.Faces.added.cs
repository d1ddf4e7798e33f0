using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Hangers
{
	/// <summary>The face conversions of GTPS_ConvFace2Poly and APL_ConvertFacesToLines.</summary>
	public static partial class BlockInserter
	{
		/// <summary>Queues a command line for the drawing.</summary>
		public static void Convert(string command, Document doc) => doc.SendStringToExecute(command, true, false, false);

		/// <summary>Every 3D face of the drawing.</summary>
		public static ObjectIdCollection GetAllFaces(Document doc)
		{
			PromptSelectionResult r = doc.Editor.SelectAll(new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "3DFACE") }));
			return r.Status == PromptStatus.OK ? new ObjectIdCollection(r.Value.GetObjectIds()) : new ObjectIdCollection();
		}

		/// <summary>Replaces the faces by lines along their edges, on each face's layer and in its space; an edge
		/// that faces share is drawn once.</summary>
		public static void ConvertFaceGroupsToLines(Document doc, ObjectIdCollection faces)
		{
			var drawn = new List<Point3d[]>();
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				foreach (ObjectId id in faces)
				{
					var face = (Face)t.GetObject(id, OpenMode.ForWrite);
					var space = (BlockTableRecord)t.GetObject(face.OwnerId, OpenMode.ForWrite);
					for (short i = 0; i < 4; i++)
					{
						Point3d a = face.GetVertexAt(i), b = face.GetVertexAt((short)((i + 1) % 4));
						if (a.IsEqualTo(b) || drawn.Any(e => e[0].IsEqualTo(a) && e[1].IsEqualTo(b) || e[0].IsEqualTo(b) && e[1].IsEqualTo(a)))
							continue;
						drawn.Add(new[] { a, b });
						var line = new Line(a, b) { Layer = face.Layer };
						space.AppendEntity(line);
						t.AddNewlyCreatedDBObject(line, true);
					}
					face.Erase();
				}
				t.Commit();
			}
		}
	}
}
