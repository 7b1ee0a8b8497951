/*
 * Serializes a pre-start check list rule that ties a check list to a device or device type, with
 * its policy and skip options, to a prestartchecklistrule element.
 */
using valtaZo.PAMS.DataAccess.Sync;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class PreStartCheckListRule : ListEntityBase
    {
        public int? DeviceId { get; set; }
        public int? DeviceTypeId { get; set; }
        public int? PreStartCheckListId { get; set; }
        public int? ShortPreStartCheckListId { get; set; }
        public int Policy { get; set; }
        public bool AllowSkip { get; set; }
        public bool AllowNotRequired { get; set; }

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            xelm.Name = "prestartchecklistrule";
            // Null device, device type and checklist ids are written as 0, and the two flags as
            // yes or no. PreStartCheckListId goes out as checklistid.
            xelm.Add(
                new XAttribute("deviceid", DeviceId.GetValueOrDefault()),
                new XAttribute("devicetypeid", DeviceTypeId.GetValueOrDefault()),
                new XAttribute("checklistid", PreStartCheckListId.GetValueOrDefault()),
                new XAttribute("prestartpolicy", Policy),
                new XAttribute("allowskip", AllowSkip ? "yes" : "no"),
                new XAttribute("allownotrequired", AllowNotRequired ? "yes" : "no"));
            // Unlike the other ids, a null short checklist id is omitted entirely rather than
            // written as 0.
            if(ShortPreStartCheckListId.HasValue)
            {
                xelm.Add(new XAttribute("shortchecklistid", ShortPreStartCheckListId.GetValueOrDefault()));
            }
        }
    }
}
