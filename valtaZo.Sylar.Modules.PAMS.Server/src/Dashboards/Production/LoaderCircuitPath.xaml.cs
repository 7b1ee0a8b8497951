/*
 * Code-behind for a loader's circuit path view. Unity injects the view model as the DataContext
 * through Model. On load, the view passes the model the current width of _towardsDumpControl and
 * the device from its visual parent, then updates the width on every resize. On unload it detaches
 * the resize handler and tells the model to unload.
 */
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Interaction logic for LoaderCircuitPath.xaml
    /// </summary>
    public partial class LoaderCircuitPath : UserControl
    {
        public LoaderCircuitPath()
        {
            InitializeComponent();

            Loaded += LoaderCircuitPathView_Loaded;
            Unloaded += LoaderCircuitPathView_Unloaded;
        }

        void LoaderCircuitPathView_Loaded(object sender, RoutedEventArgs e)
        {
            var device = ((FrameworkElement)this.VisualParent).DataContext as Device;

            // The width is set before ViewLoaded is called, so it already holds a value while that
            // call runs.
            Model.VisualWidth = _towardsDumpControl.ActualWidth;

            Model.ViewLoaded(device);

            _towardsDumpControl.SizeChanged += LoaderCircuitPath_SizeChanged;
        }

        void LoaderCircuitPathView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Model.ViewUnloaded();

            _towardsDumpControl.SizeChanged -= LoaderCircuitPath_SizeChanged;
        }

        void LoaderCircuitPath_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the model's width equal to the control's actual width after each layout
            // change.
            Model.VisualWidth = _towardsDumpControl.ActualWidth;
        }

        [Dependency]
        public LoaderCircuitPathViewModel Model
        {
            get { return DataContext as LoaderCircuitPathViewModel; }
            set { DataContext = value; }
        }
    }

  

}
