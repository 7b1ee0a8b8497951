namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Describes how latitude and longitude should be displayed.
/// </summary>
public enum LatitudeLongitudeDisplayMode
{
    /// <summary>
    /// Decimal degrees.
    /// </summary>
    DecimalDegrees,

    /// <summary>
    /// Degrees, minutes, seconds.
    /// </summary>
    DegreesMinutesSeconds
}
