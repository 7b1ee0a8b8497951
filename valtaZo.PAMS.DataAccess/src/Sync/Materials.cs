/*
 * Decodes "material" elements into Material objects, returning the instance it passed to
 * Decode.Material rather than any value that call returns.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class Materials : SyncListBase<Material>
    {
        public Materials()
            : base("/sync/materials", "material")
        {
        }

        protected override Material CreateDTO(XElement xelm)
        {
            var material = new Material();
            Decode.Material(xelm, material);
            return material;
        }
    }
}
