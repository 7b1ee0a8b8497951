/*
 * Binds the /sync/tagsets path and the tagset element name to the list base, and builds each
 * Tagset from its element through Decode.Tagset.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class Tagsets : SyncListBase<Tagset>
    {
        public Tagsets()
            : base("/sync/tagsets", "tagset")
        {
        }

        protected override Tagset CreateDTO(XElement xelm)
        {
            return Decode.Tagset(xelm, new Tagset());
        }
    }
}
