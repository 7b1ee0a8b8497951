/*
 * Decodes "eventcode" elements for the "/sync/eventcodes" path into EventCodeInfo objects through
 * Decode.EventCode and returns whatever that call returns.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class EventCodes : SyncListBase<EventCodeInfo>
    {
        public EventCodes()
            : base("/sync/eventcodes", "eventcode")
        {
        }

        protected override EventCodeInfo CreateDTO(XElement xelm)
        {
            return Decode.EventCode(xelm, new EventCodeInfo());
        }
    }
}
