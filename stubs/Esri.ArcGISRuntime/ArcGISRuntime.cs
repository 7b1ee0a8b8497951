// Plain stand-in for the ArcGIS Runtime WPF map renderer: the types the base map view calls. No layer ever
// loads and the MapView draws nothing; envelopes intersect for real, projection only to the same reference.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;

[assembly: XmlnsDefinition("http://schemas.esri.com/arcgis/runtime/2013", "Esri.ArcGISRuntime.UI.Controls")]

namespace Esri.ArcGISRuntime
{
    public static class ArcGISRuntimeEnvironment
    {
        /// <summary>
        /// SetLicense and Initialize do nothing in this stub, while the library applies the license
        /// and starts the runtime.
        /// </summary>
        public static void SetLicense(string licenseKey)
        {
        }

        public static void Initialize()
        {
        }
    }

    public enum LoadStatus
    {
        NotLoaded,
        Loaded
    }
}

namespace Esri.ArcGISRuntime.Geometry
{
    public class SpatialReference
    {
        private SpatialReference(int wkid)
        {
            Wkid = wkid;
        }

        public int Wkid { get; }

        public static SpatialReference Create(int wkid) => new SpatialReference(wkid);
    }

    public abstract class Geometry
    {
        protected Geometry(SpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
        }

        public SpatialReference SpatialReference { get; }
        public abstract Envelope Extent { get; }
        public abstract bool IsEmpty { get; }
    }

    public class MapPoint : Geometry
    {
        public MapPoint(double x, double y, SpatialReference spatialReference) : base(spatialReference)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
        public override Envelope Extent => new Envelope(this, this);
        public override bool IsEmpty => double.IsNaN(X) || double.IsNaN(Y);
    }

    public class Envelope : Geometry
    {
        public Envelope(double xMin, double yMin, double xMax, double yMax, SpatialReference spatialReference) : base(spatialReference)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }

        public Envelope(MapPoint corner1, MapPoint corner2)
            : this(Math.Min(corner1.X, corner2.X), Math.Min(corner1.Y, corner2.Y), Math.Max(corner1.X, corner2.X), Math.Max(corner1.Y, corner2.Y), corner1.SpatialReference)
        {
        }

        public double XMin { get; }
        public double YMin { get; }
        public double XMax { get; }
        public double YMax { get; }
        public double Width => XMax - XMin;
        public double Height => YMax - YMin;
        public override Envelope Extent => this;
        public override bool IsEmpty => !(Width >= 0 && Height >= 0);
    }

    public static class GeometryEngine
    {
        /// <summary>
        /// For geometries other than envelopes this stub intersects their extents, not their
        /// shapes, and disjoint inputs give an envelope with negative width or height that reports
        /// IsEmpty, where the library returns the true intersection shape.
        /// </summary>
        public static Geometry Intersection(Geometry geometry1, Geometry geometry2)
        {
            Envelope a = geometry1.Extent, b = geometry2.Extent;
            return new Envelope(Math.Max(a.XMin, b.XMin), Math.Max(a.YMin, b.YMin), Math.Min(a.XMax, b.XMax), Math.Min(a.YMax, b.YMax), a.SpatialReference);
        }

        public static Geometry Project(Geometry geometry, SpatialReference outputSpatialReference)
        {
            if (outputSpatialReference == null || outputSpatialReference.Wkid == geometry.SpatialReference?.Wkid) return geometry;
            throw new NotSupportedException("The ArcGIS Runtime stand-in does not project between spatial references.");
        }
    }
}

namespace Esri.ArcGISRuntime.Mapping
{
    public abstract class Layer
    {
        public double Opacity { get; set; } = 1;
        public LoadStatus LoadStatus => LoadStatus.NotLoaded;
        public double MinScale { get; set; }
        public double MaxScale { get; set; }
        public Envelope FullExtent => null;
    }

    public class FeatureLayer : Layer
    {
        public FeatureLayer(Uri featureServiceUri)
        {
        }

        public TimeSpan RefreshInterval { get; set; }
    }

    public class WmtsLayer : Layer
    {
        public WmtsLayer(Uri serviceUri, string layerId)
        {
        }

        public WmtsLayer(Uri serviceUri, string layerId, string tileMatrixSetId)
        {
        }
    }

    public class ArcGISTiledLayer : Layer
    {
        public ArcGISTiledLayer(Uri uri)
        {
        }
    }

    public class Basemap
    {
        public Basemap(Layer baseLayer)
        {
            BaseLayers.Add(baseLayer);
        }

        public IList<Layer> BaseLayers { get; } = new List<Layer>();
    }

    public class Map
    {
        public Map()
        {
        }

        public Map(Basemap basemap)
        {
            Basemap = basemap;
        }

        /// <summary>
        /// Loaded is never raised in this stub; the library raises it once the map loads.
        /// </summary>
        public event EventHandler Loaded;

        public Basemap Basemap { get; set; }
        public System.Drawing.Color BackgroundColor { get; set; }
        public double MinScale { get; set; }
        public double MaxScale { get; set; }
        public Viewpoint InitialViewpoint { get; set; }
    }

    public class Viewpoint
    {
        public Viewpoint(Geometry.Geometry targetGeometry)
        {
        }
    }
}

namespace Esri.ArcGISRuntime.Security
{
    public abstract class Credential
    {
    }

    public class TokenCredential : Credential
    {
        public DateTimeOffset? ExpirationDate { get; protected set; }

        public Task RefreshTokenAsync() => Task.FromException(new NotSupportedException("The ArcGIS Runtime stand-in has no token service."));
    }

    public class ArcGISTokenCredential : TokenCredential
    {
        public ArcGISTokenCredential(Uri serviceUri, string token)
        {
        }
    }

    public enum PreAuthenticateBehavior
    {
        Default,
        Always
    }

    public class ArcGISNetworkCredential : Credential
    {
        public ArcGISNetworkCredential(Uri serviceUri, string userName, string password)
        {
        }

        public PreAuthenticateBehavior PreAuthenticateBehavior { get; set; }
    }

    public class AuthenticationManager
    {
        private readonly List<Credential> _credentials = new List<Credential>();

        public static AuthenticationManager Current { get; } = new AuthenticationManager();

        public IEnumerable<Credential> Credentials => _credentials;

        public void AddCredential(Credential credential) => _credentials.Add(credential);

        public void RemoveCredential(Credential credential) => _credentials.Remove(credential);

        public void RemoveAllCredentials() => _credentials.Clear();

        public Task<Credential> GenerateCredentialAsync(Uri serviceUri, string username, string password) =>
            Task.FromException<Credential>(new NotSupportedException("The ArcGIS Runtime stand-in has no sign-in service."));
    }
}

namespace Esri.ArcGISRuntime.UI
{
    public class BackgroundGrid
    {
    }
}

namespace Esri.ArcGISRuntime.UI.Controls
{
    public abstract class GeoView : Control
    {
        public event EventHandler ViewpointChanged;

        public SpatialReference SpatialReference => null;

        /// <summary>
        /// SetViewpoint ignores its argument and ViewpointChanged is never raised here, whereas the
        /// library moves the view and raises the event.
        /// </summary>
        public void SetViewpoint(Viewpoint viewpoint)
        {
        }
    }

    public class MapView : GeoView
    {
        public Map Map { get; set; }
        public BackgroundGrid BackgroundGrid { get; set; } = new BackgroundGrid();

        public MapPoint ScreenToLocation(Point screenPoint) => null;
    }
}
