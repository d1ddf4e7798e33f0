/*
 * Defines three empty bill-of-materials table schemas, for straps, rods and wire; each constructor
 * only adds typed columns, so callers fill rows whose values match these column names and types.
 */
using System.Data;

namespace PipeSupportLayout;

public sealed class StrapBomTable : DataTable
{
    public StrapBomTable()
    {
        // Columns.Add appends in order, so any positional row array must follow width, gauge,
        // support width, quantity, description, part number.
        DataColumn dtcWidth = Columns.Add("Strap Width", typeof(double));
        DataColumn dtcGauge = Columns.Add("Strap Gauge", typeof(int));
        DataColumn dtcSize = Columns.Add("Support Width", typeof(double));
        DataColumn dtcQty = Columns.Add("Quantity", typeof(int));
        DataColumn dtcDesc = Columns.Add("Description", typeof(string));
        DataColumn dtcPart = Columns.Add("Part Number", typeof(string));
    }
}

public sealed class RodBomTable : DataTable
{
    public RodBomTable()
    {
        // Rod rows carry a double rod size instead of a strap gauge.
        DataColumn dtcSize = Columns.Add("Rod Size", typeof(double));
        DataColumn dtcSupportSize = Columns.Add("Support Width", typeof(double));
        DataColumn dtcQty = Columns.Add("Quantity", typeof(int));
        DataColumn dtcDesc = Columns.Add("Description", typeof(string));
        DataColumn dtcPart = Columns.Add("Part Number", typeof(string));
    }
}
public sealed class WireBomTable : DataTable
{
    public WireBomTable()
    {
        // Wire rows key on an integer gauge and carry no width.
        DataColumn dtcGauge = Columns.Add("Wire Gauge", typeof(int));
        DataColumn dtcQty = Columns.Add("Quantity", typeof(int));
        DataColumn dtcDesc = Columns.Add("Description", typeof(string));
        DataColumn dtcPart = Columns.Add("Part Number", typeof(string));
    }
}
