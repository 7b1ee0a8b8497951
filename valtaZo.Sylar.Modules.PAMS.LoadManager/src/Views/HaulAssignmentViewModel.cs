/*
 * Holds one truck's figures within one circuit: the last counted load cycle, its bank volume, the
 * load count and the tonnage and volume totals. Each setter compares with the stored value and
 * raises PropertyChanged only on a change, so the navigator's full reassignment every refresh
 * notifies bindings only for figures that moved.
 */
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    class HaulAssignmentViewModel : NotificationObject
    {
        /// <summary>
        /// Fixed at construction; its id is the circuit's key for this view model.
        /// </summary>
        private Device _device;
        private TruckLoadCycle _lastLoadCycle;
        /// <summary>
        /// Backs LastLoadCycleBcm; null means the last counted cycle had no usable volume.
        /// </summary>
        private double? _bcm;
        private int _loadCount;
        private double _totalTonnage;
        /// <summary>
        /// Null rather than zero when no cycle contributed volume.
        /// </summary>
        private double? _totalBcm;

        public HaulAssignmentViewModel(Device device)
        {
            _device = device;
        }

        public Device Device { get { return _device; } }
        public TruckLoadCycle LastLoadCycle { get { return _lastLoadCycle; } set { if (value != _lastLoadCycle) { _lastLoadCycle = value; RaisePropertyChanged("LastLoadCycle"); } } }
        public double? LastLoadCycleBcm { get { return _bcm; } set { if (value != _bcm) { _bcm = value; RaisePropertyChanged("LastLoadCycleBcm"); } } }

        public int LoadCount { get { return _loadCount; } set { if (value != _loadCount) { _loadCount = value; RaisePropertyChanged("LoadCount"); } } }
        public double TotalTonnage { get { return _totalTonnage; } set { if (value != _totalTonnage) { _totalTonnage = value; RaisePropertyChanged("TotalTonnage"); } } }
        public double? TotalBcm { get { return _totalBcm; } set { if (value != _totalBcm) { _totalBcm = value; RaisePropertyChanged("TotalBcm"); } } }
    }
}
