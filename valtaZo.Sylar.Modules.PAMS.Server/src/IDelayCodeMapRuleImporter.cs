/*
 * Contract for reading delay-code map rules from a file against master data, plus file type and
 * filter.
 */
using System.Collections.Generic;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public interface IDelayCodeMapRuleImporter
    {
        IEnumerable<DelayCodeMapRule> Import(string fileName, MasterData masterData);
        string FileType { get; }
        string Filter { get; }
    }
}
