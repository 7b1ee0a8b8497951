/*
 * Defines entity change kinds (update, remove, clear) and their generic handler delegate.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public enum EntitiesChangedAction
    {
        Update,
        Remove,
        Clear
    }

    public delegate void EntitiesChangedEventHandler<T>(object sender, EntitiesChangedEventArgs<T> e);
}
