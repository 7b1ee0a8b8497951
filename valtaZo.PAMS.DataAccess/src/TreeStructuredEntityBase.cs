/*
 * Base for list entities that can have a parent. It appends a parentid attribute after the base
 * attributes only once ParentId has been assigned.
 */
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    public abstract class TreeStructuredEntityBase : ListEntityBase
    {
        int? _parentId;
        bool _commitParentId;

        public int? ParentId
        {
            get { return _parentId; }
            set { _parentId = value; _commitParentId = true; }
        }

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            if(_commitParentId)
            {
                // An assigned null is still passed on as null.
                xelm.AddAttribute("parentid", ParentId);
            }
        }
    }
}
