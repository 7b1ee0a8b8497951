using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Map context of the geofence editor's own map: it follows the editor map the view model is loaded with.
    /// </summary>
    internal class CoordinatesMapOverlayViewModel : MapContextViewModel
    {
        public CoordinatesMapOverlayViewModel(Root root, IUnityContainer container, ICoordinateTransformService coordinateTransformService)
        {
        }
    }
}
