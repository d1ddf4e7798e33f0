namespace VALRELIO_Library
{
	/// <summary>Marks the assembly that carries the hanger spacing tables (DataTables/*.xml, embedded as
	/// "VALRELIO_Library.DataTables.&lt;name&gt;.xml").</summary>
	public sealed class ResTableClass
	{
	}
}
