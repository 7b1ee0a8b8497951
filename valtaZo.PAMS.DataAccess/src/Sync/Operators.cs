/*
 * Decodes "operator" elements from the "/sync/operators" path into PamsOperator objects through
 * Decode.Operator and returns that call's result.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class Operators : SyncListBase<PamsOperator>
    {
        public Operators()
            : base("/sync/operators", "operator")
        {
        }

        protected override PamsOperator CreateDTO(XElement xelm)
        {
            return Decode.Operator(xelm, new PamsOperator());
        }
    }
}
