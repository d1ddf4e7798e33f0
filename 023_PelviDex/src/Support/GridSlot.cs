namespace Support
{
    /// <summary>
    /// Eight numbered slot values, 0 through 7.
    /// </summary>
    public enum GridSlot
    {
        Slot0 = 0,
        Slot1 = 1,
        Slot2 = 2,
        Slot3 = 3,
        Slot4 = 4,
        Slot5 = 5,
        Slot6 = 6,
        Slot7 = 7
    }
}
