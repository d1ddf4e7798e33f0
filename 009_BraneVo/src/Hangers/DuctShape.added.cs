namespace Hangers
{
	/// <summary>The cross-section of a duct part; shUnknown until a reader or the object reports one.</summary>
	public enum DuctShape { shUnknown, shRectangular, shRound, shOval }
}
