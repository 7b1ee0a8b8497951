/*
 * Publishes a map point through the Prism event aggregator; the payload names the map and the
 * point's reference system.
 */
using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Infrastructure
{
    public class LocationEventArgs
    {
        public object Sender;
        public valtaZo.Sylar.Infrastructure.Map Map;
        public Point Location;
        public SpatialReferenceSystemInfo Srs;
    }

    public class LocationEvent : CompositePresentationEvent<LocationEventArgs>
    {
    }
}
