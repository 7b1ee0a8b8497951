/*
 * Contract for reading activities from a file, with its file type and filter.
 */
using System.Collections.Generic;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public interface IActivityImporter
    {
        IEnumerable<Activity> Import(string fileName);
        string FileType { get; }
        string Filter { get; }
    }
}
