/*
 * Binds the "/sync/activities" path and "activity" element name to the list base, and decodes each
 * element into a new Activity through Decode.Activity.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class Activities : SyncListBase<Activity>
    {
        public Activities()
            : base("/sync/activities", "activity")
        {
        }

        protected override Activity CreateDTO(XElement xelm)
        {
            return Decode.Activity(xelm, new Activity());
        }
    }
}
