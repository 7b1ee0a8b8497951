/*
 * Declares no members of its own; all state and copy behavior come from ListEntityBase.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;

    public class PredefinedOperatorMessage : ListEntityBase
    {
        #region Public properties

        #endregion Public properties
    }
}
