/*
 * Serializes a required version entry for a platform, optionally scoped to a device type or
 * device, to a requiredversion element.
 */
using valtaZo.PAMS.DataAccess.Sync;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class RequiredVersion : ListEntityBase
    {
        public int Severity { get; set; }
        public string Platform { get; set; }
        public int? DeviceTypeId { get; set; }
        public int? DeviceId { get; set; }

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            xelm.Name = "requiredversion";
            // Null ids are written as 0. Platform must be non-null here, because the XAttribute
            // constructor rejects a null value.
            xelm.Add(
                new XAttribute("devicetypeid", DeviceTypeId.GetValueOrDefault()),
                new XAttribute("deviceid", DeviceId.GetValueOrDefault()),
                new XAttribute("severity", Severity),
                new XAttribute("platform", Platform));
        }
    }
}
