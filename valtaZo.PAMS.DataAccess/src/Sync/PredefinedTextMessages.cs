/*
 * Decodes "predefinedtxt" elements from the "/sync/predefinedtxt" path into PredefinedTextMessage
 * objects through Decode.PredefinedTextMessage and returns that call's result.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class PredefinedTextMessages : SyncListBase<PredefinedTextMessage>
    {
        public PredefinedTextMessages()
            : base("/sync/predefinedtxt", "predefinedtxt")
        {
        }

        protected override PredefinedTextMessage CreateDTO(XElement xelm)
        {
            return Decode.PredefinedTextMessage(xelm, new PredefinedTextMessage());
        }
    }
}
