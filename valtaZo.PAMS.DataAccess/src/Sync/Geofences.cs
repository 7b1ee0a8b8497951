/*
 * Binds the "/sync/geofences" path and "geofence" element name to the list base, and decodes each
 * element into a new Geofence.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class Geofences : SyncListBase<Geofence>
    {
        public Geofences()
            : base("/sync/geofences", "geofence")
        {
        }

        protected override Geofence CreateDTO(XElement xelm)
        {
            return Decode.Geofence(xelm, new Geofence());
        }
    }
}
