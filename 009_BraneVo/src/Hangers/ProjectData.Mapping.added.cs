namespace Hangers;

/// <summary>The drawing's mapping pairs, kept in its store: the auto-map pairs and the code-map pairs (under the code-map store's name).</summary>
public sealed partial class ProjectData
{
	public AutoMapItemCollection AutoMapItems => autoMapItems;

	public AutoMapItemCollection CodeMapItems { get; } = new AutoMapItemCollection();

	public void ReadMaps()
	{
		var store = new BlockDataReader(Document);
		autoMapItems.AddRange(store.ReadPairs(nameof(autoMapItems)));
		CodeMapItems.AddRange(store.ReadPairs(codeMapStoreFile));
	}

	public void SaveMaps()
	{
		var store = new BlockDataReader(Document);
		store.WritePairs(nameof(autoMapItems), autoMapItems);
		store.WritePairs(codeMapStoreFile, CodeMapItems);
	}
}
