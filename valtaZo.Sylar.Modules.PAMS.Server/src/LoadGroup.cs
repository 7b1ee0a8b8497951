/*
 * Tree-structured entity with no members beyond those of its base.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class LoadGroup : TreeStructuredEntityBase<LoadGroup>
	{
		public LoadGroup()
		{
		}
	}
}
