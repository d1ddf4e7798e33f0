// Stand-in for Autodesk.AutoCAD.Colors: an ACI colour index.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByColor = 194, ByAci = 195, None = 200 }

    public partial class Color
    {
        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public Color() : this(ColorMethod.ByLayer, 256) { }
        private Color(ColorMethod m, short index) { ColorMethod = m; ColorIndex = index; }
        private Color(byte r, byte g, byte b) { ColorMethod = ColorMethod.ByColor; ColorIndex = -1; Red = r; Green = g; Blue = b; }
        public static Color FromColorIndex(ColorMethod m, short index) => new Color(m, index);
        public static Color FromRgb(byte red, byte green, byte blue) => new Color(red, green, blue);
        public EntityColor EntityColor => ColorMethod == ColorMethod.ByColor ? new EntityColor(Red, Green, Blue) : new EntityColor(ColorMethod, ColorIndex);
        public override string ToString() => ColorMethod == ColorMethod.ByColor ? Red + "," + Green + "," + Blue : ColorIndex.ToString();
    }

    public partial struct EntityColor
    {
        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public EntityColor(byte red, byte green, byte blue) { ColorMethod = ColorMethod.ByColor; ColorIndex = -1; Red = red; Green = green; Blue = blue; }
        public EntityColor(ColorMethod method, short index) { ColorMethod = method; ColorIndex = index; Red = Green = Blue = 0; }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>AutoCAD's colour picker: a modal dialog whose chosen colour is a true colour.</summary>
    public partial class ColorDialog
    {
        public Colors.Color Color { get; set; } = new Colors.Color();
        public System.Windows.Forms.DialogResult ShowDialog()
        {
            using (var d = new System.Windows.Forms.ColorDialog())
            {
                System.Windows.Forms.DialogResult r = d.ShowDialog();
                if (r == System.Windows.Forms.DialogResult.OK) Color = Colors.Color.FromRgb(d.Color.R, d.Color.G, d.Color.B);
                return r;
            }
        }
    }
}
