/*
 * Binds the "/sync/shifts" path and "shift" element name to the list base, and decodes each
 * element into a new Shift.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class Shifts : SyncListBase<Shift>
    {
        public Shifts()
            : base("/sync/shifts", "shift")
        {
        }

        protected override Shift CreateDTO(XElement xelm)
        {
            return Decode.Shift(xelm, new Shift());
        }
    }
}
