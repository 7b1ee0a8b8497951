/*
 * Binds the /sync/tags path and the tag element name to the list base, and builds each Tag from
 * its element through Decode.Tag.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class Tags : SyncListBase<Tag>
    {
        public Tags()
            : base("/sync/tags", "tag")
        {
        }

        protected override Tag CreateDTO(XElement xelm)
        {
            return Decode.Tag(xelm, new Tag());
        }
    }
}
