/*
 * Draws a collection of selectable, property-notifying entities on a canvas over a map, one
 * DrawingVisual per entity. It turns mouse input into highlighting, selection, context menus, tool
 * tips and activation. Two dictionaries pair visuals and entities both ways, and each add or
 * remove updates the canvas and both dictionaries together. When the map moves, is turned or is
 * resized, the last drawing is warped with a RenderTransform, and a dispatcher timer schedules a
 * full redraw that takes a new snapshot and clears the transform. Subclasses draw in DrawEntity; a
 * false result from it queues a bitmap cache refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using Microsoft.Practices.Prism.Regions;

namespace valtaZo.Sylar.Common
{
    public abstract class VisualMapOverlayBase<T> : EntityMapOverlayBase where T : class, ISelectable, INotifyPropertyChanged
    {
        /// <summary>
        /// This is the delay between a map change or resize and the full redraw; until the redraw,
        /// the warped old drawing is shown.
        /// </summary>
        private static readonly TimeSpan _drawDelay = TimeSpan.FromSeconds( 2 );

        /// <summary>
        /// Set as this control's CacheMode; ForceUpdateBitmapCache toggles its ClearType flag to
        /// make it render again.
        /// </summary>
        private readonly BitmapCache _bitmapCache = new BitmapCache();
        private readonly DispatcherTimer _drawTimer;
        /// <summary>
        /// Reverse lookup from a hit-tested visual to its entity, kept in step with _visualMap.
        /// </summary>
        private readonly Dictionary<DrawingVisual, T> _entityMap = new Dictionary<DrawingVisual, T>();
        private readonly DispatcherTimer _updateCacheTimer;
        private readonly Dictionary<T, DrawingVisual> _visualMap = new Dictionary<T, DrawingVisual>();
        private DrawingCanvas _drawingCanvas;

        private ObservableCollection<T> _entities = new ObservableCollection<T>();
        private Map _map;

        private BoundingBox _mapBoundingbox = BoundingBox.Empty;

        /// <summary>
        /// _renderSize, _renderYaw and _renderViewState snapshot the view at the last full draw;
        /// UpdateRenderTransform maps from this snapshot to the current view.
        /// </summary>
        private Size _renderSize;
        private double _renderYaw;
        private ViewState _renderViewState;
        /// <summary>
        /// Stays false until the first Loaded; before then, visuals may be created but are not
        /// drawn.
        /// </summary>
        private bool _viewLoaded;

        public VisualMapOverlayBase()
        {
            _drawTimer = new DispatcherTimer( DispatcherPriority.Normal );
            _drawTimer.Tick += _drawTimer_Tick;

            _updateCacheTimer = new DispatcherTimer( DispatcherPriority.Normal );
            _updateCacheTimer.Tick += _updateCacheTimer_Tick;

            InitializeComponent();

            CacheMode = _bitmapCache;

            Loaded += OnViewLoaded;
            Unloaded += OnViewUnloaded;
        }

        public Map Map
        {
            get { return _map; }
        }

        public BoundingBox MapBoundingBox
        {
            get { return _mapBoundingbox; }
        }

        /// <summary>
        /// Builds the single child canvas at this control's size. Its ContextMenu and ToolTip are
        /// bound to EntityContextMenu and EntityToolTip on this control, and the mouse handlers
        /// point their DataContext at the entity under the pointer.
        /// </summary>
        private void InitializeComponent()
        {
            _drawingCanvas = new DrawingCanvas { ClipToBounds = true };
            _drawingCanvas.SetBinding( WidthProperty, new Binding( "ActualWidth" ) { Source = this } );
            _drawingCanvas.SetBinding( HeightProperty, new Binding( "ActualHeight" ) { Source = this } );
            _drawingCanvas.SetBinding( ContextMenuProperty, new Binding( "EntityContextMenu" ) { Source = this } );
            _drawingCanvas.SetBinding( ToolTipProperty, new Binding( "EntityToolTip" ) { Source = this } );

            _drawingCanvas.ContextMenuOpening += _drawingCanvas_ContextMenuOpening;
            _drawingCanvas.ToolTipOpening += _drawingCanvas_ToolTipOpening;
            AddChild( _drawingCanvas );

            ToolTipService.SetShowDuration( _drawingCanvas, 12000 );
        }

        /// <summary>
        /// Visuals and handlers of the old collection are dropped before the new one is subscribed.
        /// Visuals are built and drawn here only after load; before that, OnViewLoaded does it.
        /// </summary>
        public void SetEntities( ObservableCollection<T> observableCollectionOfEntities )
        {
            RemoveAllVisuals();
            _entities.CollectionChanged -= _entities_CollectionChanged;
            foreach( var entity in _entities )
                ( ( INotifyPropertyChanged ) entity ).PropertyChanged -= entity_PropertyChanged;

            _entities = observableCollectionOfEntities;
            _entities.CollectionChanged += _entities_CollectionChanged;
            foreach( var entity in _entities )
                ( ( INotifyPropertyChanged ) entity ).PropertyChanged += entity_PropertyChanged;

            if( _viewLoaded )
            {
                CreateAndAddAllVisuals();
                DispatchDrawAllVisuals( TimeSpan.Zero );
            }
        }

        public bool HasEntity( T ent )
        {
            return _visualMap.ContainsKey( ent );
        }

        protected virtual void OnViewLoaded( object sender, RoutedEventArgs e )
        {
            // The region context must hold a Map by the time the control loads, because the lines
            // below dereference it.
            _map = RegionContext.GetObservableContext( this ).Value as Map;

            // The first snapshot matches the current view, so no transform is needed until the map
            // changes.
            _renderSize = RenderSize;
            _renderYaw = _map.Yaw;
            _renderViewState = _map.ViewState.Clone() as ViewState;
            _mapBoundingbox = _map.GetBoundingBox();

            RegisterEventHandlers();

            _viewLoaded = true;
            // Clearing first matters because Dictionary.Add would throw on an entity that is
            // already mapped, for example from an earlier load or from items added before load.
            RemoveAllVisuals();
            CreateAndAddAllVisuals();
            DispatchDrawAllVisuals( TimeSpan.Zero );
        }

        protected virtual void OnViewUnloaded( object sender, RoutedEventArgs e )
        {
            // Only the map handlers are removed; collection and entity subscriptions stay, so
            // visuals keep tracking the collection while the control is unloaded.
            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            _map.YawChanged += _map_YawChanged;
            _map.ViewState.PropertyChanged += viewState_PropertyChanged;
        }

        private void UnregisterEventHandlers()
        {
            _map.YawChanged -= _map_YawChanged;
            _map.ViewState.PropertyChanged -= viewState_PropertyChanged;
        }

        protected virtual void OnBeginRedraw()
        {
            // Do nothing
        }

        protected virtual void OnEndRedraw()
        {
            // Do nothing
        }

        protected override void OnRenderSizeChanged( SizeChangedInfo sizeInfo )
        {
            base.OnRenderSizeChanged( sizeInfo );

            // Before load, _map is null and a resize does nothing.
            if( _map != null )
            {
                _mapBoundingbox = _map.GetBoundingBox();

                UpdateRenderTransform();

                DispatchDrawAllVisuals( _drawDelay );
            }
        }

        private void SetPlacementTargetDataContext( object dataContext )
        {
            _drawingCanvas.DataContext = dataContext;
        }

        /// <summary>
        /// Each entity gets exactly one visual; adding an entity that is already present throws
        /// from Dictionary.Add.
        /// </summary>
        private DrawingVisual CreateAndAddVisual( T ent )
        {
            var visual = new DrawingVisual();
            _drawingCanvas.AddVisual( visual );
            _entityMap.Add( visual, ent );
            _visualMap.Add( ent, visual );
            return visual;
        }

        private void CreateAndAddAllVisuals()
        {
            foreach( var ent in _entities )
            {
                CreateAndAddVisual( ent );
            }
        }

        private void RemoveVisual( T ent )
        {
            // The indexer throws if the entity has no visual.
            var visual = _visualMap[ent];
            _drawingCanvas.RemoveVisual( visual );
            _entityMap.Remove( visual );
            _visualMap.Remove( ent );
        }

        private void RemoveAllVisuals()
        {
            _drawingCanvas.Clear();
            _visualMap.Clear();
            _entityMap.Clear();
        }

        /// <summary>
        /// When DrawEntity returns false, a cache refresh is queued; an entity without a visual is
        /// ignored.
        /// </summary>
        protected void DrawVisual( T ent )
        {
            OnBeginRedraw();

            DrawingVisual visual;
            if( _visualMap.TryGetValue( ent, out visual ) && DrawEntity( visual, ent ) == false )
                DispatchUpdateBitmapCache();

            OnEndRedraw();
        }

        /// <summary>
        /// Selection queues a cache refresh whatever SelectEntity drew.
        /// </summary>
        protected void SelectVisual( T ent )
        {
            OnBeginRedraw();

            DrawingVisual visual;
            if( _visualMap.TryGetValue( ent, out visual ) == true )
            {
                SelectEntity( visual, ent );
                DispatchUpdateBitmapCache();
            }

            OnEndRedraw();
        }

        /// <summary>
        /// Results are OR-ed, so the cache refresh is queued only when every call returns false;
        /// for example, results of false, true and false skip the refresh. Each entity must already
        /// have a visual.
        /// </summary>
        protected void DrawEntities( IEnumerable<T> entities )
        {
            OnBeginRedraw();

            bool result = false;
            foreach( var ent in entities )
            {
                var visual = _visualMap[ent];
                result |= DrawEntity( visual, ent );
            }
            if( !result )
                DispatchUpdateBitmapCache();

            OnEndRedraw();
        }

        /// <summary>
        /// Unlike the other draw paths, this one refreshes the cache at once instead of queuing the
        /// refresh.
        /// </summary>
        protected void DrawAllVisuals()
        {
            OnBeginRedraw();

            bool result = false;
            foreach( var ent in _visualMap )
                result |= DrawEntity( ent.Value, ent.Key );
            if( !result )
                ForceUpdateBitmapCache();

            OnEndRedraw();
        }

        protected void MoveToFront( Visual visual )
        {
            _drawingCanvas.MoveToFront( visual );
        }

        /// <summary>
        /// Get whether to redraw when the given property has changed.
        /// By default, this always returns true, but override this method to control when to redraw.
        /// </summary>
        protected virtual bool ShouldDrawEntiryWhenPropertyChanged( string propertyName )
        {
            return true;
        }

        /// <summary>
        /// Draws one entity into its visual; false asks for a bitmap cache refresh, and true leaves
        /// the cache alone.
        /// </summary>
        protected abstract bool DrawEntity( DrawingVisual visual, T ent );

        /// <summary>
        /// By default, selection redraws the entity like any other change.
        /// </summary>
        protected virtual void SelectEntity( DrawingVisual visual, T ent )
        {
            DrawEntity( visual, ent );
        }

        /// <summary>
        /// Yaw and view-state changes take the same path as a resize: the old drawing is warped
        /// now, and a full redraw follows after _drawDelay.
        /// </summary>
        private void _map_YawChanged( object sender, EventArgs e )
        {
            _mapBoundingbox = _map.GetBoundingBox();
            UpdateRenderTransform();
            DispatchDrawAllVisuals( _drawDelay );
        }

        private void viewState_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            _mapBoundingbox = _map.GetBoundingBox();
            UpdateRenderTransform();
            DispatchDrawAllVisuals( _drawDelay );
        }

        /// <summary>
        /// Fits the drawing made at snapshot time to the current view. scale is the snapshot ground
        /// resolution divided by the current one: if renderResolution is 2 and currentResolution is
        /// 1, the drawing doubles in size. The translation puts the current look-at point, given in
        /// snapshot view coordinates, at the control's centre. The rotation about the centre adds
        /// the yaw turned since the snapshot and is applied first, because group children apply in
        /// order.
        /// </summary>
        private void UpdateRenderTransform()
        {
            var width = ActualWidth;
            var height = ActualHeight;
            var lookAt = MapHelper.GetViewPosition( _map.ViewState.LookAt, _renderSize, _renderViewState, _map.Yaw );
            var renderResolution = MapHelper.CalculateGroundResolution( _renderViewState.HeightAboveGround, _renderSize.Width, _renderSize.Height );
            var currentResolution = MapHelper.CalculateGroundResolution( _map.ViewState.HeightAboveGround, width, height );
            var scale = renderResolution / currentResolution;

            var translate = new MatrixTransform( scale, 0, 0, scale, -scale * lookAt.X + width / 2, -scale * lookAt.Y + height / 2 );
            var rotate = new RotateTransform( _map.Yaw - _renderYaw, width / 2, height / 2 );

            var transformGroup = new TransformGroup();
            transformGroup.Children.Add( rotate );
            transformGroup.Children.Add( translate );
            RenderTransform = transformGroup;
        }

        /// <summary>
        /// Projects a map point with the snapshot size and view state but the current yaw, then
        /// converts it from this control's coordinates to the canvas's.
        /// </summary>
        public Point GetRenderPosition( Point point )
        {
            return TranslatePoint( MapHelper.GetViewPosition( point, _renderSize, _renderViewState, _map.Yaw ), _drawingCanvas );
        }

        protected void DispatchDrawAllVisuals( TimeSpan delay )
        {
            // Nothing is scheduled before the map is known; a zero delay draws on the next
            // dispatcher pass.
            if( _map != null )
            {
                _drawTimer.Interval = delay;
                _drawTimer.Start();
            }
        }

        private void _drawTimer_Tick( object sender, EventArgs e )
        {
            // Stopped first, so each scheduling causes one redraw.
            _drawTimer.Stop();

            // The redraw uses a new snapshot of the current view, so the warp transform is
            // removed.
            _renderSize = RenderSize;
            _renderYaw = _map.Yaw;
            _renderViewState = _map.ViewState.Clone() as ViewState;
            RenderTransform = null;
            if( _entities != null )
                DrawAllVisuals();
        }

        private void DispatchUpdateBitmapCache()
        {
            // A zero-interval timer queues the refresh to run on a later dispatcher pass.
            _updateCacheTimer.Interval = TimeSpan.Zero;
            _updateCacheTimer.Start();
        }

        private void _updateCacheTimer_Tick( object sender, EventArgs e )
        {
            _updateCacheTimer.Stop();
            ForceUpdateBitmapCache();
        }

        private void ForceUpdateBitmapCache()
        {
            // Toggle the Clear Type property to trigger updating of the bitmap cache
            _bitmapCache.EnableClearType = !_bitmapCache.EnableClearType;
        }

        private void _entities_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            // A Move only reorders items and needs no visual change. A Replace carries both new
            // and old items and runs both branches below.
            if( e.Action == NotifyCollectionChangedAction.Move )
                return;

            if( e.NewItems != null )
            {
                foreach( T ent in e.NewItems.Cast<T>() )
                {
                    // Add PropertyChanged notification for the new item
                    ( ( INotifyPropertyChanged ) ent ).PropertyChanged += entity_PropertyChanged;

                    // Create a new visual object
                    CreateAndAddVisual( ent );
                }

                // Visuals for new items are created even before load but drawn only after it.
                if( _viewLoaded )
                    DrawEntities( e.NewItems.Cast<T>() );
            }

            if( e.OldItems != null )
            {
                foreach( T ent in e.OldItems.Cast<T>() )
                {
                    // Remove PropertyChanged notification for the old item
                    ( ( INotifyPropertyChanged ) ent ).PropertyChanged -= entity_PropertyChanged;

                    // Remove the visual object
                    RemoveVisual( ent );
                }
            }

            // A Reset carries no item lists, so subscriptions are rebuilt from the maps and the
            // collection: handlers come off every entity that had a visual and go onto every
            // current one. Then all visuals are rebuilt.
            if( e.Action == NotifyCollectionChangedAction.Reset )
            {
                foreach( var ent in _visualMap.Keys )
                    ( ( INotifyPropertyChanged ) ent ).PropertyChanged -= entity_PropertyChanged;
                foreach( var ent in _entities )
                    ( ( INotifyPropertyChanged ) ent ).PropertyChanged += entity_PropertyChanged;

                RemoveAllVisuals();
                CreateAndAddAllVisuals();
                DispatchDrawAllVisuals( TimeSpan.Zero );
            }
        }

        private void entity_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // With the default override, an IsSelected change goes through both SelectVisual and
            // DrawVisual.
            if( sender is ISelectable && e.PropertyName == "IsSelected" )
                SelectVisual( sender as T );

            if( ShouldDrawEntiryWhenPropertyChanged( e.PropertyName ) == true )
                DrawVisual( sender as T );
        }

        /// <summary>
        /// Hit-tests the pointer and makes the hit entity the canvas DataContext, so the bound
        /// context menu binds to it; a miss leaves the previous DataContext in place.
        /// </summary>
        private void _drawingCanvas_ContextMenuOpening( object sender, ContextMenuEventArgs e )
        {
            var pt = Mouse.GetPosition( this );
            var visual = _drawingCanvas.GetVisual( pt ) as DrawingVisual;
            if( visual != null )
            {
                var ent = _entityMap[visual];
                Root.Instance.HighlightedObject = ent;

                SetPlacementTargetDataContext( ent );
            }
        }

        private void _drawingCanvas_ToolTipOpening( object sender, ToolTipEventArgs e )
        {
            var pt = Mouse.GetPosition( this );
            var visual = _drawingCanvas.GetVisual( pt ) as DrawingVisual;
            if( visual != null )
            {
                var ent = _entityMap[visual];
                SetPlacementTargetDataContext( ent );
            }
        }

        /// <summary>
        /// Hovering over an entity makes it the globally highlighted object.
        /// </summary>
        protected override void OnMouseEnter( MouseEventArgs e )
        {
            base.OnMouseEnter( e );

            var pt = e.GetPosition( this );
            var visual = _drawingCanvas.GetVisual( pt ) as DrawingVisual;
            if( visual != null )
            {
                var ent = _entityMap[visual];
                Root.Instance.HighlightedObject = ent;
            }
        }

        /// <summary>
        /// Moving the pointer also updates the DataContext, so the tool tip follows the entity
        /// under it.
        /// </summary>
        protected override void OnMouseMove( MouseEventArgs e )
        {
            base.OnMouseMove( e );

            var pt = e.GetPosition( this );
            var visual = _drawingCanvas.GetVisual( pt ) as DrawingVisual;
            if( visual != null )
            {
                var ent = _entityMap[visual];
                Root.Instance.HighlightedObject = ent;

                SetPlacementTargetDataContext( ent );
            }
        }

        protected override void OnMouseLeave( MouseEventArgs e )
        {
            base.OnMouseLeave( e );

            Root.Instance.HighlightedObject = null;
        }

        /// <summary>
        /// A click on an entity toggles its selection within this overlay's collection and marks
        /// the event handled; clicks on empty areas pass on.
        /// </summary>
        protected override void OnMouseLeftButtonDown( MouseButtonEventArgs e )
        {
            base.OnMouseLeftButtonDown( e );

            var pt = e.GetPosition( this );
            var visual = _drawingCanvas.GetVisual( pt ) as DrawingVisual;
            if( visual != null )
            {
                var ent = _entityMap[visual];
                SelectionHelper.ToggleSelect( ent, _entities );
                e.Handled = true;
            }
        }

        protected override void OnMouseLeftButtonUp( MouseButtonEventArgs e )
        {
            // A left button release is marked handled whether or not an entity was hit.
            e.Handled = true;
            base.OnMouseLeftButtonUp( e );
        }

        /// <summary>
        /// A right click selects an unselected entity before its context menu opens and leaves an
        /// already selected one as it is.
        /// </summary>
        protected override void OnMouseRightButtonDown( MouseButtonEventArgs e )
        {
            base.OnMouseRightButtonDown( e );

            var pt = e.GetPosition( this );
            var visual = _drawingCanvas.GetVisual( pt ) as DrawingVisual;
            if( visual != null )
            {
                var ent = _entityMap[visual];
                if( ent.IsSelected == false )
                    SelectionHelper.ToggleSelect( ent, _entities );
            }
        }

        /// <summary>
        /// A double click on an entity runs ActivateCommand with the entity as parameter and this
        /// overlay as target, and is handled in the preview phase.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick( MouseButtonEventArgs e )
        {
            base.OnPreviewMouseDoubleClick( e );

            var pt = e.GetPosition( this );
            var visual = _drawingCanvas.GetVisual( pt ) as DrawingVisual;
            if( visual != null )
            {
                var ent = _entityMap[visual];
                ActivateCommand.Execute( ent, this );
                e.Handled = true;
            }
        }
    }
}
