/*
 * Binds the /sync/defects path and the defect element name to the list base, and builds each
 * PredefinedDefect from its element through Decode.PredefinedDefect.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class VehicleDefects : SyncListBase<PredefinedDefect>
    {
        public VehicleDefects()
            : base("/sync/defects", "defect")
        {
        }

        protected override PredefinedDefect CreateDTO(XElement xelm)
        {
            return Decode.PredefinedDefect(xelm, new PredefinedDefect());
        }
    }
}
