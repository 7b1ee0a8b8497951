/*
 * Enumerations for file server actions, kinds of entity change, assignment grouping and project
 * sort keys.
 */
namespace valtaZo.Sylar.Modules.MachineGuidance {
	public enum FileServerAction {
		GET,
		POST,
		POLL,
		DELETE
	}

	public enum EntitiesChangedAction {
		Update,
		Remove,
		Clear
	}

	public enum ArrangeAssignmentsBy {
		Project,
		Machine
	}

	public enum ProjectSortProperty {
		Name,
		Date,
		Assignments
	}
}
