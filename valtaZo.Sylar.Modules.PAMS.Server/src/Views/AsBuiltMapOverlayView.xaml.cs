/*
 * Draws the as-built mesh as a map overlay, rendering each Triangle from the view model as its own
 * DrawingVisual filled red with a yellow outline. Corners are placed with the base class's
 * GetRenderPosition. Assigning the injected view model hands its Triangles collection to the base
 * class through SetEntities. The load and unload overrides pass the region's Map to the view model
 * and release it again, so the model follows pose changes only while the overlay is loaded.
 */
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.AsBuiltNet;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Interaction logic for AsBuiltMapOverlayView.xaml
	/// </summary>
	internal partial class AsBuiltMapOverlayView : VisualMapOverlayBase<Triangle>
	{
		public AsBuiltMapOverlayView(ICoordinateTransformService coordinateTransformService)
		{
			_coordinateTransformService= coordinateTransformService;
			InitializeComponent();

			// The pen is built once, frozen and shared by every triangle; a frozen WPF resource
			// cannot change and needs no change tracking.
			_pen= new Pen(Brushes.Yellow, 1);
			_pen.Freeze();
		}

		[Dependency]
		public AsBuiltMapOverlayViewModel Model
		{
			get { return (DataContext as AsBuiltMapOverlayViewModel); }
			set
			{
				DataContext= value;
				// SetEntities reads Model.Triangles, so DataContext has to be assigned before this
				// call.
				UpdateEntities();
			}
		}

		protected override void OnViewLoaded( object sender, RoutedEventArgs e )
		{
			// The map is taken from the Prism region context and is passed to the model before the
			// base handling runs.
			Map map= RegionContext.GetObservableContext(this).Value as Map;
			RegisterEventHandlers();
			Model.ViewLoaded(map);
			base.OnViewLoaded(sender, e);
		}

		protected override void OnViewUnloaded( object sender, RoutedEventArgs e )
		{
			UnregisterEventHandlers();
			Model.ViewUnloaded();
			base.OnViewUnloaded(sender, e);
		}

		private void RegisterEventHandlers()
		{
		}

		private void UnregisterEventHandlers()
		{
		}

		private void UpdateEntities()
		{
			SetEntities(Model.Triangles);
		}

		protected override bool DrawEntity( DrawingVisual visual, Triangle triangle )
		{
			using( DrawingContext dc= visual.RenderOpen() )
			{
				// Returning here still closes the drawing context through the using block, which
				// leaves the visual empty; removed triangles and those with any edge longer than
				// 20 are skipped this way.
				if( triangle.Removed || triangle.MaxEdgeLength>20 )
					return false;

				PathGeometry triangleGeometry= new PathGeometry();
				PathFigure figure= new PathFigure()
				{
					IsClosed= true,
					IsFilled= true
				};
				figure.StartPoint= GetRenderPosition(triangle.P1);
				figure.Segments.Add(new LineSegment(GetRenderPosition(triangle.P2), true));
				figure.Segments.Add(new LineSegment(GetRenderPosition(triangle.P3), true));

				// The figure and geometry are frozen before drawing, so WPF can render them
				// without change tracking.
				figure.Freeze();
				triangleGeometry.Figures.Add(figure);
				triangleGeometry.Freeze();


				dc.DrawGeometry(Brushes.Red, _pen, triangleGeometry);
				return true;
			}
		}

		private readonly ICoordinateTransformService _coordinateTransformService;
		private Pen _pen;
	}
}
