namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;

    [EntityCollectionViewSource(null, "ListItemName")]
    [EfClass(typeof(PAMS_DND_PredefinedOperatorMessageETEntity), typeof(PredefinedOperatorMessageEx)), DataAccessView(typeof(EntityView))]
    public class PredefinedOperatorMessage : ListEntityBase
    {
        #region Public properties

        #endregion Public properties
    }
}
