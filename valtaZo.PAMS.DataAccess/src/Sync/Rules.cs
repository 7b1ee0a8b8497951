/*
 * Decodes "rule" elements into untyped Rule objects, which MasterData later sorts into typed lists
 * by RuleType.
 */
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal class Rules : SyncListBase<Rule>
    {
        public Rules()
            : base("/sync/rules", "rule")
        {
        }

        protected override Rule CreateDTO(XElement xelm)
        {
            return Decode.Rule(xelm, new Rule());
        }
    }
}
