/*
 * A Prism aggregator event that asks for a geofence edit mode to be set, carrying the requested
 * mode and the object that raised it.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class SetGeofenceEditModeEventArgs
    {
        public object Sender { get; set; }

        public GeofenceEditMode EditMode { get; set; }
    }

    /// <summary>
    /// The payload type is all this event defines.
    /// </summary>
    public class SetGeofenceEditModeEvent : CompositePresentationEvent<SetGeofenceEditModeEventArgs>
    {
    }
}
