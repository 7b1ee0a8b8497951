namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public enum EntitiesChangedAction
    {
        Update,
        Remove,
        Clear,

        // Names the views use for an Update (ServerRoot raises Update for added and changed entities alike).
        Add = Update,
        Modify = Update,
        AddOrRefresh = Update,
        AddOrCopyFromDataStore = Update
    }

    public delegate void EntitiesChangedEventHandler<T>(object sender, EntitiesChangedEventArgs<T> e);
}
