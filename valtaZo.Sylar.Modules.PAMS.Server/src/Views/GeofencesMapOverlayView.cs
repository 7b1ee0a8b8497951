/*
 * Draws a map overlay of geofence polygons, each as a WPF DrawingVisual on a drawing canvas, and
 * lets the user select geofences and edit their vertices with the mouse. After SetGeofences hands
 * over the collection, collection and per-geofence change events rebuild the visuals of the
 * affected geofence. Map view, size, visibility and settings changes only repaint the existing
 * visuals through RedrawAll. _visualMap ties every visual back to its Geofence, Edge or Vertex,
 * and hit testing, removal and redrawing all rely on it. The map is read from the region context
 * on Loaded, so drawing and map event wiring start only then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
	{
	/// <summary>
	/// Interaction logic for GeofencesMapOverlayView.xaml
	/// </summary>
	internal partial class GeofencesMapOverlayView : UserControl, IGeofencesMapOverlayView, IProvideHeader
		{
		#region Static fields

		// For materials and wastes
		private static Brush[] _materialBrushArray = Application.Current.FindResource (Sylar.Infrastructure.ResourceKeys.MaterialBrushArrayKey) as Brush[];
		/// <summary>
		/// Material and waste brushes come from application resources and are indexed by material
		/// id modulo the array length, so colours repeat once ids exceed the array size.
		/// </summary>
		private static Brush[] _wasteBrushArray = Application.Current.FindResource (Sylar.Infrastructure.ResourceKeys.WasteBrushArrayKey) as Brush[];
		/// <summary>
		/// Static caches are shared by every instance of this view; fill and border brushes are
		/// keyed by material id, and pens are keyed by brush instance.
		/// </summary>
		private static Dictionary<uint, Brush> _brushCache = new Dictionary<uint, Brush> ();
		private static Dictionary<uint, Brush> _borderBrushCache = new Dictionary<uint, Brush> ();
		private static Dictionary<Brush, Pen> _borderPenCache = new Dictionary<Brush, Pen> ();

		#endregion

		#region Static constants

		/// <summary>
		/// Geofence outlines are drawn only while the map's HeightAboveGround is below this value;
		/// above it polygons get fill only.
		/// </summary>
		private const double draw_edges_below_height = 7500;

		#endregion

		#region Private fields

		private readonly IRegionManager _regionManager = null;
		private readonly ICoordinateTransformService _coordinateTransformService = null;
		private readonly IEventAggregator _eventAggregator;
		private ObservableCollection<Geofence> _geofences = null;
		/// <summary>
		/// Mouse handlers are attached only while this is not NoEdit; see SetGeofenceEditMode.
		/// </summary>
		private GeofenceEditMode _geofenceEditMode = GeofenceEditMode.NoEdit;
		private bool _showDisabledEntities = false;
		/// <summary>
		/// Vertex or edge being dragged; non-null only between a left button press on one in
		/// SelectMove mode and the following button release.
		/// </summary>
		private object _selectedObject = null;
		private Point _startPosition;
		/// <summary>
		/// Last left button press position, in control (view) coordinates, not map coordinates.
		/// </summary>
		private Point _leftMouseDownPosition;
		private Brush _defaultBrush = null;
		private Brush _disabledBrush = null;
		private Brush _highlightBrush = null;
		private Brush _defaultBorderBrush = null;
		private Brush _textBrush = null;
		private Brush _selectedTextBrush = null;
		private Brush _transparentBrush;
		private Pen _selectedEdgePen;
		private Pen _selectedVertexPen;
		/// <summary>
		/// Visible map extent, refreshed on load, on size change and on every view state change;
		/// DrawGeofence skips geofences outside it.
		/// </summary>
		private BoundingBox _viewUtmBoundingBox = new BoundingBox ();
		private Typeface _textTypeface = new Typeface (new FontFamily ("Verdana"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
		private Typeface _boldTypeface = new Typeface (new FontFamily ("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);

		#endregion

		#region Constructors

		/// <summary>
		/// Map-dependent setup is deferred to Loaded, which reads the map from the region context;
		/// the constructor only stores services and hooks Loaded and Unloaded.
		/// </summary>
		public GeofencesMapOverlayView (IRegionManager regionManager, ICoordinateTransformService coordinateTransformService, IEventAggregator eventAggregator)
			{
			_eventAggregator = eventAggregator;
			_regionManager = regionManager;
			_coordinateTransformService = coordinateTransformService;
			InitializeComponent ();
			this.Loaded += new RoutedEventHandler (View_Loaded);
			this.Unloaded += new RoutedEventHandler (View_Unloaded);
			}

		#endregion

		#region Private properties

		private Map _map { get; set; }
		/// <summary>
		/// Maps each visual on the canvas to the Geofence, Edge or Vertex it depicts, so a hit
		/// visual can be resolved back to its object.
		/// </summary>
		private Dictionary<DrawingVisual, Object> _visualMap = new Dictionary<DrawingVisual, Object> ();

		#endregion

		#region Private Melthods

		/// <summary>
		/// Needs _map to be set, so it is called from View_Loaded only after the map is read.
		/// </summary>
		private void RegisterEventHandlers ()
			{
			Settings.Default.PropertyChanged += new PropertyChangedEventHandler (Settings_Default_PropertyChanged);
			_map.ViewState.PropertyChanged += new PropertyChangedEventHandler (_map_ViewState_PropertyChanged);
			_map.SrsChanged += new EventHandler (_map_SridChanged);
			_map.YawChanged += new EventHandler (_map_YawChanged);
			this.SizeChanged += new SizeChangedEventHandler (View_SizeChanged);
			this.IsVisibleChanged += new DependencyPropertyChangedEventHandler (View_IsVisibleChanged);
			}

		/// <summary>
		/// Removing a new delegate instance detaches the handler registered earlier because
		/// delegates bound to the same method and target compare equal; the null check covers
		/// unloading before a map was obtained.
		/// </summary>
		private void UnregisterEventHandlers ()
			{
			Settings.Default.PropertyChanged -= new PropertyChangedEventHandler (Settings_Default_PropertyChanged);
			if (_map != null)
				{
				_map.ViewState.PropertyChanged -= new PropertyChangedEventHandler (_map_ViewState_PropertyChanged);
				_map.SrsChanged -= new EventHandler (_map_SridChanged);
				_map.YawChanged -= new EventHandler (_map_YawChanged);
				}
			this.SizeChanged -= new SizeChangedEventHandler (View_SizeChanged);
			this.IsVisibleChanged -= new DependencyPropertyChangedEventHandler (View_IsVisibleChanged);
			}

		/// <summary>
		/// Only the fill cache is cleared because fill brushes take their opacity from settings,
		/// while cached border brushes are plain clones of the resource brushes.
		/// </summary>
		private void InitializeBrushesAndPens ()
			{
			_brushCache.Clear ();
			_transparentBrush = new SolidColorBrush (Colors.Transparent);
			_defaultBrush = new SolidColorBrush (Settings.Default.DefaultGeofenceFillColor);
			_defaultBrush.Freeze ();
			_defaultBorderBrush = new SolidColorBrush (Settings.Default.DefaultGeofenceBorderColor);
			_defaultBorderBrush.Freeze ();
			_disabledBrush = new SolidColorBrush (Settings.Default.DisabledGeofenceFillColor);
			_disabledBrush.Freeze ();
			_highlightBrush = new SolidColorBrush (Settings.Default.HighlightedGeofenceFillColor);
			_highlightBrush.Freeze ();
			_textBrush = new SolidColorBrush (Settings.Default.GeofenceTextColor);
			_textBrush.Freeze ();
			_selectedTextBrush = new SolidColorBrush (Settings.Default.SelectedGeofenceTextColor);
			_selectedTextBrush.Freeze ();
			// The selected edge pen is transparent but 5 wide, so edges are invisible yet still
			// give a wide hit target for grabbing and dragging.
			_selectedEdgePen = new Pen (_transparentBrush, 5);
			_selectedEdgePen.Freeze ();
			_selectedVertexPen = new Pen (new SolidColorBrush (Settings.Default.SelectedGeofenceVertexColor), 1);
			_selectedVertexPen.Freeze ();
			}

		/// <summary>
		/// Cycles selection through all geofences under the point, smallest bounding box first,
		/// with ties kept in Id order because OrderBy is a stable sort. Example: hits A (area 10),
		/// B (50) and C (100); with nothing selected A is chosen, with B selected C is chosen, and
		/// with C selected it wraps to A. A point that hits no geofence deselects all.
		/// </summary>
		private void SelectNextGeofenceAtPoint (Point p)
			{
			List<Geofence> hitGeofencesOrdered =
			    this.drawingCanvas.GetVisuals (p).Select (o => _visualMap[o as DrawingVisual]).OfType<Geofence> ().OrderBy (g => g.Id).OrderBy (g => g.GetBoundingBox ().Area).ToList ();
			if (hitGeofencesOrdered.Any ())
				{
				Geofence selected = hitGeofencesOrdered.FirstOrDefault (g => g.IsSelected);
				if (selected == null)
					{
					SelectionHelper.Select (hitGeofencesOrdered.First (), _geofences);
					return;
					}
				int index = hitGeofencesOrdered.IndexOf (selected);
				Geofence next = hitGeofencesOrdered.FirstOrDefault (g => hitGeofencesOrdered.IndexOf (g) > index);
				if (next == null)
					{
					next = hitGeofencesOrdered.First ();
					}
				SelectionHelper.Select (next, _geofences);
				}
			else
				{
				SelectionHelper.Deselect (_geofences);
				}
			}

		private Brush GetBrush (Geofence geofence)
			{
			// Cast to object so this is a reference comparison that ignores any == overload on
			// Geofence.
			if ((object) geofence == (object) Root.Instance.HighlightedObject || geofence.IsSelected)
				{
				return _highlightBrush;
				}
			if (!geofence.IsEnabled)
				{
				return _disabledBrush;
				}
			if (!geofence.Materials.Any ())
				{
				return _defaultBrush;
				}
			// Only the first material decides the colour. Example: a non-waste material id 7 with
			// 5 material brushes uses index 7 % 5 = 2.
			Material material = geofence.Materials.First ();
			uint materialId = (uint) material.Id;
			if (!_brushCache.ContainsKey (materialId))
				{
				Brush brush = material.IsWaste ? _wasteBrushArray[materialId % _wasteBrushArray.Length] : _materialBrushArray[materialId % _materialBrushArray.Length];
				// The resource brush is cloned before setting opacity and freezing, so the shared
				// resource itself is left unchanged.
				Brush newBrush = brush.CloneCurrentValue ();
				newBrush.Opacity = Settings.Default.GeofenceFillBrushOpacity;
				newBrush.Freeze ();
				_brushCache[materialId] = newBrush;
				}
			return _brushCache[materialId];
			}

		/// <summary>
		/// Border colour follows the first material at full opacity, except that a selected
		/// geofence is outlined in the selected text colour.
		/// </summary>
		private Brush GetBorderBrush (Geofence geofence)
			{
			if (geofence.IsSelected)
				{
				return _selectedTextBrush;
				}
			if (!geofence.Materials.Any ())
				{
				return _defaultBorderBrush;
				}
			Material material = geofence.Materials.First ();
			uint materialId = (uint) material.Id;
			if (!_borderBrushCache.ContainsKey (materialId))
				{
				Brush brush = material.IsWaste ? _wasteBrushArray[materialId % _wasteBrushArray.Length] : _materialBrushArray[materialId % _materialBrushArray.Length];
				Brush newBrush = brush.CloneCurrentValue ();
				newBrush.Freeze ();
				_borderBrushCache[materialId] = newBrush;
				}
			return _borderBrushCache[materialId];
			}

		/// <summary>
		/// Keyed by brush instance, so each cached or field brush gets exactly one frozen 1-wide
		/// pen; brushes recreated by InitializeBrushesAndPens add new entries.
		/// </summary>
		private Pen GetBorderPen (Brush brush)
			{
			if (!_borderPenCache.ContainsKey (brush))
				{
				Pen borderPen = new Pen (brush, 1);
				borderPen.Freeze ();
				_borderPenCache[brush] = borderPen;
				}
			return _borderPenCache[brush];
			}

		private Brush GetTextBrush (Geofence geofence)
			{
			return geofence.IsSelected ? _selectedTextBrush : _textBrush;
			}

		/// <summary>
		/// Builds up to two lines, "Materials: a, b" and "Loaders: x, y", each ended by a line
		/// break; the result is empty when the geofence has neither.
		/// </summary>
		private String GetDetails (Geofence geofence)
			{
			StringBuilder s = new StringBuilder ();
			Double geoidHeight = Root.Instance.ActiveSite.GeoidHeight;

			if (geofence.Materials.Any ())
				{
				s.Append ("Materials: ");
				foreach (Material m in geofence.Materials)
					{
					s.Append (m.Name);
					if (m != geofence.Materials.Last ())
						{
						s.Append (", ");
						}
					}
				s.AppendLine ();
				}
			if (geofence.Loaders.Any ())
				{
				s.Append ("Loaders: ");
				foreach (Device l in geofence.Loaders)
					{
					s.Append (l.Name);
					if (l != geofence.Loaders.Last ())
						{
						s.Append (", ");
						}
					}
				s.AppendLine ();
				}
			return s.ToString ();
			}

		private void DrawGeofence (DrawingVisual visual, Geofence geofence)
			{
			// RenderOpen replaces whatever the visual held before, so the early returns below
			// leave an empty visual that stays on the canvas and in _visualMap.
			using (DrawingContext dc = visual.RenderOpen ())
				{
				if (geofence.Vertices.Length == 0)
					{
					return;
					}
				// Geofence coordinates are in the active site's reference system, so the box is
				// converted to the map's before testing it against the visible extent.
				BoundingBox viewBoundingBox = _coordinateTransformService.Convert (geofence.GetBoundingBox (), Root.Instance.ActiveSite.Srs, _map.Srs);
				if (!viewBoundingBox.IsInitialized || !viewBoundingBox.IntersectsWith (_viewUtmBoundingBox))
					{
					return;
					}
				double pixelSize = _map.GetGroundResolution ();
				Brush brush = GetBrush (geofence);
				Brush borderBrush = GetBorderBrush (geofence);
				Pen borderPen = _map.ViewState.HeightAboveGround < draw_edges_below_height ? GetBorderPen (borderBrush) : null;
				Brush textBrush = GetTextBrush (geofence);
				EntityDrawer.DrawPolygon (geofence.Vertices, brush, borderPen, _map, this.ActualWidth, this.ActualHeight, dc);
				FormattedText name = new FormattedText (geofence.Name, Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, _textTypeface, Settings.Default.GeofenceMapOverlayFontSize, textBrush);
				// Details use 12/14 of the name font size; a size of 14 gives 12.
				FormattedText details = new FormattedText (GetDetails (geofence), Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, _textTypeface,
				    Settings.Default.GeofenceMapOverlayFontSize * 12 / 14, textBrush);
				// Text sizes are in pixels; multiplying by the ground resolution gives their
				// ground extent, comparable with the box. Example: a 80-pixel-wide name at 2 units
				// per pixel needs a box wider than 160.
				double nameSizeX = name.Width * pixelSize;
				double nameSizeY = name.Height * pixelSize;
				double fullSizeX = Math.Max (name.Width, details.Width) * pixelSize;
				double fullSizeY = (name.Height + details.Height) * pixelSize;
				// The text block is centred on the centre of the geofence's bounding box, not of
				// the polygon itself.
				Point textPosition = _map.GetViewPosition (viewBoundingBox.Center);
				if (fullSizeX < viewBoundingBox.Width && fullSizeY < viewBoundingBox.Height) // Show name plus details
					{
					double offsetX = -Math.Max (name.Width, details.Width) / 2;
					double offsetY = -(name.Height + details.Height) / 2;
					dc.DrawText (name, new Point (textPosition.X + offsetX, textPosition.Y + offsetY));
					dc.DrawText (details, new Point (textPosition.X + offsetX, textPosition.Y + offsetY + name.Height));
					}
				else if (nameSizeX < viewBoundingBox.Width && nameSizeY < viewBoundingBox.Height) // Show only name
					{
					double offsetX = -name.Width / 2;
					double offsetY = -name.Height / 2;
					dc.DrawText (name, new Point (textPosition.X + offsetX, textPosition.Y + offsetY));
					}
				}
			}

		private void DrawVertex (DrawingVisual visual, Vertex vertex)
			{
			using (DrawingContext dc = visual.RenderOpen ())
				{
				Point p = _map.GetViewPosition (vertex.GetLocation (_map.Srs));
				// Draws a 6 by 6 square centred on the vertex, with a transparent fill so its
				// whole area takes hits.
				dc.DrawRectangle (_transparentBrush, _selectedVertexPen, new Rect (p.X - 3, p.Y - 3, 6, 6));
				}
			}

		private void DrawEdge (DrawingVisual visual, Edge edge)
			{
			Geofence geofence = edge.Geofence;
			using (DrawingContext dc = visual.RenderOpen ())
				{
				Point p1 = _map.GetViewPosition (geofence.Vertices[edge.StartVertexIndex].GetLocation (_map.Srs));
				// The last edge wraps to vertex 0 to close the polygon. Example: with 4 vertices,
				// an edge starting at index 3 ends at index 0.
				int nextVertexIndex = edge.StartVertexIndex + 1 < geofence.Vertices.Length ? edge.StartVertexIndex + 1 : 0;
				Point p2 = _map.GetViewPosition (geofence.Vertices[nextVertexIndex].GetLocation (_map.Srs));
				dc.DrawLine (_selectedEdgePen, new Point (p1.X, p1.Y), new Point (p2.X, p2.Y));
				}
			}

		private void RegisterMouseEvents ()
			{
			this.MouseLeftButtonDown += new MouseButtonEventHandler (View_MouseLeftButtonDown);
			this.MouseLeftButtonUp += new MouseButtonEventHandler (View_MouseLeftButtonUp);
			this.MouseMove += new MouseEventHandler (View_MouseMove);
			this.MouseRightButtonUp += new MouseButtonEventHandler (EditGeofenceMapLayerView_MouseRightButtonUp);
			}

		private void UnregisterMouseEvents ()
			{
			this.MouseLeftButtonDown -= new MouseButtonEventHandler (View_MouseLeftButtonDown);
			this.MouseLeftButtonUp -= new MouseButtonEventHandler (View_MouseLeftButtonUp);
			this.MouseMove -= new MouseEventHandler (View_MouseMove);
			this.MouseRightButtonUp -= new MouseButtonEventHandler (EditGeofenceMapLayerView_MouseRightButtonUp);
			}

		// Refresh the contents of existing visuals 
		private void RedrawAll ()
			{
			foreach (KeyValuePair<DrawingVisual, Object> kv in _visualMap)
				{
				if (kv.Value is Geofence)
					{
					DrawGeofence (kv.Key, kv.Value as Geofence);
					}
				else if (kv.Value is Vertex)
					{
					DrawVertex (kv.Key, kv.Value as Vertex);
					}
				else if (kv.Value is Edge)
					{
					DrawEdge (kv.Key, kv.Value as Edge);
					}
				}
			}

		// Create all visuals associated with an geofence and add them to the view
		private void CreateAndAddGeofenceVisuals (Geofence geofence)
			{
			DrawingVisual geofenceVisual = new DrawingVisual ();
			DrawGeofence (geofenceVisual, geofence);
			_visualMap[geofenceVisual] = geofence;
			this.drawingCanvas.AddVisual (geofenceVisual);
			// Edge and vertex visuals exist only for selected geofences; edges are added in every
			// mode but vertices only in modes ordered after Select in the enum.
			if (geofence.IsSelected)
				{
				foreach (Edge edge in geofence.GetEdges ())
					{
					DrawingVisual edgeVisual = new DrawingVisual ();
					DrawEdge (edgeVisual, edge);
					_visualMap[edgeVisual] = edge;
					this.drawingCanvas.AddVisual (edgeVisual);
					}
				if (_geofenceEditMode > GeofenceEditMode.Select)
					{
					foreach (Vertex vertex in geofence.Vertices)
						{
						DrawingVisual vertexVisual = new DrawingVisual ();
						DrawVertex (vertexVisual, vertex);
						_visualMap[vertexVisual] = vertex;
						this.drawingCanvas.AddVisual (vertexVisual);
						}
					}
				}
			}

		// Create all visuals and add them to the view
		private void CreateAndAddAllGeofenceVisuals ()
			{
			// Disabled geofences get no visuals unless showing disabled entities is on.
			foreach (Geofence geofence in _geofences)
				{
				if (geofence.IsEnabled || _showDisabledEntities)
					{
					CreateAndAddGeofenceVisuals (geofence);
					}
				}
			}

		// Remove all visuals associated with a particular geofence
		private void RemoveGeofenceVisuals (Geofence geofence)
			{
			// Collects the geofence visual together with every edge and vertex visual that belongs
			// to it, before removing, since _visualMap cannot be changed while it is being
			// enumerated.
			List<DrawingVisual> visualsToRemove = _visualMap.Where (
			    kv => ((kv.Value is Geofence && kv.Value as Geofence == geofence) ||
			           (kv.Value is Vertex && (kv.Value as Vertex).Geofence == geofence) || (kv.Value is Edge && (kv.Value as Edge).Geofence == geofence))).Select (kv => kv.Key).
			                                                    ToList<DrawingVisual> ();
			foreach (DrawingVisual c in visualsToRemove)
				{
				this.drawingCanvas.RemoveVisual (c);
				_visualMap.Remove (c);
				}
			}

		// Remove all visuals
		private void RemoveAllGeofenceVisuals ()
			{
			// Clears the whole canvas, so any visuals added to it elsewhere are removed as well.
			this.drawingCanvas.Clear ();
			_visualMap.Clear ();
			}

		private void RecreateGeofenceVisuals (Geofence geofence)
			{
			// Removing first keeps a geofence from gaining duplicate visuals, and a geofence that
			// became disabled simply loses them.
			RemoveGeofenceVisuals (geofence);
			if (geofence.IsEnabled || _showDisabledEntities)
				{
				CreateAndAddGeofenceVisuals (geofence);
				}
			}

		private void RecreateAllVisuals ()
			{
			RemoveAllGeofenceVisuals ();
			if (_geofences != null)
				{
				CreateAndAddAllGeofenceVisuals ();
				}
			}

		#endregion

		#region Public methods

		/// <summary>
		/// Subscribes to the collection and to each geofence; if the view is not loaded yet,
		/// View_Loaded builds the visuals later.
		/// </summary>
		public void SetGeofences (ObservableCollection<Geofence> geofences)
			{
			_geofences = geofences;
			geofences.CollectionChanged += new NotifyCollectionChangedEventHandler (geofences_CollectionChanged);
			foreach (Geofence geofence in _geofences)
				{
				geofence.PropertyChanged += new PropertyChangedEventHandler (geofence_PropertyChanged);
				}
			if (this.IsLoaded)
				{
				RecreateAllVisuals ();
				}
			}

		public void SetGeofenceEditMode (GeofenceEditMode geofenceEditMode)
			{
			// Handlers are detached before the mode changes so switching between edit modes never
			// attaches them twice.
			if (_geofenceEditMode != GeofenceEditMode.NoEdit)
				{
				UnregisterMouseEvents ();
				}
			_geofenceEditMode = geofenceEditMode;

			if (geofenceEditMode == GeofenceEditMode.AddVertex)
				{
				// A transparent background makes the whole control hit-testable, so clicks on
				// empty map area reach it for adding vertices; clearing it elsewhere lets such
				// clicks pass through.
				this.Background = new SolidColorBrush (Colors.Transparent);
				}
			else
				{
				this.ClearValue (UserControl.BackgroundProperty);
				}

			if (_geofenceEditMode != GeofenceEditMode.NoEdit)
				{
				RegisterMouseEvents ();
				}
			}

		public void SetShowDisabledEntities (Boolean showDisabledEntities)
			{
			_showDisabledEntities = showDisabledEntities;
			RecreateAllVisuals ();
			}

		#endregion

		#region Presenter methods

		public GeofencesMapOverlayPresenterBase Presenter { get; set; }

		#endregion

		#region Event handling

		private void View_Loaded (object sender, RoutedEventArgs e)
			{
			// Order matters here: the map must be read before the extent and handlers use it, and
			// brushes must exist before visuals are drawn.
			_map = RegionContext.GetObservableContext (this).Value as Map;
			_viewUtmBoundingBox = _map.GetBoundingBox ();
			RegisterEventHandlers ();
			InitializeBrushesAndPens ();
			this.Presenter.ViewLoaded ();
			RecreateAllVisuals ();
			}

		private void View_Unloaded (object sender, RoutedEventArgs e)
			{
			UnregisterEventHandlers ();
			this.Presenter.ViewUnloaded ();
			}

		private void View_SizeChanged (object sender, SizeChangedEventArgs e)
			{
			_viewUtmBoundingBox = _map.GetBoundingBox ();
			RedrawAll ();
			}

		private void View_IsVisibleChanged (object sender, DependencyPropertyChangedEventArgs e)
			{
			RedrawAll ();
			}

		/// <summary>
		/// Any settings change rebuilds all brushes and pens, since colours, opacity and font size
		/// are all read from settings.
		/// </summary>
		private void Settings_Default_PropertyChanged (object sender, PropertyChangedEventArgs e)
			{
			InitializeBrushesAndPens ();
			RedrawAll ();
			}

		private void _map_ViewState_PropertyChanged (object sender, PropertyChangedEventArgs e)
			{
			_viewUtmBoundingBox = _map.GetBoundingBox ();
			if (_geofences != null)
				{
				RedrawAll ();
				}
			}

		private void _map_SridChanged (object sender, EventArgs e)
			{

			if (_geofences != null)
				{
				RedrawAll ();
				}
			}

		private void _map_YawChanged (object sender, EventArgs e)
			{
			if (_geofences != null)
				{
				RedrawAll ();
				}
			}

		private void geofences_CollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
			{
			// Added geofences are subscribed and drawn; removed ones are unsubscribed and their
			// visuals dropped.
			if (e.NewItems != null)
				{
				foreach (Geofence geofence in e.NewItems.OfType<Geofence> ())
					{
					geofence.PropertyChanged += new PropertyChangedEventHandler (geofence_PropertyChanged);
					if (geofence.IsEnabled || _showDisabledEntities)
						{
						CreateAndAddGeofenceVisuals (geofence);
						}
					}
				}

			if (e.OldItems != null)
				{
				foreach (Geofence geofence in e.OldItems.OfType<Geofence> ())
					{
					geofence.PropertyChanged -= new PropertyChangedEventHandler (geofence_PropertyChanged);
					RemoveGeofenceVisuals (geofence);
					}
				}

			// A Reset carries no item lists, so all visuals are cleared wholesale.
			if (e.Action == NotifyCollectionChangedAction.Reset)
				{
				RemoveAllGeofenceVisuals ();
				}
			}

		/// <summary>
		/// Any property change of a geofence rebuilds all its visuals, which also updates its edge
		/// and vertex visuals when its selection changes.
		/// </summary>
		private void geofence_PropertyChanged (object sender, PropertyChangedEventArgs e)
			{
			Geofence geofence = sender as Geofence;
			RemoveGeofenceVisuals (geofence);
			if (geofence.IsEnabled || _showDisabledEntities)
				{
				CreateAndAddGeofenceVisuals (geofence);
				}
			}

		private void View_MouseLeftButtonDown (object sender, MouseButtonEventArgs e)
			{
			_leftMouseDownPosition = e.GetPosition (this);
			Point mousePositionUtm = _map.GetMapPosition (_leftMouseDownPosition);
			double longitude, latitude;
			// A press at a point that cannot be converted to WGS84 latitude and longitude is
			// ignored in every mode.
			if (!_coordinateTransformService.TryConvertToWgs84 (mousePositionUtm.X, mousePositionUtm.Y, _map.Srs, out latitude, out longitude))
				{
				return;
				}
			switch (_geofenceEditMode)
				{
				case GeofenceEditMode.Select:
					{
					DrawingVisual visual = this.drawingCanvas.GetVisual (_leftMouseDownPosition) as DrawingVisual;
					if (visual != null)
						{
						object o = _visualMap[visual];
						if (o is Geofence)
							{
							SelectNextGeofenceAtPoint (_leftMouseDownPosition);
							}
						e.Handled = true;
						}
					break;
					}
				case GeofenceEditMode.SelectMove:
					{
					DrawingVisual visual = this.drawingCanvas.GetVisual (_leftMouseDownPosition) as DrawingVisual;
					if (visual != null)
						{
						object o = _visualMap[visual];
						// Pressing on a vertex or edge starts a drag; the mouse is captured so
						// moves and the release arrive even when the pointer leaves the control.
						if (o is Vertex || o is Edge)
							{
							if (o is Vertex)
								{
								SpatialLocation vertexLocation = (o as Vertex).GetLocation (_map.Srs);
								_startPosition = new Point (vertexLocation.X, vertexLocation.Y);
								}
							else
								{
								_startPosition = mousePositionUtm;
								}
							_selectedObject = o;
							this.CaptureMouse ();
							e.Handled = true;
							}
						else if (o is Geofence)
							{
							SelectNextGeofenceAtPoint (_leftMouseDownPosition);
							e.Handled = true;
							}
						}
					break;
					}
				case GeofenceEditMode.AddVertex:
					{
					Geofence geofence = _geofences.FirstOrDefault (g => g.IsSelected);
					if (geofence != null)
						{
						// The new vertex is appended after the last one, so the closing edge now
						// runs from it back to vertex 0.
						geofence.Vertices = geofence.Vertices.Concat (new[] {new Vertex (latitude, longitude, geofence)}).ToArray ();
						e.Handled = true;
						}
					break;
					}
				case GeofenceEditMode.DeleteVertex:
					{
					DrawingVisual visual = this.drawingCanvas.GetVisual (_leftMouseDownPosition) as DrawingVisual;
					if (visual != null)
						{
						Vertex vertex = _visualMap[visual] as Vertex;
						if (vertex != null)
							{
							Geofence geofence = vertex.Geofence;
							List<Vertex> vertices = geofence.Vertices.ToList ();
							// Removes the clicked vertex and assigns a new array to Vertices
							// rather than changing the existing one.
							vertices.Remove (vertex);
							geofence.Vertices = vertices.ToArray ();
							e.Handled = true;
							}
						}
					break;
					}
				}
			}

		private void View_MouseLeftButtonUp (object sender, MouseButtonEventArgs e)
			{
			if (_selectedObject != null)
				{
				this.ReleaseMouseCapture ();
				_selectedObject = null;
				e.Handled = true;
				}
			}

		/// <summary>
		/// Moves the dragged vertex to the pointer's WGS84 position and rebuilds the geofence's
		/// visuals on every move.
		/// </summary>
		private void View_MouseMove (object sender, MouseEventArgs e)
			{
			if (_selectedObject != null)
				{
				Point mousePosition = e.GetPosition (this);
				Point mousePositionUtm = _map.GetMapPosition (mousePosition);
				double longitude, latitude;
				if (_coordinateTransformService.TryConvertToWgs84 (mousePositionUtm.X, mousePositionUtm.Y, _map.Srs, out latitude, out longitude))
					{
					Vertex vertex = _selectedObject as Vertex;
					if (vertex != null)
						{
						Geofence geofence = vertex.Geofence;
						vertex.Latitude = latitude;
						vertex.Longitude = longitude;
						RecreateGeofenceVisuals (geofence);
						}
					else
						{
						Edge edge = _selectedObject as Edge;
						if (edge != null)
							{
							Geofence geofence = edge.Geofence;
							// Dragging an edge inserts a vertex after its start vertex and then
							// drags that vertex instead. Example: an edge starting at index 2 puts
							// the new vertex at index 3, between the old vertices 2 and 3.
							Vertex vertex2 = new Vertex (latitude, longitude, geofence);
							List<Vertex> vertices = geofence.Vertices.ToList ();
							vertices.Insert (edge.StartVertexIndex + 1, vertex2);
							geofence.Vertices = vertices.ToArray ();
							_selectedObject = vertex2;
							RecreateGeofenceVisuals (geofence);
							}
						}
					}
				e.Handled = true;
				}
			}

		private void EditGeofenceMapLayerView_MouseRightButtonUp (object sender, MouseButtonEventArgs e)
			{
			// A right click ends adding vertices; the editor (GeofencesEditorViewModel) switches the mode.
			if (_geofenceEditMode == GeofenceEditMode.AddVertex)
				{
				// The mode is not changed here; publishing the event asks for SelectMove, and this
				// view changes mode only when SetGeofenceEditMode is called.
				_eventAggregator.GetEvent<SetGeofenceEditModeEvent> ().Publish (new SetGeofenceEditModeEventArgs { Sender = this, EditMode = GeofenceEditMode.SelectMove });
				e.Handled = true;
				}
			}

		#endregion

		#region IProvideHeaderInfo implemenation

		public object HeaderInfo
			{
			get
				{
				return "PAMS geofences";
				}
			}


		#endregion
		}
	}
