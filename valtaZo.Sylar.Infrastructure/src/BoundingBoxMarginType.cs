namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Used to determine whether adding or subtracting a margin from a box should expand or shrink it.
    /// </summary>
    public enum BoundingBoxMarginType
    {
        /// <summary>
        /// The Margin will be treated as an Absolute value, the units will
        /// be determined by the Spatial Reference System used.
        /// </summary>
        Absolute,
        /// <summary>
        /// The Margin will be treated as a Relative/Proportional value.
        /// </summary>
        Relative
    }
}
