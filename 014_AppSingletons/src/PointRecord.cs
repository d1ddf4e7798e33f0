using Autodesk.Navisworks.Api;

namespace App.Singletons
{
    /// <summary>
    /// A point as read from a point file: id, description, position and type.
    /// </summary>
    public sealed class PointRecord
    {
        public string Id;
        public string Description;
        public Point3D Position;
        public string Type;
    }
}
