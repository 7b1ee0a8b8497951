using valtaZo.PAMS.DataAccess.Sync;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// A predefined message that operators can send to remote devices.
    /// </summary>
    public sealed class PredefinedTextMessage : ListEntityBase
    {
        #region Information 

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);
            xelm.Name = "predefinedtxt";
        } 

        #endregion
    }
}
