/*
 * Pass is 1 and Fail is 2, so the default 0 names neither.
 */
namespace valtaZo.PAMS.DataAccess
{
	public enum PreStartResultDetailResult
	{
		#region Constants and Fields

		Pass = 1,
		Fail = 2

		#endregion
	}
}
