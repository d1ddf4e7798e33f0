/*
 * Serializable holder for an item's display name, Urn string and ItemType.
 */
namespace JalreTec
{
    [System.Serializable]
    public class Item
    {
        public string DisplayName { get; set; }
        public string Urn { get; set; }
        public ItemType Type { get; set; }
    }
}
