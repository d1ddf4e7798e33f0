namespace Support
{
    /// <summary>
    /// Types of point; VALRELIOFilter tests DUCT, PIPE, WALL, ELEC and SLEEVE.
    /// </summary>
    public enum MepSystem
    {
        DUCT = 0,
        PIPE = 1,
        SLEEVE = 2,
        CHASE = 3,
        ELEC = 4,
        ESLEEVE = 5,
        SPRINK = 6,
        FSLEEVE = 7,
        WALL = 8,
        GENERIC = 9,
        HANGER = 10,
        NONE = 11
    }
}
