/*
 * Holds one filter entry per device category, checked by default. Toggling the check raises its
 * own change notification and then asks the owning navigation view model to re-raise FilterItems,
 * so bindings over the whole collection, such as the category filter converter, evaluate again.
 */
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    internal class UnitFilterItemViewModel : NotificationObject
    {
        readonly UnitsNavigationViewModel _unitsNavigationViewModel;

        private bool _isChecked = true;

        public UnitFilterItemViewModel(UnitsNavigationViewModel unitsNavigationViewModel)
        {
            _unitsNavigationViewModel = unitsNavigationViewModel;
        }

        private void OnCheckedChanged()
        {
            _unitsNavigationViewModel.RaiseFilterItemsPropertyChanged();
        }

        public uint DeviceCategory { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (value != _isChecked)
                {
                    _isChecked = value;
                    RaisePropertyChanged(() => IsChecked);
                    OnCheckedChanged();
                }
            }
        }

        public Unit SampleUnit
        {
            // Each read builds a new Unit that carries this category and the current active site.
            get { return new Unit { DeviceCategory = DeviceCategory, Site = Root.Instance.ActiveSite }; }
        }
    }
}
