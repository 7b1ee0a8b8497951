/*
 * Declares nothing of its own; all settings and behavior come from MapOverlaySettingsBase.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;

    public class PositionFixTypeMapOverlaySettings : MapOverlaySettingsBase
    {
        #region Fields
        #endregion

        #region New

        #endregion new

        #region Constructor

        #endregion Constructor

        #region Methods
        #endregion Methods
    }
}
