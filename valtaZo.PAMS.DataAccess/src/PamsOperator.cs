/*
 * Serializes an operator with only the base list attributes and the element name operator.
 */
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class PamsOperator : ListEntityBase
    {
        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            xelm.Name = "operator";
        }
    }
}
