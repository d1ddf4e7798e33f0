/*
 * Stores a rotation as four doubles in x, y, z, w order. It can be built from raw components, from
 * a Navisworks COM axis-angle rotation, or from a WPF 3D matrix. Length gives the norm of all four
 * values, and VectorLength gives the norm of the x, y, z part alone.
 */
using System;
using System.Windows.Media.Media3D;
using Autodesk.Navisworks.Api.Interop.ComApi;

namespace App.Singletons
{
    internal sealed class RotationQuaternion
    {
        private double[] m_values = new double[4];

        public RotationQuaternion(double x, double y, double z, double w)
            {
            m_values[0] = x;
            m_values[1] = y;
            m_values[2] = z;
            m_values[3] = w;
            }

        public RotationQuaternion(InwLRotation3f rotation)
            {
            // Axis-angle to quaternion: the axis is scaled by sin(angle/2) and w is cos(angle/2).
            // For example, a half turn of pi about the unit z axis gives (0, 0, 1, 0).
            double angle = rotation.angle;
            InwLUnitVec3f axis = rotation.GetAxis();
            double sin = Math.Sin(angle / 2d);
            m_values[0] = axis.data1 * sin;
            m_values[1] = axis.data2 * sin;
            m_values[2] = axis.data3 * sin;
            m_values[3] = Math.Cos(angle / 2d);
            }

        /// <summary>
        /// Uses the trace formula w = √(1+trace)/2 when the trace is positive; otherwise the
        /// component for the largest diagonal element is computed first.
        /// </summary>
        public RotationQuaternion(Matrix3D matrix)
            {
            double trace = matrix.M11 + matrix.M22 + matrix.M33;
            // For the identity matrix the trace is 3, so w = √4 / 2 = 1 and x, y, z are all zero.
            if (trace > 0d)
                {
                m_values[3] = Math.Sqrt(1d + trace) / 2d;
                double divisor = 4d * m_values[3];
                m_values[0] = (matrix.M32 - matrix.M23) / divisor;
                m_values[1] = (matrix.M13 - matrix.M31) / divisor;
                m_values[2] = (matrix.M21 - matrix.M12) / divisor;
                }
            else if (matrix.M11 > matrix.M22 && matrix.M11 > matrix.M33)
                {
                // Chosen when M11 is the largest diagonal entry, which keeps the root well above
                // zero. A half turn about x (M11 = 1, M22 = M33 = -1) gives divisor 4, x = 1 and
                // the other components 0.
                double divisor = 2d * Math.Sqrt(1d + matrix.M11 - matrix.M22 - matrix.M33);
                m_values[0] = divisor / 4d;
                m_values[1] = (matrix.M12 + matrix.M21) / divisor;
                m_values[2] = (matrix.M13 + matrix.M31) / divisor;
                m_values[3] = (matrix.M32 - matrix.M23) / divisor;
                }
            else if (matrix.M22 > matrix.M33)
                {
                // Same scheme, led by y, when M22 is the largest of the remaining entries.
                double divisor = 2d * Math.Sqrt(1d + matrix.M22 - matrix.M11 - matrix.M33);
                m_values[0] = (matrix.M12 + matrix.M21) / divisor;
                m_values[1] = divisor / 4d;
                m_values[2] = (matrix.M23 + matrix.M32) / divisor;
                m_values[3] = (matrix.M13 - matrix.M31) / divisor;
                }
            else
                {
                // Remaining case, led by z; it is also reached when M22 equals M33 and neither is
                // below M11.
                double divisor = 2d * Math.Sqrt(1d + matrix.M33 - matrix.M11 - matrix.M22);
                m_values[0] = (matrix.M13 + matrix.M31) / divisor;
                m_values[1] = (matrix.M23 + matrix.M32) / divisor;
                m_values[2] = divisor / 4d;
                m_values[3] = (matrix.M21 - matrix.M12) / divisor;
                }
            }

        public double Length
            {
            get
                {
                // Norm of all four components; it is about 1 for a quaternion built from a unit
                // axis or from a pure rotation matrix.
                return Math.Sqrt(m_values[0] * m_values[0] + m_values[1] * m_values[1] + m_values[2] * m_values[2] + m_values[3] * m_values[3]);
                }
            }

        private double VectorLength
            {
            get
                {
                // Norm of x, y, z only, which equals |sin(angle/2)| for a quaternion built from a
                // unit axis; it is 1 for the half turn above.
                return Math.Sqrt(m_values[0] * m_values[0] + m_values[1] * m_values[1] + m_values[2] * m_values[2]);
                }
            }
    }
}
