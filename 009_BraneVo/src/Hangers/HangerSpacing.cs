namespace Hangers
{
    /// <summary>
    /// Spacing values for one hanger entry in the table; both default to 0, which callers dividing
    /// by the spacing must not use as is.
    /// </summary>
    public sealed class HangerSpacing : HangerSpec
    {
        private double primarySpacing;
        private double secondarySpacing;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public HangerSpacing()
        {
            primarySpacing = 0d;
            secondarySpacing = 0d;
        }

        /// <summary>
        /// Gets and sets the value of PrimarySpacing
        /// </summary>
        public double PrimarySpacing{ get { return this.primarySpacing; } set { this.primarySpacing = value; } }

        /// <summary>
        /// Gets and sets the value of SecondarySpacing
        /// </summary>
        public double SecondarySpacing{ get { return this.secondarySpacing; } set { this.secondarySpacing = value; } }

    }
}
