/*
 * Abstract base for master data editor view models that only passes its data service, server root
 * and access code to the authentication base.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.ViewModel {
  public abstract class MasterDataEditorViewModelBase : AuthenticationViewModelBase {
    public MasterDataEditorViewModelBase( IDataService dataService, ServerRoot serverRoot, AccessCode code )
      : base( dataService, serverRoot, code ) {


    }
  }
}
