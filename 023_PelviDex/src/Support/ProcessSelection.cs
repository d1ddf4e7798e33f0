/*
 * Two plain data structs: a named WPF Point3D position with a comment, and label affixes with a
 * separator.
 */
using System.Windows.Media.Media3D;

namespace Support
{
    public struct PointRecord
    {
        public string Name;
        public Point3D Position;
        public string Comment;
    }

    public struct LabelRecord
    {
        public string Prefix;
        public string Suffix;
        public string Separator;
    }
}
