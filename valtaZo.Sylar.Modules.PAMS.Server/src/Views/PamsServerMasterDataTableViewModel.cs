/*
 * View model that exposes the server root's MasterData, read once in the constructor, for a table
 * view to bind to.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class PamsServerMasterDataTableViewModel : NotificationObject
    {
        public PamsServerMasterDataTableViewModel(ServerRoot serverRoot)
        {
            MasterData = serverRoot.MasterData;
        }

        public MasterData MasterData { get; }
    }
}
