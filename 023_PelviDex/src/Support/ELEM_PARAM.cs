namespace Support
{
    public enum PenetrationKind
    {
        /// <summary>
        /// NONE is last, so default(PenetrationKind) is DUCT, not NONE.
        /// </summary>
        DUCT, PIPE, SLEEVE, CHASE, ELEC, ESLEEVE, SPRINK, FSLEEVE, TRAPEZE, WALL, STRAP, Rod, WIRE, NONE,
    }
    public enum Phase { First, Second, Third, Fourth, }

    public enum Level2 { Alpha, Beta, Gamma, }
/// <summary>
/// Zero is declared last but has value 0, so default(Rank) is Zero.
/// </summary>
public enum Rank { One = 1, Two = 2, Three = 3, Four = 4, Zero = 0,}
}
