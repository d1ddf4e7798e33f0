namespace PipeSupportLayout
{
	/// <summary>The XML settings file kept for a drawing, named by the drawing's path.</summary>
	public sealed class XmlUtils
	{
		public readonly string FilePath;

		public XmlUtils(string path)
		{
			FilePath = path;
		}
	}
}
