/*
 * Exposes only the server root it is given, for the permissions view to bind to.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class UserPermissionsViewModel : Microsoft.Practices.Prism.ViewModel.NotificationObject
    {
        public UserPermissionsViewModel(ServerRoot serverRoot)
        {
            ServerRoot = serverRoot;
        }

        public ServerRoot ServerRoot { get; }
    }
}
