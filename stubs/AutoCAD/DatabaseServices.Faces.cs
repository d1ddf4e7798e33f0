// Stand-in for Autodesk.AutoCAD.DatabaseServices.Face (the 3DFACE entity): its four corners (a triangle repeats its third).
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Face : Entity
    {
        private readonly Point3d[] vertices = new Point3d[4];
        public Face() { }
        public Face(Point3d p0, Point3d p1, Point3d p2, Point3d p3, bool edge0Visible, bool edge1Visible, bool edge2Visible, bool edge3Visible)
        {
            vertices = new[] { p0, p1, p2, p3 };
        }
        public Point3d GetVertexAt(short index) => vertices[index];
        internal override Point3d Anchor => vertices[0];
        public override void TransformBy(Matrix3d m)
        {
            for (int i = 0; i < 4; i++) vertices[i] = vertices[i].TransformBy(m);
        }
    }
}
