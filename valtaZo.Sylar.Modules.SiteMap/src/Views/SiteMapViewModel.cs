/*
 * Keeps a collection of layer presenters in step with the layer service's map layers and with the
 * part of the map that is on screen. When the view loads, the map is stored and three sources are
 * subscribed: application settings, the map layer collection and the map's view state. Each source
 * marks the presenters stale and schedules one rebuild at dispatcher idle priority. The rebuild
 * drops presenters whose folder is gone or whose layer no longer covers enough of the view, then
 * resolves presenters for newly visible layers by format from the Unity container. Presenters and
 * layers are matched by Folder. Unloading detaches the handlers.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.SiteMap.Infrastructure;
using System.Diagnostics;
using System.Windows;
using System.Collections.ObjectModel;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;
using System.Linq;
using System.Windows.Threading;

namespace valtaZo.Sylar.Modules.SiteMap.Views
{
   /// <summary>
   /// ViewModel for the <see cref="SiteMapView"/> view.
   /// </summary>
   class SiteMapViewModel : NotificationObject
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="SiteMapViewModel"/> class.
      /// </summary>
      /// <param name="container">The Unity container.</param>
      /// <param name="layerService">The layer service.</param>
      /// <param name="coordinateTransformService">The coordinate transformation service.</param>
      public SiteMapViewModel(IUnityContainer container, ILayerService layerService, ICoordinateTransformService coordinateTransformService)
      {
         _container = container;
         _layerService = layerService;
         _coordinateTransformService = coordinateTransformService;
      }

      /// <summary>
      /// Handle events on the model side, which require view re-loading.
      /// </summary>
      private void RegisterEventHandlers()
      {
         // Every path from these three sources ends in UpdateLayerPresenters. _map must already be
         // set, because _map.ViewState is read here.
         Properties.Settings.Default.PropertyChanged += new PropertyChangedEventHandler(Properties_Settings_Default_PropertyChanged);
         _layerService.MapLayers.CollectionChanged += new NotifyCollectionChangedEventHandler(_layerService_MapLayers_CollectionChanged);
         _map.ViewState.PropertyChanged += new PropertyChangedEventHandler(ViewState_PropertyChanged);
      }

      /// <summary>
      /// Stop handling events on the model side.
      /// </summary>
      private void UnregisterEventHandlers()
      {
         // A newly created delegate still removes the earlier subscription, because delegates
         // compare equal when their target and method match.
         Properties.Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(Properties_Settings_Default_PropertyChanged);
         _layerService.MapLayers.CollectionChanged -= new NotifyCollectionChangedEventHandler(_layerService_MapLayers_CollectionChanged);
         _map.ViewState.PropertyChanged -= new PropertyChangedEventHandler(ViewState_PropertyChanged);
      }

      /// <summary>
      /// Tries to create a new layer presenter for the specified layer information, and add it.
      /// </summary>
      /// <param name="info">The <see cref="MapLayerInfo"/>.</param>
      private void TryAddLayerPresenter(MapLayerInfo info)
      {
         // Any failure is logged and the layer is skipped, whether no presenter is registered
         // under info.Format or a setup call throws. Because no presenter with that Folder is
         // added, the next rebuild tries the layer again.
         try
         {
            // Try to create a layer presenter based on its format.
            var layerPresenter = _container.Resolve<ILayerPresenter>(info.Format);
            layerPresenter.SetLayerSettings(info);
            layerPresenter.SetMap(_map);
            // The presenter is added only after both setup calls succeed, so a half-configured
            // presenter never enters the collection.
            ActiveLayerPresenters.Add(layerPresenter);
         }
         catch (Exception ex)
         {
            Trace.TraceWarning("Failed to add map layer presenter (Format={0}): {1}", info.Format, ex);
         }
      }

      /// <summary>
      /// Checks whether the specified map layer is visible, i.e. if it overlaps the bounding box of the current map by a certain percentage.
      /// </summary>
      /// <param name="info">The <see cref="MapLayerInfo"/>.</param>
      /// <returns><see langword="true" /> if the layer is visible; otherwise, <see langword="false" />.</returns>
      private bool IsLayerVisible(MapLayerInfo info)
      {
         // Get the current bounding box of the map.
         var mapBoundingBox = _map.GetBoundingBox();
         // Get the area of the current bounding box, which is the visible area of the map.
         var mapBoundingBoxArea = mapBoundingBox.Area;
         // Get the spatial reference system of the layer.
         var layerSpatialReferenceSystem = _coordinateTransformService.GetSpatialReferenceSystem(info.Srid);
         // Convert the bounding box of the layer to the current spatial reference system.
         var layerBoundingBox = _coordinateTransformService.Convert(info.BoundingBox, layerSpatialReferenceSystem, _map.Srs);
         // Check whether the layer is useful at all.
         if (!layerBoundingBox.IsValid)
            return false;
         // Calculate the area of the current map bounding box covered by the layer bounding box and check whether it exceed the minimum coverage.
         var layerIsVisible = ((mapBoundingBox.Intersect(layerBoundingBox).Area / mapBoundingBoxArea) > _minimumLayerCoverage);
         // With the 0.0001 threshold, a map box of area 1,000,000 needs an intersection larger
         // than 100. An overlap of 50 gives 0.00005 and the layer counts as hidden; an overlap of
         // 200 gives 0.0002 and it counts as visible.
         return layerIsVisible;
      }

      /// <summary>
      /// Activates the layer presenters corresponding to the map layers that are now visible.
      /// </summary>
      private void DoUpdateLayerPresenters()
      {
         // The flag merges queued rebuilds. Several events can each schedule a call, but only the
         // first call to run does the work, and the others return at once.
         if (!_layersAreInvalid)
            return;
         // The flag is cleared before the work starts. An event raised during the rebuild
         // therefore sets it again and schedules a fresh pass.
         _layersAreInvalid = false;
         // Deactive all currently invisible layer presenters.
         foreach (var layerPresenter in ActiveLayerPresenters.Where(l => !_layerService.MapLayers.Any(i => i.Folder == l.Info.Folder) || !IsLayerVisible(l.Info)).ToList())
         {
            // ToList takes a snapshot, because removing from ActiveLayerPresenters while
            // enumerating it directly would throw. A presenter is removed when no map layer has
            // its Folder or when its layer falls below the coverage threshold.
            ActiveLayerPresenters.Remove(layerPresenter);
         }
         // Activate all new visible layer presenters.
         foreach (var layer in _layerService.MapLayers.Where(i => IsLayerVisible(i) && !ActiveLayerPresenters.Any(l => l.Info.Folder == i.Folder)))
         {
            // The added layer has the highest Z-order of all active layers and thus will be drawn upon all others.
            TryAddLayerPresenter(layer);
         }
      }

      /// <summary>
      /// Marks the presenters stale and defers the rebuild to ApplicationIdle priority. A burst of
      /// settings, layer or view changes then causes one rebuild after pending dispatcher work is
      /// done.
      /// </summary>
      private void UpdateLayerPresenters()
      {
         _layersAreInvalid = true;
         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
         {
            DoUpdateLayerPresenters();
         }), DispatcherPriority.ApplicationIdle);
      }

      /// <summary>
      /// Called when the corresponding view has been loaded.
      /// </summary>
      /// <param name="context">The context.</param>
      public void ViewLoaded(Map context)
      {
         // Map must be assigned before RegisterEventHandlers subscribes to the map's ViewState, so
         // the context has to be a non-null Map.
         Map = context;
         RegisterEventHandlers();
         UpdateLayerPresenters();
         _viewLoaded = true;
      }

      /// <summary>
      /// Called when the corresponding view has been unloaded.
      /// </summary>
      public void ViewUnloaded()
      {
         // An Unloaded without a preceding Loaded finds nothing subscribed and does nothing.
         if (_viewLoaded)
         {
            UnregisterEventHandlers();
            _viewLoaded = false;
         }
      }

      /// <summary>
      /// Sets the size of the corresponding view.
      /// </summary>
      /// <param name="size">The size.</param>
      public void SetViewSize(Size size)
      {
         _viewSize = size;
      }

      void Properties_Settings_Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Any change to any application setting triggers a rebuild pass.
         UpdateLayerPresenters();
      }

      /// <summary>
      /// Called when the collection of map layers is changed, e.g. if a map layer is added or removed.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
      void _layerService_MapLayers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // Removals take effect at once, so presenters of deleted layers disappear immediately.
         // Added layers get presenters only in the deferred pass below.
         if (e.Action == NotifyCollectionChangedAction.Reset)
            // The collection has been cleared and all elements must be removed from the active layers.
            ActiveLayerPresenters.Clear();
         else if (e.OldItems != null)
            // Remove all active layers that match the deleted map layers.
            foreach (MapLayerInfo info in e.OldItems)
               foreach (var layer in ActiveLayerPresenters.Where(l => l.Info.Folder == info.Folder).ToList())
                  ActiveLayerPresenters.Remove(layer);
         // The collection of layers is changed through a Preference ViewModel which IS modal, thus causing
         // this event handler to be called before the last changes to the application settings must be reverted.
         // This means that a newly added layer might not be displayed because the layer service layer is cleared
         // when the Preferences is canceled.
         // Thus the layer update is deferred until the window message queue is empty.
         // Activate all visible map layers (at the new Z-order) that does not have an active layer presenter.
         UpdateLayerPresenters();
      }

      void ViewState_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Any change to the map's view state checks again which layers cover the visible area.
         UpdateLayerPresenters();
      }

      /// <summary>
      /// Gets the map.
      /// </summary>
      public Map Map
      {
         get { return _map; }
         private set
         {
            // This is a reference comparison, so PropertyChanged is raised only when a different
            // Map instance is assigned.
            if (value != Map)
            {
               _map = value;
               RaisePropertyChanged("Map");
            }
         }
      }

      /// <summary>
      /// Gets the collection of presenters for currently loaded map layers.
      /// </summary>
      public ObservableCollection<ILayerPresenter> ActiveLayerPresenters { get; } = new ObservableCollection<ILayerPresenter>();

      private readonly IUnityContainer _container;
      private readonly ILayerService _layerService;
      private readonly ICoordinateTransformService _coordinateTransformService;
      private Map _map;
      private Size _viewSize;
      private bool _viewLoaded;
      private bool _layersAreInvalid;
      /// <summary>
      /// A layer is shown only if it covers more than this fraction of the map's visible area. The
      /// field is static, so all instances share it.
      /// </summary>
      private static double _minimumLayerCoverage = 0.0001;
   }
}
