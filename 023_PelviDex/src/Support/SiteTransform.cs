/*
 * Holds a mapping between site and model coordinates as a WPF Matrix3D together with a scale,
 * scale vector, normal and origin. It is built either from a Revit ProjectLocation or from a
 * Transform, and Kind records which of the two was used.
 */
using Autodesk.Revit.DB;
using System.Windows.Media.Media3D;

namespace Support
{
    public sealed partial class SiteTransform
    {
        private SortDirection kind;
        private Matrix3D matrix;
        private double scale;
        /// <summary>
        /// Starting values: unit scale on each axis, a normal along +Z and a zero origin.
        /// </summary>
        private Vector3D scaleVector = new Vector3D(1, 1, 1);
        private Vector3D normal = new Vector3D(0, 0, 1);
        private Vector3D origin = new Vector3D(0, 0, 0);

        public SiteTransform(ProjectLocation location)
        {
            if (location != null)
            {
                // Ascending marks a transform built from a project location; with a null argument
                // Initialize is not called and every field keeps its starting value.
                kind = SortDirection.Ascending;
                Initialize(location);
            }
        }

        public SiteTransform(Transform trans)
        {
            if (trans != null)
            {
                // Descending marks a transform built from a Revit Transform.
                kind = SortDirection.Descending;
                Initialize(trans);
            }
        }

        public SortDirection Kind
        {
            get
            {
                return kind; 
            }
        }
        public Matrix3D Matrix
        {
            get
            {
                return matrix; 
            }
        }
        public Vector3D ScaleVector
        {
            get
            {
                return scaleVector; 
            }
        }
        public Vector3D Normal
        {
            get
            {
                return normal; 
            }
        }
        public Vector3D Origin
        {
            get
            {
                return origin; 
            }
        }
        public double Scale
        {
            get
            {
                return scale;
            }
        }
    }
}
