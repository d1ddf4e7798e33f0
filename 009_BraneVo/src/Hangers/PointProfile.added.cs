namespace Hangers
{
	/// <summary>
	/// Display and placement values of one kind of point, with the members the built files use
	/// (ObjectData.cs, which holds the full class, needs hidden values and is not built). A new
	/// profile repeats once at scale 1.0 with size 22.0.
	/// </summary>
	public sealed class PointProfile : HangerSpec
	{
		public int Repeat { get; set; } = 1;
		public double Scale { get; set; } = 1.0;
		public double Size { get; set; } = 22.0;
	}
}
