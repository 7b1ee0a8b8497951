namespace valtaZo.Sylar.Modules.PAMS.ServiceMeter.Views {
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Practices.Prism.Regions;

    using Microsoft.Practices.Unity;

    /// <summary>
    ///     Interaction logic for SetServiceMeterUnitContextMenuItem.xaml
    /// </summary>
    internal partial class SetServiceMeterUnitContextMenuItem {
        #region  Constructors and Destructors

        public SetServiceMeterUnitContextMenuItem() {
            InitializeComponent();

            Loaded += ServiceMeterUnitContextMenuView_Loaded;
            Unloaded += ServiceMeterUnitContextMenuView_Unloaded;
        }

        private void ServiceMeterUnitContextMenuView_Loaded(object sender, RoutedEventArgs e) {
           var context = RegionContext.GetObservableContext(this);
           Model.ViewLoaded(context);
        }

        private void ServiceMeterUnitContextMenuView_Unloaded(object sender, RoutedEventArgs e) {
            Model.ViewUnloaded();
        }

        #endregion
        #region Properties

        [Dependency]
        public PamsServiceMeterUnitContextViewModel Model {
            get { return DataContext as PamsServiceMeterUnitContextViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
