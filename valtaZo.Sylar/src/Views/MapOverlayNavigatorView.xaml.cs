/*
 * Hosts the overlay tree and the trail-duration slider, and passes load and unload lifecycle
 * events to its view model. On Loaded it reads the Prism region context and hands it to
 * Model.ViewLoaded as a Map; on Unloaded it calls Model.ViewUnloaded. Unity injects Model through
 * the Dependency attribute and stores it as the DataContext, so the XAML binding to Overlays
 * resolves against it.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// Interaction logic for MapOverlayNavigatorView.xaml
    /// </summary>
    internal partial class MapOverlayNavigatorView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MapOverlayNavigatorView()
        {
            InitializeComponent();
            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        /// <summary>
        /// Raised when the view is loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/>.</param>
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            // The context must be a Map whose RegionManager is set, because `as` yields null for
            // anything else and ViewLoaded dereferences the map.
            var observableObjectContext = RegionContext.GetObservableContext(this);
            var context = observableObjectContext.Value;
            Model.ViewLoaded(context as Map);
        }

        /// <summary>
        /// Raised when the view is unloaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/>.</param>
        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// The <see cref="MapOverlayNavigatorViewModel"/>
        /// </summary>
        [Dependency]
        public MapOverlayNavigatorViewModel Model
        {
            // Returns null if the DataContext has been replaced by an object of another type.
            get { return DataContext as MapOverlayNavigatorViewModel; }
            set { this.DataContext = value; }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            
        }
    }
}
