/*
 * Pairs placement settings with a block data reader for one point; each entry starts unselected
 * and not hidden.
 */
namespace Hangers;

public sealed partial class PointEntry
{
	public PlacementOptions settings;

	public bool isSelected;

	public bool isHidden;

	public PointEntry(PlacementOptions systemView, BlockDataReader reader)
	{
		settings = systemView;
		blockData = reader;
		isSelected = false;
		isHidden = false;
	}
}
