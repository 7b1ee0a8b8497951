/*
 * Shared base for geofence map overlay presenters. It links itself to its view, passes display
 * options on to the view and handles geofence activation. Activating a geofence that has vertices
 * publishes a zoom request for its bounding box on the event aggregator. The request targets the
 * map found in the view's region context, with a relative margin of 0.2 on the left and top.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal abstract class GeofencesMapOverlayPresenterBase
    {
        protected readonly IEventAggregator _eventAggregator;
        
        public GeofencesMapOverlayPresenterBase(IGeofencesMapOverlayView view, IEventAggregator eventAggregator)
        {
            View = view;
            // The view gets a back reference so it can reach this presenter.
            View.Presenter = this;
            _eventAggregator = eventAggregator;
        }

        public IGeofencesMapOverlayView View { get; private set; }

        public void SetShowDisabledEntities(bool showDisabledEntities)
        {
            View.SetShowDisabledEntities(showDisabledEntities);
        }

        public virtual void ViewLoaded()
        {}

        public virtual void ViewUnloaded()
        {}

        public void ActivateGeofence(Geofence geofence)
        {
            // A geofence with no vertices has no bounding box to zoom to, so it is ignored.
            if (geofence.Vertices.Length == 0)
                return;

            _eventAggregator.GetEvent<ZoomToBoundingBoxEvent>().Publish(
                new ZoomToBoundingBoxEventArgs
                    {
                        Sender = this,
                        BoundingBox = geofence.GetBoundingBox(),
                        Map = ((RegionContext.GetObservableContext(View as DependencyObject)).Value as Map),
                        MarginType = BoundingBoxMarginType.Relative,
                        LeftMargin = 0.2,
                        TopMargin = 0.2
                    }
            );
        }
    }
}
