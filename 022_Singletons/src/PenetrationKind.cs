/*
 * Declares the kinds of penetration as a plain enum numbered from zero.
 */
namespace Singletons
{
        public enum PenetrationKind
        {
                DUCT,
                PIPE,
                SLEEVE,
                CHASE,
                ELEC,
                ESLEEVE,
                SPRINK,
                FSLEEVE,
                TRAPEZE,
                WALL,
                STRAP,
                ROD,
                WIRE,
                /// <summary>
                /// NONE takes the value 13, so the default value is DUCT.
                /// </summary>
                NONE
        }
}
