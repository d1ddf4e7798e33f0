namespace DRADATOR.Model
{
	/// <summary>A location point as GTPS_AddCADmepPts places it: the values it hands the marker insert, in the
	/// order of LocationPointInserter.InsertLocationPoint (block/layer, number text, description, system).</summary>
	public partial class LocationPoint
	{
		public string BlockName => LocationPointName;
		public string Description => Name;
		public string ClassName => PointDesc;
		public string LayerName => SystemDesc;
		public double Rotation { get => RotValue; set => RotValue = value; }

		public Autodesk.AutoCAD.Geometry.Point3d getInsPt() => Location;
		public double getBlockRotation() => RotValue;
		public double getPointNumber() => PointNumber;
		public void setPointNumber(double number) => PointNumber = number;
	}
}
