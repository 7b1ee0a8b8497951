/*
 * Keeps the navigator header's count of live defect reports current. While the view is loaded, the
 * model listens to the server root's active-defect-reports event and recounts LiveDefectReports on
 * each change. Loading also counts once, so the header is right before any event arrives. When
 * IsBoundToDataCollection is true, recounting is skipped and DefectCount keeps whatever value was
 * last assigned.
 */
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.Linq;
using Root = valtaZo.Sylar.Infrastructure.Root;


namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    public class DefectReportNavigatorHeaderViewModel : NotificationObject
    {
        private int _defectsCount;
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;
        private readonly IEventAggregator _eventAggregator;

        public DefectReportNavigatorHeaderViewModel(ServerRoot serverRoot, Root root, IEventAggregator eventAggregator)
        {
            _serverRoot = serverRoot;
            _root = root;
            _eventAggregator = eventAggregator;
        }

        public int DefectCount
        {
            get
            {
                return _defectsCount;
            }
            set
            {
                // Only a real change raises PropertyChanged, so a recount that gives the same
                // total doesn't refresh bindings.
                if (value != _defectsCount)
                {
                    _defectsCount = value;
                    RaisePropertyChanged("DefectCount");
                }
            }
        }

        public bool IsBoundToDataCollection { get; set; }

        internal void ViewLoaded()
        {
            RegisterEventHandlers();
            UpdateDefectCount();
        }

        internal void ViewUnloaded()
        {
            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            _serverRoot.ActiveDefectReportsChanged += ServerRoot_ActiveDefectReportsChanged;
        }

        private void UnregisterEventHandlers()
        {
            _serverRoot.ActiveDefectReportsChanged -= ServerRoot_ActiveDefectReportsChanged;
        }
        
        private void ServerRoot_ActiveDefectReportsChanged(object sender, EntitiesChangedEventArgs<DefectReport> e)
        {
            UpdateDefectCount();
        }

        private void UpdateDefectCount()
        {
            // Each call enumerates the whole sequence; three live reports, for example, set
            // DefectCount to 3.
            if (!IsBoundToDataCollection)
            {
                DefectCount = _serverRoot.LiveDefectReports.Count();
            }
        }
    }
}
