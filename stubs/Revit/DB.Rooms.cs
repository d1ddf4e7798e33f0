// Stand-in for the Revit API the room and model-line point commands use: a room's boundary
// (SpatialElement.GetBoundarySegments, kept as the room's loops of segments) and a curve's end
// parameters and tessellation (a line: its two ends).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class SpatialElementBoundaryOptions { }

    public partial class BoundarySegment
    {
        private readonly Curve curve;
        public BoundarySegment(Curve curve) { this.curve = curve; }
        public Curve GetCurve() => curve;
    }

    public partial class SpatialElement
    {
        /// <summary>The boundary loops of the element, each a list of segments.</summary>
        public IList<IList<BoundarySegment>> Boundary { get; } = new List<IList<BoundarySegment>>();
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) => Boundary;
    }

    public abstract partial class Curve
    {
        /// <summary>The parameter at an end: 0 at the start, the length at the end.</summary>
        public double GetEndParameter(int i) => i == 0 ? 0 : Length;
        public IList<XYZ> Tessellate() => new List<XYZ> { p0, p1 };
    }
}
