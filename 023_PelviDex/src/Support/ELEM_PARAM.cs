namespace Support
{
    public enum PenetrationKind
    {
        /// <summary>
        /// NONE is last, so default(PenetrationKind) is DUCT, not NONE.
        /// </summary>
        DUCT, PIPE, SLEEVE, CHASE, ELEC, ESLEEVE, SPRINK, FSLEEVE, TRAPEZE, WALL, STRAP, Rod, WIRE, NONE,
    }
    public enum Phase { Round, Second, Third, Fourth, }

    public enum Level2 { PointNumber, Type, Gamma, }
/// <summary>
/// Feet is declared last but has value 0, so default(Rank) is Feet.
/// </summary>
public enum Rank { LL = 1, UL = 2, LR = 3, UR = 4, Feet = 0,}
}
