using Autodesk.Navisworks.Api;
using System;
using System.IO;
using System.Linq;

namespace App.Singletons
{
    /// <summary>
    /// Base of the manager's points: a position in the model and the document units it was read in.
    /// </summary>
    public abstract class PointBase
    {
        /// <summary>
        /// Components x, y, z of Location; Location itself is a WPF Point3D built on each read.
        /// </summary>
        private double[] m_location = new double[3];
        private int m_internalUOM;

        public System.Windows.Media.Media3D.Point3D Location
            {
            get
                {
                return new System.Windows.Media.Media3D.Point3D(m_location[0], m_location[1], m_location[2]);
                }
            set
                {
                m_location[0] = value.X;
                m_location[1] = value.Y;
                m_location[2] = value.Z;
                }
            }

        /// <summary>
        /// The document's Units value, as an int.
        /// </summary>
        public int InternalUOM
            {
            get
                {
                return m_internalUOM;
                }
            set
                {
                m_internalUOM = value;
                }
            }

        /// <summary>
        /// A point is an item without children inside the points model (ModelFiles.PrimaryModelFile).
        /// </summary>
        public bool IsPointItem(ModelItem item)
            {
            if (item == null || item.Children.Any())
                {
                return false;
                }
            ModelItem root = item.AncestorsAndSelf.Last();
            return root.HasModel && string.Equals(Path.GetFileName(root.Model.FileName), ModelFiles.PrimaryModelFile, StringComparison.OrdinalIgnoreCase);
            }
    }
}
