/*
 * Heading view whose injected Model is its DataContext. Loading the view passes the region context
 * to the model's ViewLoaded, and unloading calls ViewUnloaded. As a result, the model's event
 * subscriptions and reference counts last only while the view is on screen.
 */
namespace valtaZo.Sylar.Modules.PAMS.ServiceMeter.Views {
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Practices.Prism.Regions;

    using Microsoft.Practices.Unity;

    [ViewSortHint("80")]
    internal partial class PamsServiceMeterUnitHeadingView {
        #region  Constructors and Destructors

        public PamsServiceMeterUnitHeadingView() {
            InitializeComponent();

            Loaded += PamsServiceMeterUnitHeadingView_Loaded;
            Unloaded += PamsServiceMeterUnitHeadingView_Unloaded;
        }

        private void PamsServiceMeterUnitHeadingView_Loaded(object sender, RoutedEventArgs e) {
            var context = RegionContext.GetObservableContext(this);
            // The observable region context carries the device that the hosting region supplies,
            // and the model tracks it from here on.
            Model.ViewLoaded(context);
        }

        private void PamsServiceMeterUnitHeadingView_Unloaded(object sender, RoutedEventArgs e) {
            Model.ViewUnloaded();
        }

        #region Properties

        /// <summary>
        /// Unity sets this after construction. The getter returns null if the DataContext has been
        /// replaced by something else.
        /// </summary>
        [Dependency]
        public PamsServiceMeterUnitContextViewModel Model {
            get { return DataContext as PamsServiceMeterUnitContextViewModel; }
            set { DataContext = value; }
        }

        #endregion
        #endregion
    }
}
