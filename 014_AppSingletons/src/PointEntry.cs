namespace App.Singletons
{
    /// <summary>
    /// One point a dialog or an operation names: the point, and its id and contractor as edited.
    /// </summary>
    public sealed class PointEntry
    {
        public PointItem Point;
        public string Pid;
        public string Contractor;
    }
}
