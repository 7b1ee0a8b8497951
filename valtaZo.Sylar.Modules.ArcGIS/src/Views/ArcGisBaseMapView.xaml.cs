/*
 * Hosts the ArcGIS map control for a base map region and keeps its view aligned with the
 * application's own map viewport. On load it takes the application map from the region context,
 * hooks change handlers, builds the ArcGIS map from the view model's site settings (base layer,
 * extra layers, credentials, background), then publishes the map view. A view model change
 * rebuilds the map. Viewport, spatial reference or size changes recompute the ArcGIS viewpoint,
 * clipped to the base layer's full extent. A render transform then scales and shifts the control
 * so the requested target area fills it, and expired token credentials are refreshed before each
 * viewpoint update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Esri.ArcGISRuntime;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Security;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.ArcGIS.Properties;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using AuthenticationManager = Esri.ArcGISRuntime.Security.AuthenticationManager;
using Basemap = Esri.ArcGISRuntime.Mapping.Basemap;
using Color = System.Drawing.Color;
using GeoView = Esri.ArcGISRuntime.UI.Controls.GeoView;
using Geometry = Esri.ArcGISRuntime.Geometry.Geometry;
using Layer = Esri.ArcGISRuntime.Mapping.Layer;
using Map = Esri.ArcGISRuntime.Mapping.Map;
using MapView = Esri.ArcGISRuntime.UI.Controls.MapView;

namespace valtaZo.Sylar.Modules.ArcGIS.Views
{
    public partial class BaseMapView
    {
        /// <summary>
        /// Static, so the runtime license and initialization run only for the first view
        /// constructed in the process.
        /// </summary>
        private static bool _arcGisModuleInitialized;

        /// <summary>
        /// Injected by Unity and stored as the DataContext; reading returns null if the DataContext
        /// holds some other type.
        /// </summary>
        [Dependency]
        public BaseMapViewModel Model
        {
            get { return DataContext as BaseMapViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Application map from the region context; null until Loaded, which is why the size
        /// handlers check it before fitting the viewpoint.
        /// </summary>
        private valtaZo.Sylar.Infrastructure.Map _map;
        /// <summary>
        /// Captured on load so that leaving transparent-background mode can restore the control's
        /// own grid.
        /// </summary>
        private BackgroundGrid _originalBackgroundGrid;
        /// <summary>
        /// Maps each registered credential back to the settings it was built from, so a token that
        /// cannot be refreshed can be recreated from those settings.
        /// </summary>
        private readonly Dictionary<Credential, LayerSettings> _credentials = new Dictionary<Credential, LayerSettings>();
        /// <summary>
        /// Layer behind the basemap; its load state gates every viewpoint update and its full
        /// extent clips it. Null when no base layer was added.
        /// </summary>
        private Layer _baseLayer;

        /// <summary>
        /// Runtime setup runs before InitializeComponent, which creates _esriMapView; the control's
        /// events are hooked only after that.
        /// </summary>
        public BaseMapView()
        {
            if (!_arcGisModuleInitialized)
            {
                InitializeArcGISRuntime();
                _arcGisModuleInitialized = true;
            }

            InitializeComponent();

            Loaded += BaseMapView_Loaded;
            Unloaded += BaseMapView_Unloaded;

            _esriMapView.SizeChanged += _esriMapView_SizeChanged;
            _esriMapView.ViewpointChanged += _esriMapView_ViewpointChanged;
        }

        /// <summary>
        /// A size change of the whole view also refits the viewpoint, but only once the application
        /// map is known.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (_map != null)
            {
                TryUpdateViewpoint();
            }
        }

        /// <summary>
        /// The license is set before Initialize. An initialization failure is only traced, so the
        /// view is still built.
        /// </summary>
        private static void InitializeArcGISRuntime()
        {
            ArcGISRuntimeEnvironment.SetLicense(Settings.Default.LicenseKey);
            try
            {
                ArcGISRuntimeEnvironment.Initialize();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Unable to initialize the ArcGIS Runtime with the license key provided: " + e.Message);
            }
        }

        /// <summary>
        /// _map and the original grid are read before registering handlers, which dereference _map,
        /// and before UpdateMap, which may restore the grid. The map view is published only after
        /// the first build finishes.
        /// </summary>
        private async void BaseMapView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();

            _map = RegionContext.GetObservableContext(this).Value as valtaZo.Sylar.Infrastructure.Map;
            _originalBackgroundGrid = _esriMapView.BackgroundGrid;

            RegisterEventHandlers();

            await UpdateMap();

            Model.PublishMapView(_map, _esriMapView);
        }

        /// <summary>
        /// Removes the same handlers RegisterEventHandlers adds, so a view that loads again does
        /// not subscribe twice.
        /// </summary>
        private void BaseMapView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();

            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            _map.ViewState.PropertyChanged += _map_ViewState_PropertyChanged;
            _map.SrsChanged += _map_SridChanged;
            Model.PropertyChanged += Model_PropertyChanged;
        }

        private void UnregisterEventHandlers()
        {
            _map.ViewState.PropertyChanged -= _map_ViewState_PropertyChanged;
            _map.SrsChanged -= _map_SridChanged;
            Model.PropertyChanged -= Model_PropertyChanged;
        }

        private void _map_ViewState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TryUpdateViewpoint();
        }

        private void _map_SridChanged(object sender, EventArgs e)
        {
            TryUpdateViewpoint();
        }

        /// <summary>
        /// Any view model property change rebuilds the whole map and then refits the viewpoint; the
        /// rebuild is serialized by _updateMapLock.
        /// </summary>
        private async void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            await UpdateMap();
            TryUpdateViewpoint();
        }

        private void _esriMapView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_map != null)
            {
                TryUpdateViewpoint();
            }
        }

        /// <summary>
        /// Only the render transform is recomputed here, not the viewpoint, so the SetViewpoint
        /// call in TryUpdateViewpoint does not start another SetViewpoint.
        /// </summary>
        private void _esriMapView_ViewpointChanged(object sender, EventArgs e)
        {
            Geometry targetGeometry;
            if (TryGetTargetGeometry(out targetGeometry))
            {
                UpdateRenderTransformMatrix(targetGeometry);
            }
        }

        /// <summary>
        /// Lets one UpdateMap run at a time, so overlapping model changes do not interleave their
        /// map and credential rebuilds.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _updateMapLock = new System.Threading.SemaphoreSlim(1, 1);

        /// <summary>
        /// Starts from an empty map and clears every credential, then rebuilds from the current
        /// site settings. Layers and credentials are added only when the base map is enabled and
        /// has a URI. Otherwise the map stays empty and _baseLayer null, so viewpoint updates
        /// report that the map is not configured. The background is applied in both cases.
        /// </summary>
        private async Task UpdateMap()
        {
            await _updateMapLock.WaitAsync();
            try
            {
                _esriMapView.Map = new Map();
                _baseLayer = null;

                AuthenticationManager.Current.RemoveAllCredentials();
                _credentials.Clear();

                if (Model.SiteSettings != null)
                {
                    if (Model.SiteSettings.IsBaseMapLayerEnabled && !String.IsNullOrEmpty(Model.SiteSettings.BaseMapLayerServiceUri))
                    {
                        if (!Settings.Default.IsServerCertificateValidationEnabled)
                        {
                            // Accept any certificate from the configured map service hosts only
                            HashSet<string> serviceHosts = GetServiceHosts(Model.SiteSettings);
                            // The callback is process-wide and replaces any earlier one; requests
                            // not made as HttpWebRequest, or made to other hosts, still need a
                            // certificate without errors.
                            ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, sslPolicyErrors) =>
                                sslPolicyErrors == SslPolicyErrors.None || IsServiceHostRequest(s, serviceHosts);
                        }

                        // Added before the other layers because TryAddLayer inserts into the
                        // basemap that this call creates.
                        await TryAddBasemapLayer(Model.SiteSettings);

                        foreach (LayerSettings layerSettings in Model.SiteSettings.Layers)
                        {
                            await TryAddLayer(layerSettings);
                        }
                    }

                    UpdateMapBackground(Model.SiteSettings.IsMapBackgroundTransparent);
                }
            }
            finally
            {
                _updateMapLock.Release();
            }
        }

        /// <summary>
        /// Collects hosts from the site's own URI and every child layer URI, ignoring case. Null
        /// entries and strings that are not absolute URIs are skipped, and two URIs on the same
        /// host differing only in letter case give one entry.
        /// </summary>
        private static HashSet<string> GetServiceHosts(SiteSettings siteSettings)
        {
            var hosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (LayerSettings layerSettings in new LayerSettings[] { siteSettings }.Concat(siteSettings.Layers))
            {
                Uri uri;
                if (layerSettings != null && Uri.TryCreate(layerSettings.BaseMapLayerServiceUri, UriKind.Absolute, out uri))
                {
                    hosts.Add(uri.Host);
                }
            }

            return hosts;
        }

        /// <summary>
        /// For HTTP calls the validation callback's sender is the request; any other sender is
        /// rejected.
        /// </summary>
        private static bool IsServiceHostRequest(object sender, HashSet<string> hosts)
        {
            var request = sender as HttpWebRequest;
            return request != null && request.RequestUri != null && hosts.Contains(request.RequestUri.Host);
        }

        /// <summary>
        /// Replaces the map with a new one whose basemap is this layer and hooks Map_Loaded on it.
        /// Any failure is traced, emitted as an error anomaly and published for the map instead of
        /// propagating, so UpdateMap continues with the other layers.
        /// </summary>
        private async Task TryAddBasemapLayer(LayerSettings layerSettings)
        {
            try
            {
                await AddCredential(layerSettings);

                _baseLayer = CreateLayer(layerSettings);

                var basemap = new Basemap(_baseLayer);
                _esriMapView.Map = new Map(basemap);
                _esriMapView.Map.Loaded += Map_Loaded;
                EmitAnomalyMapLayerAdded(_baseLayer, layerSettings);
                // String.Contains is case-sensitive, so the logo shows only when the URI contains
                // that exact lowercase text.
                _esriLogo.Visibility = layerSettings.BaseMapLayerServiceUri.Contains("arcgisonline")
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
                Model.EmitAnomaly(e.Message, GetType().FullName, IssueLevel.Error, e.ToString());
                Model.PublichErrorMessage(_map, e.ToString());
            }
        }

        /// <summary>
        /// Each extra layer goes into the basemap's base layers with its configured opacity.
        /// Failures are reported like the base layer's and do not stop the remaining layers.
        /// </summary>
        private async Task TryAddLayer(LayerSettings layerSettings)
        {
            try
            {
                await AddCredential(layerSettings);

                Layer layer = CreateLayer(layerSettings);

                layer.Opacity = layerSettings.Opacity;

                _esriMapView.Map.Basemap.BaseLayers.Add(layer);
                EmitAnomalyMapLayerAdded(layer, layerSettings);
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
                Model.EmitAnomaly(e.Message, GetType().FullName, IssueLevel.Error, e.ToString());
                Model.PublichErrorMessage(_map, e.ToString());
            }
        }

        /// <summary>
        /// Builds a credential for the layer URI according to its method and registers it with the
        /// global AuthenticationManager and in _credentials. An unknown method throws, which the
        /// Try callers catch and report; None registers nothing.
        /// </summary>
        private async Task AddCredential(LayerSettings layerSettings)
        {
            Uri uri = new Uri(layerSettings.BaseMapLayerServiceUri);

            Credential credential = null;
            switch (layerSettings.AuthenticationMethod)
            {
                case AuthenticationMethod.None:
                    break;
                case AuthenticationMethod.Basic:
                    // IWR-390: uri must not include the last portion after / in order for the BASIC authentication credential to work
                    uri = new Uri(uri.GetLeftPart(UriPartial.Authority));

                    // After the trim a URI with a service path keeps only scheme, host and port,
                    // so the credential covers every request to that server.
                    credential = new ArcGISNetworkCredential(uri, layerSettings.User, layerSettings.Password)
                    {
                        PreAuthenticateBehavior = PreAuthenticateBehavior.Always,
                    };
                    break;
                case AuthenticationMethod.OAuth2:
                    // Generates the token from user and password by calling the service, so this
                    // awaits a network request.
                    credential = await AuthenticationManager.Current.GenerateCredentialAsync(uri, layerSettings.User, layerSettings.Password);
                    break;
                case AuthenticationMethod.Token:
                    credential = new ArcGISTokenCredential(uri, layerSettings.Token);
                    break;
                default:
                    throw new ApplicationException("Unknown authentication method");
            }

            if (credential != null)
            {
                // Indexer assignment lets a credential object already present be registered again
                // without a duplicate-key error.
                _credentials[credential] = layerSettings;
                AuthenticationManager.Current.AddCredential(credential);
            }
        }

        /// <summary>
        /// async void, so TryUpdateViewpoint starts it and carries on without waiting for
        /// refreshes; every failure is only traced.
        /// </summary>
        private async void TryRefreshExpiredTokens()
        {
            try
            {
                // ToList takes a snapshot because the loop removes and adds entries in the same
                // collection.
                var credentials = AuthenticationManager.Current.Credentials.OfType<TokenCredential>().ToList();

                foreach (var token in credentials)
                {
                    // Only tokens whose expiry has already passed are handled; nothing is
                    // refreshed before it expires.
                    if (token.ExpirationDate < DateTime.UtcNow)
                    {
                        AuthenticationManager.Current.RemoveCredential(token);

                        if (await TryRefreshTokenAsync(token))
                        {
                            AuthenticationManager.Current.AddCredential(token);
                        }
                        else
                        {
                            // Unable to refresh token
                            // Take a guess that this is the result of network connection down for some hours and credentials were not created

                            // Try creating credentials again
                            LayerSettings layerSettings = _credentials[token];
                            await AddCredential(layerSettings);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Failed to refresh expired token: " + e.Message);
            }
        }

        /// <summary>
        /// Turns any refresh exception into false so the caller can fall back to recreating the
        /// credential from its settings.
        /// </summary>
        private async Task<bool> TryRefreshTokenAsync(TokenCredential token)
        {
            try
            {
                await token.RefreshTokenAsync();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Feature layers reload every ten minutes. A WMTS type, or any non-empty layer id, gives a
        /// WMTS layer, with a tile matrix set only when one is given, so a layer of another
        /// non-feature type with an id set still becomes WMTS. Everything else is opened as an
        /// ArcGIS tiled service.
        /// </summary>
        private Layer CreateLayer(LayerSettings layerSettings)
        {
            Uri uri = new Uri(layerSettings.BaseMapLayerServiceUri);
            
            if (layerSettings.Type == LayerType.FeatureLayer)
            {
                return new FeatureLayer(uri)
                {
                    RefreshInterval = TimeSpan.FromMinutes(10),
                };
            }

            if (layerSettings.Type == LayerType.WmtsLayer || !String.IsNullOrEmpty(layerSettings.BaseMapLayerId))
            {
                return String.IsNullOrEmpty(layerSettings.TileMatrixSetId)
                    ? new WmtsLayer(uri, layerSettings.BaseMapLayerId)
                    : new WmtsLayer(uri, layerSettings.BaseMapLayerId, layerSettings.TileMatrixSetId);
            }

            return new ArcGISTiledLayer(uri);
        }

        /// <summary>
        /// Logs an information anomaly per added layer, including the opacity actually applied to
        /// it.
        /// </summary>
        private void EmitAnomalyMapLayerAdded(Layer layer, LayerSettings layerSettings)
        {
            Model.EmitAnomaly("ArcGIS map layer added", GetType().FullName, IssueLevel.Information,
                $"Type={layer.GetType().Name}, Source={layerSettings.BaseMapLayerServiceUri}, AuthenticationMethod={layerSettings.AuthenticationMethod}, Opacity={layer.Opacity}");
        }

        private void Map_Loaded(object sender, EventArgs e)
        {
            // IWR-303: allow data context to settle to be able to get proper FullExtent for layers
            Dispatcher.BeginInvoke(new Action(() => { TryUpdateViewpoint(); }), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Transparent mode removes the grid, paints the map white and applies the pixel effect
        /// with a 0.99 intensity limit. Opaque mode restores the grid captured on load and removes
        /// the effect, but leaves the map background colour as it is.
        /// </summary>
        private void UpdateMapBackground(bool isMapBackgroundTransparent)
        {
            if (isMapBackgroundTransparent)
            {
                _esriMapView.BackgroundGrid = null;
                _esriMapView.Map.BackgroundColor = Color.White;
                _esriMapView.Effect = new SatuatedPixelsTansparentEffect
                {
                    IntensityLimit = 0.99,
                };
            }
            else
            {
                _esriMapView.BackgroundGrid = _originalBackgroundGrid;
                _esriMapView.Effect = null;
            }
        }

        /// <summary>
        /// Returns false and publishes a reason when the map or base layer is missing or not
        /// loaded, the target cannot be computed, or the target lies outside the base layer. On
        /// success it publishes an empty message, which replaces any earlier error.
        /// </summary>
        private bool TryUpdateViewpoint()
        {
            TryRefreshExpiredTokens();

            try
            {
                if (_esriMapView.Map == null || _baseLayer == null)
                {
                    Model.PublichErrorMessage(_map, "Map not configured");
                    return false;
                }

                if (_baseLayer.LoadStatus != LoadStatus.Loaded)
                {
                    Model.PublichErrorMessage(_map, "Base layer not loaded");
                    return false;
                }

                // Zero removes the scale limits on both map and base layer, so SetViewpoint can
                // zoom to whatever extent the application asks for.
                _esriMapView.Map.MinScale = _baseLayer.MinScale = 0;
                _esriMapView.Map.MaxScale = _baseLayer.MaxScale = 0;

                Geometry targetGeometry;
                if (!TryGetTargetGeometry(out targetGeometry))
                {
                    return false;
                }

                // Stay withing the layer full extent
                Geometry envelope = GeometryEngine.Intersection(targetGeometry, _baseLayer.FullExtent);

                // A target that partly overlaps the full extent is cut down to the overlap; with
                // no overlap the intersection is empty and the view is left as it is.
                if (envelope.IsEmpty)
                {
                    Model.PublichErrorMessage(_map, "Target geometry is outside base layer extent");
                    return false;
                }
                
                var viewpoint = new Viewpoint(envelope);
                // Only the first successful fit after a rebuild becomes the initial viewpoint,
                // since UpdateMap starts each time from a new map; later fits move the view
                // without changing it.
                if (_esriMapView.Map.InitialViewpoint == null)
                {
                    _esriMapView.Map.InitialViewpoint = viewpoint;
                }

                _esriMapView.SetViewpoint(viewpoint);

                // Uses the unclipped target, so the transform stretches the control to the
                // requested area even when the viewpoint had to be clipped.
                UpdateRenderTransformMatrix(targetGeometry);
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
                Model.PublichErrorMessage(_map, e.ToString());
                Model.EmitAnomaly(e.Message, GetType().FullName, IssueLevel.Warning, e.ToString());
                return false;
            }

            Model.PublichErrorMessage(_map, String.Empty);             
            return true;
        }

        /// <summary>
        /// Turns the application map's bounding box into an envelope in its own SRID and projects
        /// it into the map view's spatial reference. Any failure, for example _map or its SRS being
        /// unset, publishes a message and returns false.
        /// </summary>
        private bool TryGetTargetGeometry(out Geometry targetGeometry)
        {
            try
            {
                var mapCoordinates = _map.GetBoundingBox();
                int srid = (int)_map.Srs.Srid;

                // Envelope takes xMin, yMin, xMax, yMax: upper-left gives xMin and yMax,
                // lower-right gives xMax and yMin, e.g. UL(10,50) and LR(20,40) give 10,40 to
                // 20,50.
                var envelope = new Envelope(mapCoordinates.UpperLeft.X, mapCoordinates.LowerRight.Y,
                    mapCoordinates.LowerRight.X, mapCoordinates.UpperLeft.Y, SpatialReference.Create(srid));

                targetGeometry = GeometryEngine.Project(envelope, _esriMapView.SpatialReference);
                return true;
            }
            catch (Exception e)
            {
                Model.PublichErrorMessage(_map, "Failed to calculate target geometry: " + e.Message);
                targetGeometry = null;
                return false;
            }
        }

        /// <summary>
        /// Maps the control's corners to map coordinates to get the visible extent, then scales and
        /// shifts the control so the target extent fills it. If either corner has no map location,
        /// the transform goes back to identity.
        /// </summary>
        private void UpdateRenderTransformMatrix(Geometry targetGeometry)
        {
            MapPoint upperLeft = _esriMapView.ScreenToLocation(new Point(0, 0));
            MapPoint lowerRight = _esriMapView.ScreenToLocation(new Point(ActualWidth, ActualHeight));

            if (upperLeft != null && lowerRight != null)
            {
                var visibleExtent = new Envelope(upperLeft, lowerRight);

                // Example: visible width 200 and target width 100 give scaleX 2, stretching the
                // target across the whole control.
                double scaleX = visibleExtent.Extent.Width / targetGeometry.Extent.Width;
                double scaleY = visibleExtent.Extent.Height / targetGeometry.Extent.Height;

                // Pixel offset of the target's top-left from the visible top-left. X is negated
                // and Y is not because screen Y grows downward; a target XMin 10 units right of
                // the visible XMin, visible width 100 and ActualWidth 500 give translateX -50.
                double translateX = -(targetGeometry.Extent.XMin - visibleExtent.Extent.XMin) / visibleExtent.Extent.Width * ActualWidth;
                double translateY = (targetGeometry.Extent.YMax - visibleExtent.Extent.YMax) / visibleExtent.Extent.Height * ActualHeight;

                // The offset is multiplied by the scale because it is applied after scaling: a
                // target edge at pixel 50 with scale 2 moves to 100, and the offset of -50 times 2
                // puts it at 0.
                _transform.Matrix = new Matrix(scaleX, 0, 0, scaleY, translateX * scaleX, translateY * scaleY);
            }
            else
            {
                _transform.Matrix = Matrix.Identity;
            }
        }
    }
}
