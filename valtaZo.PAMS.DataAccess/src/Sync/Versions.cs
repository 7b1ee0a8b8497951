/*
 * Decodes "version" elements from the "/sync/versions" path into SoftwareVersion objects through
 * Decode.SoftwareVersion and returns that call's result.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class Versions : SyncListBase<SoftwareVersion>
    {
        public Versions()
            : base("/sync/versions", "version")
        {
        }

        protected override SoftwareVersion CreateDTO(XElement xelm)
        {
            return Decode.SoftwareVersion(xelm, new SoftwareVersion());
        }
    }
}
