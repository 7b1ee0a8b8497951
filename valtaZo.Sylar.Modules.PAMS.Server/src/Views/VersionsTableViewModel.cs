/*
 * Provides a sorted, filtered view of the server's versions for the versions table. The owning
 * view calls ViewActivated and ViewDeactivated as its active state changes; these raise and lower
 * the server's versions reference counter and subscribe or unsubscribe from master-data poll
 * events. Each poll, and each change of the filter flag, refreshes the view, so the filter is
 * evaluated again against the current time. With filtering on, only versions of enabled devices
 * modified within the last 30 days are shown.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using System;
using System.ComponentModel;
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class VersionsTableViewModel : NotificationObject
    {
        #region Fields
        private readonly IEventAggregator _eventAggregator;
        private ICollectionView _versions;
        /// <summary>
        /// Starts true, so the 30-day filter is applied from the start.
        /// </summary>
        private bool _isFilterEnabled = true;
        #endregion

        #region Constructors and finalizer
        public VersionsTableViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            
            _versions = new ListCollectionViewEx(ServerRoot.Instance.Versions);
            _versions.Filter = o => Filter(o as VersionEntity);
            // Sorted by device name, then platform name, then module name.
            _versions.SortDescriptions.Add(new SortDescription("Device.Name", ListSortDirection.Ascending));
            _versions.SortDescriptions.Add(new SortDescription("PlatformName", ListSortDirection.Ascending));
            _versions.SortDescriptions.Add(new SortDescription("ModuleName", ListSortDirection.Ascending));
        }
        #endregion

        #region Properties
        public bool IsFilterEnabled
        {
            get
            {
                return _isFilterEnabled;
            }
            set
            {
                if (_isFilterEnabled != value)
                {
                    _isFilterEnabled = value;
                    OnIsFilterEnabledChanged();
                    RaisePropertyChanged("IsFilterEnabled");
                }
            }
        }
        #endregion
        
        /// <summary>
        /// ViewActivated and ViewDeactivated must be called in pairs with this instance, or the
        /// counter and the poll subscription stay raised.
        /// </summary>
        public void ViewActivated()
        {
            ServerRoot.Instance.VersionsReferenceCounter.Increment(this);
            RegisterEventHandlers();
        }

        public void ViewDeactivated()
        {
            ServerRoot.Instance.VersionsReferenceCounter.Decrement(this);
            UnregisterEventHandlers();
        }

        public ICollectionView Versions
        {
            get { return _versions; }
        }

        private void RegisterEventHandlers()
        {
            _eventAggregator.GetEvent<MasterDataPolledEvent>().Subscribe(OnMasterDataPolled);
        }

        private void UnregisterEventHandlers()
        {
            _eventAggregator.GetEvent<MasterDataPolledEvent>().Unsubscribe(OnMasterDataPolled);
        }

        #region Event Handlers
        private void OnIsFilterEnabledChanged()
        {
            _versions.Refresh();
        }

        private void OnMasterDataPolled(MasterDataPolledEventArgs e)
        {
            _versions.Refresh();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Versions of disabled devices are always hidden. With filtering on, a version with no
        /// modification date, or one modified 30 or more days before now, is hidden; for example,
        /// one modified 29 days ago is shown and one modified 31 days ago is not. With filtering
        /// off, every version of an enabled device is shown.
        /// </summary>
        private bool Filter(VersionEntity version)
        {
            if (version?.Device.IsEnabled ?? true)
            {
                if (_isFilterEnabled)
                {
                    var lastModified = version.UtcLastModified;
                    var oldestDate = DateTime.UtcNow.AddDays(-30);

                    if (lastModified.HasValue && lastModified > oldestDate)
                        return true;

                    return false;
                }

                return true;
            }
            return false;
        }
        #endregion
    }
}
