/*
 * An asynchronous client contract for design files, devices and assignments. Uploads and deletes
 * return a bool result. The Get methods return a plain Task with no result value, and
 * DownloadDesignFileContent takes an id and a path and returns a long.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valtaZo.Sylar.Modules.MachineGuidance {
	public interface IMachineGuidanceClient {
		Task<bool> UploadDesignFilesAsync(IEnumerable<DesignFile> designFiles);
		Task GetDesignFilesAsync();
		Task GetDevicesAsync();
		Task GetAssignmentsAsync();
		Task<bool> DeleteDesignFileAsync(DesignFile file);
		Task<bool> UploadAssignmentsAsync(IEnumerable<Assignment> newAssignements);
		Task<bool> DeleteAssignmentsAsync(IEnumerable<Assignment> oldAssignements);
		Task<long> DownloadDesignFileContent(int id, string path);
	}
}
