/*
 * Three output modes: Standard 0, Extended 1, Minimal 2.
 */
namespace Support
{
    public enum OutputMode
    {
        Standard = 0,
        Extended = 1,
        Minimal = 2
    }
}
