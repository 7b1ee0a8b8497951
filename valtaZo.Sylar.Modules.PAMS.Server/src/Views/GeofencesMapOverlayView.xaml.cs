/*
 * Contract for a map overlay that draws a Geofence collection and switches its geofence edit mode.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Prism;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	internal interface IGeofencesMapOverlayView
	{
        GeofencesMapOverlayPresenterBase Presenter { get; set; }

        void SetGeofences(ObservableCollection<Geofence> geofences);
        void SetGeofenceEditMode(GeofenceEditMode geofenceEditMode);
        /// <summary>
        /// Toggles whether disabled geofences are shown.
        /// </summary>
        void SetShowDisabledEntities(bool showDisabledEntities);

        /// <summary>
        /// Lets callers test whether the pointer is directly over this overlay.
        /// </summary>
        bool IsMouseDirectlyOver { get; }
    }
}
