/*
 * Code-behind for the loading operator panel. Unity injects the view model into DataContext, and
 * the Loaded and Unloaded events forward the view's lifetime to it, passing the device and the
 * Prism region context.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public partial class LoadingOperator : System.Windows.Controls.UserControl
    {
        public LoadingOperator()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(LoadingOperatorView_Loaded);
            this.Unloaded += new RoutedEventHandler(LoadingOperatorView_Unloaded);
        }

        void LoadingOperatorView_Loaded(object sender, RoutedEventArgs e)
        {
            // The device is read from the visual parent's DataContext, so the view must be hosted
            // in an element bound to a Device.
            Device device = ((this.VisualParent as FrameworkElement).DataContext as Device);
            Microsoft.Practices.Prism.ObservableObject<object> regionContext = Microsoft.Practices.Prism.Regions.RegionContext.GetObservableContext(this);

            this.Model.ViewLoaded(device, regionContext);
        }

        void LoadingOperatorView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Model.ViewUnloaded();
        }
        
        /// <summary>
        /// Unity fills this during build-up, and the view model is held only in DataContext.
        /// </summary>
        [Dependency]
        public LoadingOperatorViewModel Model
        {
            get { return this.DataContext as LoadingOperatorViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Binds the timeline's begin and end dates to the model's TimelineState times, so the
        /// panel follows the model's time window.
        /// </summary>
        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            var tp = sender as TimelinePanel;

            (sender as TimelinePanel).SetBinding(TimelinePanel.BeginDateProperty, new System.Windows.Data.Binding() { Source = this.Model, Path = new PropertyPath("TimelineState.UtcStartTime") });
            tp.SetBinding(TimelinePanel.EndDateProperty, new System.Windows.Data.Binding() { Source = this.Model, Path = new PropertyPath("TimelineState.UtcEndTime") });

        }

    }
}
