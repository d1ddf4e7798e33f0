using System.Collections.Generic;

namespace Hangers
{
	/// <summary>The project's auto-map entries: a drawing name (layer or block) and the point code it maps to.</summary>
	public sealed class AutoMapItemCollection : List<KeyValuePair<string, string>>
	{
	}
}
