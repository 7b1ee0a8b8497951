namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// The vendor identifier
/// </summary>
public enum VendorId : byte
{
    /// <summary>
    /// Reserved.
    /// </summary>
    Reserved = 0x00,

    /// <summary>
    /// valtaZo.
    /// </summary>
    valtaZo = 0x01,

    /// <summary>
    /// CAT.
    /// </summary>
    CAT = 0x02,

    /// <summary>
    /// Hitachi.
    /// </summary>
    Hitachi = 0x03,

    /// <summary>
    /// valtaZo without database.
    /// </summary>
    valtaZoNoDB = 0x04,

    /// <summary>
    /// Bucyrus.
    /// </summary>
    Bucyrus = 0x05,

    /// <summary>
    /// Terex.
    /// </summary>
    Terex = 0x06,

    /// <summary>
    /// Komatsu.
    /// </summary>
    Komatsu = 0x07,

    /// <summary>
    /// Isuzu.
    /// </summary>
    Isuzu = 0x08,

    /// <summary>
    /// MACK.
    /// </summary>
    MACK = 0x09,

    /// <summary>
    /// Toyota.
    /// </summary>
    Toyota = 0x0A,

    /// <summary>
    /// Unknown.
    /// </summary>
    Unknown = 0xFF
}
