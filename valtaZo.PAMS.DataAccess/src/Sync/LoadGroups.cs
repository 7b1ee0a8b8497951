/*
 * Decodes "loadgroup" elements into LoadGroup objects, returning the instance it passed to
 * Decode.LoadGroup rather than any value that call returns.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class LoadGroups : SyncListBase<LoadGroup>
    {
        public LoadGroups()
            : base("/sync/loadgroups", "loadgroup")
        {
        }

        protected override LoadGroup CreateDTO(XElement xelm)
        {
            var loadGroup = new LoadGroup();
            Decode.LoadGroup(xelm, loadGroup);
            return loadGroup;
        }
    }
}
