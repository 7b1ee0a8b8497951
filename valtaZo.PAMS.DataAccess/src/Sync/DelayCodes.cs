/*
 * Binds the "/sync/delaycodes" path and "delaycode" element name to the list base, and decodes
 * each element into a new DelayCode.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class DelayCodes : SyncListBase<DelayCode>
    {
        public DelayCodes()
            : base("/sync/delaycodes", "delaycode")
        {
        }

        protected override DelayCode CreateDTO(XElement xelm)
        {
            return Decode.DelayCode(xelm, new DelayCode());
        }
    }
}
