/*
 * Two geofence map overlay presenters built on the shared presenter base. The viewer presenter
 * shows the master data's geofences as soon as it is constructed. The editor presenter takes its
 * geofence collection from outside and hands it to the view only once the view has loaded,
 * replaying the last collection set before loading. It also passes the edit mode straight to the
 * view.
 */
using System.Collections.ObjectModel;
using Xceed.Wpf.Toolkit;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class GeofencesViewerMapOverlayPresenter : GeofencesMapOverlayPresenterBase
    {
        public GeofencesViewerMapOverlayPresenter(IGeofencesMapOverlayView view, IEventAggregator eventAggregator, IStatusService statusService)
            : base(view, eventAggregator)
        {
            View.SetGeofences(ServerRoot.Instance.MasterData.Geofences);
        }
    }

    internal class GeofencesEditorMapOverlayPresenter : GeofencesMapOverlayPresenterBase
    {
        private ObservableCollection<Geofence> _geofences;
        private bool _viewLoaded;

        public GeofencesEditorMapOverlayPresenter(IGeofencesMapOverlayView view, IEventAggregator eventAggregator)
            : base(view, eventAggregator)
        {

        }

        public override void ViewLoaded()
        {
            base.ViewLoaded();

            // A collection set before the view loaded is handed over now.
            if (_geofences != null)
            {
                View.SetGeofences(_geofences);
            }
            // Set after the replay, so that later SetGeofences calls go straight to the view.
            _viewLoaded = true;
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
        }

        public void SetGeofences(ObservableCollection<Geofence> geofences)
        {
            _geofences = geofences;
            if (_viewLoaded)
            {
                View.SetGeofences(geofences);
            }
        }

        public void SetGeofenceEditMode(GeofenceEditMode geofenceEditMode)
        {
            View.SetGeofenceEditMode(geofenceEditMode);
        }
    }
}
