/*
 * Declares enumerations: a set of service categories with fixed numeric values, and three option
 * sets of three to five members numbered from zero.
 */
namespace Singletons
{
    public enum ServiceKind
    {
        DUCT = 0,
        PIPE = 1,
        SLEEVE = 2,
        CHASE = 3,
        ELEC = 4,
        ESLEEVE = 5,
        SPRINK = 6,
        FSLEEVE = 7,
        TRAPEZE = 8,
        WALL = 9,
        STRAP = 10,
        Rod = 11,
        WIRE = 12,
        /// <summary>
        /// NONE has no explicit value, so it takes the one after WIRE, which is 13.
        /// </summary>
        NONE,
    }

    public enum OptionSetOne
    {
        First,
        Second,
        Third,
        Fourth
    }
    public enum OptionSetTwo
    {
        First,
        Second,
        Third
    }
    public enum OptionSetThree
    {
        First,
        Second,
        Third,
        Fourth,
        Fifth
    }
}
