/*
 * Contract for reading delay codes from a file, exposing its file type and filter text.
 */
using System.Collections.Generic;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public interface IDelayCodeImporter
    {
        IEnumerable<DelayCode> Import(string fileName);
        string FileType { get; }
        string Filter { get; }
    }
}
