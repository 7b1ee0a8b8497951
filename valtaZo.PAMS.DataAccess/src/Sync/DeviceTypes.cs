/*
 * Binds the "/sync/devicetypes" path and "devicetype" element name to the list base, and decodes
 * each element into a new DeviceType.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class DeviceTypes : SyncListBase<DeviceType>
    {
        public DeviceTypes()
            : base("/sync/devicetypes", "devicetype")
        {
        }

        protected override DeviceType CreateDTO(XElement xelm)
        {
            return Decode.DeviceType(xelm, new DeviceType());
        }
    }
}
