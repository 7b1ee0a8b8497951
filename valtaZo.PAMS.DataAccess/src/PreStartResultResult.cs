/*
 * Values start at 1, so a default 0 matches no member.
 */
namespace valtaZo.PAMS.DataAccess
{
	public enum PreStartResultResult
	{
		#region Constants and Fields

		Pass = 1,
		Fail = 2,
		Deferred = 3,
		NotRequired = 4
		#endregion
	}
}
