/*
 * Contract for reading operators from a file, with its file type and filter.
 */
using System.Collections.Generic;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public interface IOperatorImporter
    {
        IEnumerable<Operator> Import(string fileName);
        string FileType { get; }
        string Filter { get; }
    }
}
