/*
 * Context menu item whose region context is a Unit, while the shared view model expects a device
 * context. The item maps the unit to the enabled device with the same name and feeds that device
 * through its own observable. Whenever the unit context changes, the device the model follows
 * changes with it.
 */
namespace valtaZo.Sylar.Modules.PAMS.ServiceMeter.Views {
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.Modules.PAMS.Server;

    using Microsoft.Practices.Prism;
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

        // The context menu's region context is a Unit; the view model follows the unit's device.
        private readonly ObservableObject<object> _deviceContext = new ObservableObject<object>();
        /// <summary>
        /// Kept so that the unload handler can detach from the same observable it subscribed to.
        /// </summary>
        private ObservableObject<object> _unitContext;

        /// <summary>
        /// The handler is called once by hand so the device context is filled before ViewLoaded,
        /// and the model starts with the current device.
        /// </summary>
        private void ServiceMeterUnitContextMenuView_Loaded(object sender, RoutedEventArgs e) {
           _unitContext = RegionContext.GetObservableContext(this);
           _unitContext.PropertyChanged += UnitContext_PropertyChanged;
           UnitContext_PropertyChanged(null, null);
           Model.ViewLoaded(_deviceContext);
        }

        /// <summary>
        /// Only the unit handler is detached here; the device observable is owned by this item and
        /// passed to the model on load.
        /// </summary>
        private void ServiceMeterUnitContextMenuView_Unloaded(object sender, RoutedEventArgs e) {
            _unitContext.PropertyChanged -= UnitContext_PropertyChanged;
            Model.ViewUnloaded();
        }

        private void UnitContext_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            Unit unit = _unitContext.Value as Unit;
            // Picks the first enabled device whose name exactly equals the unit's name; a disabled
            // device with the same name is skipped. The result is null when the context is not a
            // Unit or when no device matches.
            _deviceContext.Value = unit == null ? null : ServerRoot.Instance.MasterData.Devices.FirstOrDefault(d => d.Name == unit.Name && d.IsEnabled);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Unity injects the view model here, and it becomes the DataContext that the menu item's
        /// bindings and command use.
        /// </summary>
        [Dependency]
        public PamsServiceMeterUnitContextViewModel Model {
            get { return DataContext as PamsServiceMeterUnitContextViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
