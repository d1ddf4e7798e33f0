// Stand-in for Autodesk.AutoCAD.Colors: an ACI colour index.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByColor = 194, ByAci = 195, None = 200 }

    public partial class Color
    {
        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        private Color(ColorMethod m, short index) { ColorMethod = m; ColorIndex = index; }
        public static Color FromColorIndex(ColorMethod m, short index) => new Color(m, index);
        public override string ToString() => ColorIndex.ToString();
    }
}
