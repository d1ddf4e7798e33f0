namespace GTP_Library
{
	/// <summary>Marks the assembly that carries the duct hanger tables (DataTables/SMACNA *.xml, embedded as
	/// "GTP_Library.DataTables.SMACNA &lt;name&gt;.xml").</summary>
	public sealed class ResTableClass
	{
	}
}
