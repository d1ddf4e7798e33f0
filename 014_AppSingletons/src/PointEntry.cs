namespace App.Singletons
{
    /// <summary>
    /// One pending, modified, deleted, edited or filtered point change; its callers only keep it in lists.
    /// </summary>
    public sealed class PointEntry
    {
    }
}
