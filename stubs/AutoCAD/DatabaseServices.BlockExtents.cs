// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): a block reference's extents.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class BlockReference
    {
        /// <summary>The box around the block's parts as this reference places them; its position when the block is empty.</summary>
        public override Extents3d GeometricExtents
        {
            get
            {
                var parts = new DBObjectCollection();
                Explode(parts);
                Extents3d? box = null;
                foreach (DBObject o in parts)
                {
                    if (!(o is Entity e)) continue;
                    Extents3d x = e.GeometricExtents;
                    if (box == null) box = x;
                    else { Extents3d b = box.Value; b.AddPoint(x.MinPoint); b.AddPoint(x.MaxPoint); box = b; }
                }
                return box ?? new Extents3d(Position, Position);
            }
        }
    }
}
