/*
 * Contract for reading geofences from a file, with its file type and filter.
 */
using System.Collections.Generic;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public interface IGeofenceImporter
    {
        IEnumerable<Geofence> Import(string fileName);
        string FileType { get; }
        string Filter { get; }
	}
}
