// Stand-in for Autodesk.Navisworks.Api.Interop.ComApi (the COM interop types): the state and the rotation types.
namespace Autodesk.Navisworks.Api.Interop.ComApi
{
    public partial interface InwOpState10
    {
    }

    public partial interface InwLUnitVec3f
    {
        double data1 { get; }
        double data2 { get; }
        double data3 { get; }
    }

    /// <summary>A rotation as a unit axis and an angle in radians.</summary>
    public partial interface InwLRotation3f
    {
        double angle { get; }
        InwLUnitVec3f GetAxis();
    }
}
