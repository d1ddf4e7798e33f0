// Stand-in for Autodesk.Navisworks.Api.Point3D and Color.
using System.Globalization;

namespace Autodesk.Navisworks.Api
{
    public partial class Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
    }

    /// <summary>An RGB colour with components from 0 to 1.</summary>
    public partial class Color
    {
        public Color(double r, double g, double b)
        {
            R = r;
            G = g;
            B = b;
        }

        public double R { get; private set; }
        public double G { get; private set; }
        public double B { get; private set; }

        public static Color FromByteRGB(byte r, byte g, byte b)
        {
            return new Color(r / 255d, g / 255d, b / 255d);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGB({0},{1},{2})", (int)System.Math.Round(R * 255), (int)System.Math.Round(G * 255), (int)System.Math.Round(B * 255));
        }
    }
}
