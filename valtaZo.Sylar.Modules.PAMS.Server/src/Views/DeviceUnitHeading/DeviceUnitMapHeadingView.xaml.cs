/*
 * Map variant of the device unit heading with the same view model type. Loaded hands the region's
 * observable context to PamsUnitContextViewModel2 and Unloaded calls ViewUnloaded, so the model is
 * active only while the view is.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.DeviceUnitHeading
{
    /// <summary>
    /// Interaction logic for DeviceUnitMapHeadingView.xaml
    /// </summary>
    public partial class DeviceUnitMapHeadingView : UserControl
    {
        public DeviceUnitMapHeadingView()
        {
            InitializeComponent();
            this.Loaded += DeviceUnitHeadingView_Loaded;
            this.Unloaded += DeviceUnitHeadingView_Unloaded;
        }

        private void DeviceUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        private void DeviceUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        #region Viewmodel Registration
        /// <summary>
        /// Unity injects this after construction. Both handlers dereference it, so they rely on
        /// injection having happened before the view is loaded.
        /// </summary>
        [Dependency]
        public PamsUnitContextViewModel2 Model
        {
            get { return DataContext as PamsUnitContextViewModel2; }
            set { DataContext = value; }
        }
        #endregion
    }
}
