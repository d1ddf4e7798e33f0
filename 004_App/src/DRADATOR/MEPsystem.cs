/*
 * Names system categories such as ducts, pipes, sleeves and hangers, plus NONE.
 */
namespace DRADATOR
{
    public enum MEPsystem { DUCT, PIPE, SLEEVE, CHASE, ELEC, ESLEEVE, SPRINK, FSLEEVE, WALL, HANGER, NONE}
}
