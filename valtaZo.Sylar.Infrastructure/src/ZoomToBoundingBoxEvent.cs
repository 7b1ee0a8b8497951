/*
 * Prism aggregator event asking a map to zoom to a bounding box. The payload gives the box's
 * reference system, a margin type with top and left margins, and a minimum height above ground for
 * subscribers to use.
 */
using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Infrastructure
{
    public class ZoomToBoundingBoxEventArgs
    {
        public object Sender { get; set; }
        public valtaZo.Sylar.Infrastructure.Map Map { get; set; }
        public BoundingBox BoundingBox { get; set; }
        public BoundingBoxMarginType MarginType { get; set; }
        public double TopMargin { get; set; }
        public double LeftMargin { get; set; }
        public double MinimumHeightAboveGround { get; set; }
        public SpatialReferenceSystemInfo Srs;
    }

    public class ZoomToBoundingBoxEvent : CompositePresentationEvent<ZoomToBoundingBoxEventArgs>
    {
    }
}
