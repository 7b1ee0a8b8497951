/*
 * Represents a load group as a tree-structured entity with no fields of its own; serialisation
 * only renames the base element to "loadgroup".
 */
using valtaZo.PAMS.DataAccess.Sync;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// A Leica load group entity.
    /// </summary>
    public sealed class LoadGroup : TreeStructuredEntityBase
    {
        #region Information

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);
            xelm.Name = "loadgroup";
        }
        #endregion
    }
}
