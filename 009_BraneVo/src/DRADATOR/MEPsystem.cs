/*
 * Enumerates system categories numbered zero to ten, with NONE as the last value.
 */
namespace DRADATOR
{
    public enum MEPsystem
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
        HANGER = 9,
        NONE = 10,
    }
}
