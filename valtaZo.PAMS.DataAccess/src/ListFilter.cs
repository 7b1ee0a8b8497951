/*
 * Any, NoFilter, ModifiedOnly and CurrentStateAndRevision share value 0; Enabled=1, Disabled=2.
 */
namespace valtaZo.PAMS.DataAccess
{
	public enum ListFilter
	{
		Any = 0,
		NoFilter = Any,
		ModifiedOnly = Any,
		CurrentStateAndRevision = Any,
		Enabled = 1,
		Disabled = 2
	}
}
