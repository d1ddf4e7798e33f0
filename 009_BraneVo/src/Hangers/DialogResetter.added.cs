namespace Hangers
{
	public static class DialogResetter
	{
		/// <summary>Lets pending window messages (a closing menu or dialog) finish before the next dialog opens.</summary>
		public static void Reset() => System.Windows.Forms.Application.DoEvents();
	}
}
