/*
 * Prism aggregator event asking a map to zoom to a point. The payload gives the point's reference
 * system, a height above ground and a HeightModes value.
 */
using Microsoft.Practices.Prism.Events;
using System.Windows;

namespace valtaZo.Sylar.Infrastructure
{
    public class ZoomToPointEventArgs
    {
        public Map Map { get; set; }
        public Point Point { get; set; }
        public SpatialReferenceSystemInfo Srs { get; set; }
        public double HeightAboveGround { get; set; }
        public HeightModes HeightMode { get; set; }
    }
    
    public class ZoomToPointEvent : CompositePresentationEvent<ZoomToPointEventArgs>
    {
    }
}
