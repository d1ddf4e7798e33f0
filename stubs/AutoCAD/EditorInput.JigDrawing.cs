// Stand-in for Autodesk.AutoCAD.EditorInput.JigPromptPointOptions.AllowNone and the line and circle
// calls of Autodesk.AutoCAD.GraphicsInterface.WorldGeometry (kept so the drawn frame can be read back).
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class JigPromptPointOptions
    {
        /// <summary>Whether Enter is accepted (the NullResponseAccepted input control).</summary>
        public bool AllowNone
        {
            get => (UserInputControls & UserInputControls.NullResponseAccepted) != 0;
            set => UserInputControls = value ? UserInputControls | UserInputControls.NullResponseAccepted : UserInputControls & ~UserInputControls.NullResponseAccepted;
        }
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public partial class WorldGeometry
    {
        public List<Point3d[]> Lines { get; } = new List<Point3d[]>();
        public List<Point3d> Circles { get; } = new List<Point3d>();
        public bool Line(Point3d start, Point3d end) { Lines.Add(new[] { start, end }); return true; }
        public bool Circle(Point3d center, double radius, Vector3d normal) { Circles.Add(center); return true; }
    }
}
