namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Represents how the measured height relates to the location given.
    /// </summary>
    public enum HeightModes
    {
        /// <summary>
        /// The height mode is not specified.
        /// </summary>
        Unspecified = 0,

        /// <summary>
        /// The height measurement is specific.
        /// </summary>
        Specific,

        /// <summary>
        /// The height is not specific.
        /// </summary>
        LessThanOrEqual
    }
}
