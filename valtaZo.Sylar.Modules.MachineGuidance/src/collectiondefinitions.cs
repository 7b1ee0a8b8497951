/*
 * Status enums for assignments and for design files, each ending with an Unknown value.
 */
namespace valtaZo.Sylar.Modules.MachineGuidance {
    public enum AssignmentStatus {
		New,
		InProgress,
		Completed,
		Pending,
		Unknown,
	}

	public enum DesignFileStatus {
		New,
		Uploaded,
		Uploading,
		NotUploaded,
		Error,
		Unknown
	}
}
