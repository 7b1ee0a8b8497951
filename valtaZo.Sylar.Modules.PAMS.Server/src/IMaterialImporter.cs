/*
 * Contract for reading materials from a file, with its file type and filter.
 */
using System.Collections.Generic;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public interface IMaterialImporter
    {
        IEnumerable<Material> Import(string fileName);
        string FileType { get; }
        string Filter { get; }
    }
}
