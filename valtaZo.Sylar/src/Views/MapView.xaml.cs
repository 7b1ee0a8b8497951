/*
 * Turns keyboard and mouse input on the map surface into view model calls and routed commands. On
 * load it takes the Map from the Prism region context, gives it the region manager found for this
 * control and the current render size, and passes it to MapViewModel.ViewLoaded. The input
 * handlers later read Model.Map, so they depend on that step. End and Home run the world and home
 * commands, and a double left click raises ActivateCommand at the clicked map position. A left
 * button release reports the pointer's map position to the view model, and changes from the
 * measure tool are passed on as measuring state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Regions;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism.Events;
using System.Windows.Threading;
using Map = valtaZo.Sylar.Infrastructure.Map;
using Colors = System.Windows.Media.Colors;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// Interaction logic for MapView.xaml
    /// </summary>
    public partial class MapView : UserControl
    {
        private IUnityContainer _container;
        private IRegionManager _regionManager;
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Constructor
        /// </summary>
        public MapView(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator, ICoordinateTransformService coordinateTransformService)
        {
            this._container = container;
            this._regionManager = regionManager;
            this._eventAggregator = eventAggregator;

            InitializeComponent();   
         
            // The control has to be focusable to receive key events; OnMouseDown gives it focus so
            // that End and Home work after a click on the map.
            this.Focusable = true;

            // ActivateCommand executed on this view or a descendant routes to b_Executed, which
            // calls Commands.OnActivate with the current map.
            CommandBinding b = new CommandBinding(Infrastructure.Commands.ActivateCommand);
            b.Executed += (b_Executed);
            this.CommandBindings.Add(b);

            this.Loaded += new RoutedEventHandler(MapView_Loaded);   
            this.Unloaded += new RoutedEventHandler(MapView_Unloaded);
        }

        public void SetMouseCursor(Cursor cursor)
        {
            Mouse.SetCursor(cursor);
        }

        public Point GetMousePosition(MouseEventArgs e)
        {
            return e.GetPosition(this);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                // Only End and Home are marked handled; other keys stay unhandled so that parent
                // elements can still process them, and the base handler runs in every case.
                bool handled = true;
                if (e.Key == Key.End)
                {
                    Model.WorldCommand.Execute();
                }
                else if (e.Key == Key.Home)
                {
                    Model.HomeCommand.Execute();
                }
                else
                {
                    handled = false;
                }

                e.Handled = handled;
            }

            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            this.Focus();            
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                // Catches double and triple clicks. The screen point is converted to map
                // coordinates through GetMapPosition and paired with the map's Srs.
                if (e.ClickCount > 1)
                {
                    Point point = Model.Map.GetMapPosition(GetMousePosition(e));
                    // Passing this as the target routes the command into this view's own
                    // CommandBinding.
                    Infrastructure.Commands.ActivateCommand.Execute(new SpatialLocation(point.X, point.Y, Model.Map.Srs), this);
                    e.Handled = true;
                }
            }

            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                // Runs for every unhandled release, including the second click of a double click,
                // since only the down event is marked handled there. The position comes from
                // Map.MousePosition rather than from the event arguments.
                var pos = Model.Map.GetMapPosition(Model.Map.MousePosition);
                Model.OnLocation(pos, Model.Map.Srs);
            }

            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Raised when the ActivateCommand is executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance</param>
        private void b_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Infrastructure.Commands.OnActivate(e.Source, Model.Map, e.Parameter);
        }

        /// <summary>
        /// Raised when the view is loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance</param>
        private void MapView_Loaded(object sender, RoutedEventArgs e)
        {
            Map map = RegionContext.GetObservableContext(this).Value as Map;

            map.RegionManager = this.FindRegionManager();
            // The render size is captured once, at load time.
            map.ViewSize = this.RenderSize;

            Model.ViewLoaded(map);
        }

        private void MapView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void buttonOverlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking presses on the button panel handled stops them from reaching
            // OnMouseLeftButtonDown, so a double click on a button never activates a map location.
            e.Handled = true;
        }

        /// <summary>
        /// The <see cref="MapViewModel"/>
        /// </summary>
        [Dependency]
        public MapViewModel Model
        {
            get { return DataContext as MapViewModel; }
            set { this.DataContext = value; }
        }

        private void MapMeasureTool_IsMeasuringChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Both measure handlers pass the box and the flag together, so the view model always
            // receives the complete current state whichever property changed.
            Model.OnMeasuring(MapMeasureTool.MeasureBox, MapMeasureTool.IsMeasuring);
        }

        private void MapMeasureTool_MeasureBoxChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Model.OnMeasuring(MapMeasureTool.MeasureBox, MapMeasureTool.IsMeasuring);
        }
    }
}
