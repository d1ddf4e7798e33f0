/*
 * Represents one model point layered on PointBase. It links to a Navisworks ModelItem and adds a
 * point id, contractor, display color, shape and state for modified, selected, deleted and
 * native-match. The constructor records the active document's units. LocationNative converts the
 * inherited WPF location to and from the Navisworks point type.
 */
using Autodesk.Navisworks.Api;
using System.ComponentModel;

namespace App.Singletons
{
    public sealed partial class PointItem : PointBase
    {
        private ModelItem m_modelItem;
        private string m_pid;
        private string m_contractor = "";
        /// <summary>
        /// Color here is the Navisworks API color, not the System.Drawing one; new points start
        /// pure red.
        /// </summary>
        private Color m_color = Color.FromByteRGB(255, 0, 0);
        /// <summary>
        /// Held as an int rather than a bool, so it can hold more than two values.
        /// </summary>
        private int m_isModified;
        private bool m_selected;
        private bool m_deleted;
        private bool m_hasNativeMatch;
        private int m_shape;

        public PointItem()
            {
            // Needs an open active document; the units enum is stored as its integer value.
            InternalUOM = (int)Autodesk.Navisworks.Api.Application.ActiveDocument.Units;
            }

        public event PropertyChangedEventHandler PropertyChanged;

        public Point3D LocationNative
            {
            get
                {
                // Each read builds a new Navisworks point from the inherited WPF Location, so the
                // result is a copy, not a view of Location.
                System.Windows.Media.Media3D.Point3D location = Location;
                return new Point3D(location.X, location.Y, location.Z);
                }
            set
                {
                // Writing replaces Location with a new WPF point that has the same coordinates.
                Location = new System.Windows.Media.Media3D.Point3D(value.X, value.Y, value.Z);
                }
            }

        public ModelItem MItem
            {
            get
                {
                return m_modelItem;
                }
            set
                {
                m_modelItem = value;
                }
            }

        public string Pid
            {
            get
                {
                return m_pid;
                }
            set
                {
                m_pid = value;
                }
            }

        public string Contractor
            {
            get
                {
                return m_contractor;
                }
            set
                {
                m_contractor = value;
                }
            }

        public Color PColor
            {
            get
                {
                return m_color;
                }
            set
                {
                m_color = value;
                }
            }

        public int IsModified
            {
            get
                {
                return m_isModified;
                }
            set
                {
                m_isModified = value;
                }
            }

        public bool Selected
            {
            get
                {
                return m_selected;
                }
            set
                {
                m_selected = value;
                }
            }

        public bool Deleted
            {
            get
                {
                return m_deleted;
                }
            set
                {
                m_deleted = value;
                }
            }

        public bool HasNativeMatch
            {
            get
                {
                return m_hasNativeMatch;
                }
            set
                {
                m_hasNativeMatch = value;
                }
            }

        public string LocalMatch
            {
            get
                {
                // Text form of HasNativeMatch, giving "True" or "False".
                return m_hasNativeMatch.ToString();
                }
            }

        public int Shape
            {
            get
                {
                return m_shape;
                }
            set
                {
                m_shape = value;
                }
            }
    }
}
