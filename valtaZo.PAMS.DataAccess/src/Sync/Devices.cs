/*
 * Reads Device records from elements named "vehicle", not "device", under the "/sync/devices"
 * path, decoding each through Decode.Device.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class Devices : SyncListBase<Device>
    {
        public Devices()
            : base("/sync/devices", "vehicle")
        {
        }

        protected override Device CreateDTO(XElement xelm)
        {
            return Decode.Device(xelm, new Device());
        }
    }
}
