/*
 * Wraps ChoiceKind, five generic options numbered 0 to 4, in a static class.
 */
namespace Support
{
    public static class Choices
    {
        public enum ChoiceKind
        {
            Option0 = 0,
            Option1 = 1,
            Option2 = 2,
            Option3 = 3,
            Option4 = 4
        }
    }
}
