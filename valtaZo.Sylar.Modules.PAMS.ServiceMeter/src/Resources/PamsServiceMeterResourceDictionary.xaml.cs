/*
 * Loads the XAML dictionary, then takes the DisplayTimeViewModel stored under its type name and
 * calls its ViewLoaded, so it is running as soon as the resources are merged.
 */
namespace valtaZo.Sylar.Modules.PAMS.ServiceMeter.Resources {
    using valtaZo.Sylar.Common;

    /// <summary>
    ///     Interaction logic for PamsServiceMeterResourceDictionary.xaml
    /// </summary>
    public partial class PamsServiceMeterResourceDictionary {
        #region  Constructors and Destructors

        public PamsServiceMeterResourceDictionary() {
            InitializeComponent();

            DisplayTimeViewModel displayTimeViewModel = this[nameof(DisplayTimeViewModel)] as DisplayTimeViewModel;
            displayTimeViewModel.ViewLoaded();
        }

        #endregion
    }
}
