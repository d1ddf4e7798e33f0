// Stand-in for Autodesk.AutoCAD.DatabaseServices.Entity.GetObjectSnapPoints and ObjectSnapModes:
// the end snaps of curves (a polyline's vertices, a curve's start and end) on the in-memory drawing.
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum ObjectSnapModes { ModeEnd = 1, ModeMid = 2, ModeCenter = 4, ModeNode = 8, ModeQuad = 16, ModeIns = 64 }

    public partial class Entity
    {
        /// <summary>Adds the entity's snap points of that mode: ModeEnd gives a polyline's vertices or a
        /// curve's ends, ModeMid a curve's midpoint, ModeNode a point's position; other modes add nothing.</summary>
        public void GetObjectSnapPoints(ObjectSnapModes snapMode, int gsSelectionMark, Point3d pickPoint, Point3d lastPoint,
            Matrix3d viewTransform, Point3dCollection snapPoints, IntegerCollection geometryIds)
        {
            if (snapMode == ObjectSnapModes.ModeEnd && this is VertexPolyline vp)
            {
                foreach (Point3d p in vp.VertexPoints) snapPoints.Add(p);
            }
            else if (snapMode == ObjectSnapModes.ModeEnd && this is Curve c)
            {
                snapPoints.Add(c.StartPoint);
                snapPoints.Add(c.EndPoint);
            }
            else if (snapMode == ObjectSnapModes.ModeMid && this is Curve m)
            {
                snapPoints.Add(m.GetPointAtDist(m.Length / 2));
            }
            else if (snapMode == ObjectSnapModes.ModeNode && this is DBPoint d)
            {
                snapPoints.Add(d.Position);
            }
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class LayerTableRecord
    {
        public string Description { get; set; } = "";
    }
}
