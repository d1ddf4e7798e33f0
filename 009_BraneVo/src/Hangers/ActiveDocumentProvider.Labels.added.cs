namespace Hangers
{
	public static partial class ActiveDocumentProvider
	{
		/// <summary>The label settings of the current session.</summary>
		public static LabelSettings GetCurrent() => new LabelSettings();
	}
}
