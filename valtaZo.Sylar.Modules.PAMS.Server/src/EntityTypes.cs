/*
 * Server-side enumerations for plant manager cycle switching, UI skin and work-state filtering,
 * plus a parent link for tree-shaped entities.
 */
using Microsoft.Practices.Prism;

using valtaZo.Sylar.Infrastructure;


namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public enum PlantManagerCycleOnOffMethod
    {
        /// <summary>
        /// Reserved takes 0, so Unknown is 1 and None is 6.
        /// </summary>
        Reserved = 0,
        Unknown,
        Auto,
        Remote,
        Manual,
        Bypass,
        None,
    }

    public enum SkinType : int
    {
        Light = 0,
        Dark,
    }

    public enum WorkState : int
    {
        /// <summary>
        /// Any is 0 here, but 2 in the protocol-buffer WorkState, so convert between them by name,
        /// not by casting.
        /// </summary>
        Any = 0,
        Working,
        NonWorking,
    }

	public interface ITreeStructuredEntity
	{
		ITreeStructuredEntity Parent { get; }
	}
}
