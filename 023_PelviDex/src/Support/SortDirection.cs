/*
 * Two-way sort order: Ascending is 0, Descending is 1.
 */
namespace Support
{
    public enum SortDirection
    {
        Ascending = 0,
        Descending = 1
    }
}
