namespace Support
{
    /// <summary>
    /// The requests of the external event, 0 through 8.
    /// </summary>
    public enum GridSlot
    {
        None = 0,
        SetDeviations = 1,
        ClearDeviations = 2,
        AddDrawingServers = 3,
        ClearDrawingServers = 4,
        ClearAndAddServers = 5,
        ZoomToCoordinate = 6,
        PlacePointWithFence = 7,
        ExportJob = 8
    }
}
