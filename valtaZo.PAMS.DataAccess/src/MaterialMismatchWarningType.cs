/*
 * TaskAndLoadingControl aliases Movement (0), and TaskOnly aliases Dump (1).
 */
namespace valtaZo.PAMS.DataAccess
{
	public enum MaterialMismatchWarningType
	{
		Movement = 0,
		Dump = 1,
		TaskAndLoadingControl = Movement,
		TaskOnly = Dump,
	}
}
