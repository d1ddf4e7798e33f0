/*
 * Declares enums for slot load state, load phase and priority.
 */
namespace Singletons
{
        public enum SlotState
        {
                Idle,
                Loading,
                Ready,
                Failed
        }
        public enum LoadPhase
        {
                Start,
                Middle,
                End
        }
        public enum Priority
        {
                High = 1,
                Normal,
                Low,
                Lowest,
                /// <summary>
                /// The explicit zero makes None the default value, though it is listed last.
                /// </summary>
                None = 0
        }
}
