using System.Collections.Generic;

namespace Hangers
{
    /// <summary>
    /// Collection of hanger spacing objects.
    /// </summary>
    public sealed class HangerList : List<HangerSpacing> { }
}
