/*
 * Presents the shared operator message history as a filtered, sorted and optionally grouped
 * collection view. Only messages with a null SourceDevice or DestinationDevice pass the filter.
 * The view starts grouped by peer device, sorted by device name and then newest first.
 * GroupByNoneCommand removes the grouping and sorts by send time alone, and GroupByDevice reports
 * or restores the grouped layout. ViewLoaded and ViewUnloaded register and deregister this model
 * with the history's reference counter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Views
{
    public class MessageHistoryNavigatorViewModel : NotificationObject
    {
        #region Fields
        /// <summary>
        /// Set in a field initializer, so the view already wraps the history by the time the
        /// constructor configures it.
        /// </summary>
        private readonly ICollectionView _operatorMessages = new ListCollectionViewEx(MessagingRoot.Instance.OperatorMessageHistory);
        #endregion

        #region Constructors
        public MessageHistoryNavigatorViewModel()
        {
            GroupByNoneCommand = new DelegateCommand(GroupByNone);

            _operatorMessages.SortDescriptions.Add(_bySentDateSortDescription);

            _operatorMessages.Filter = o => _toFromOfficeFilter(o as OperatorMessage);

            //start grouping by device
            _operatorMessages.SortDescriptions.Clear();
            _operatorMessages.SortDescriptions.Add(_byPeerDeviceNameSortDescription);
            _operatorMessages.SortDescriptions.Add(_bySentDateSortDescription);
            _operatorMessages.GroupDescriptions.Add(_byPeerDeviceGroupDescription);
        }
        #endregion

        #region Methods
        private void OnGroupByPropertyChanged()
        {
            RaisePropertyChanged("GroupByDevice");
        }

        /// <summary>
        /// Removing the group description makes GroupByDevice read false, and the notification lets
        /// bindings pick up the change.
        /// </summary>
        private void GroupByNone()
        {
            _operatorMessages.SortDescriptions.Clear();
            _operatorMessages.SortDescriptions.Add(_bySentDateSortDescription);
            _operatorMessages.GroupDescriptions.Clear();

            OnGroupByPropertyChanged();
        }

        public void ViewLoaded()
        {
            //register as a consumer of unread messages
            MessagingRoot.Instance.OperatorMessageHistoryReferenceCounter.Increment(this);
        }

        public void ViewUnloaded()
        {
            //signal that we no longer wish to track read states of unread messages
            MessagingRoot.Instance.OperatorMessageHistoryReferenceCounter.Decrement(this);
        }
        #endregion

        #region Filters
        private static readonly Func<OperatorMessage, bool> _toFromOfficeFilter =
            o => o.SourceDevice == null || o.DestinationDevice == null;
        #endregion

        #region SortDescriptions
        /// <summary>
        /// These description objects are static, so every instance shares them. GroupByDevice
        /// depends on comparing against this exact instance.
        /// </summary>
        private static readonly PropertyGroupDescription _byPeerDeviceGroupDescription =
            new PropertyGroupDescription("PeerDevice");

        private static readonly SortDescription _bySentDateSortDescription =
           new SortDescription("UtcSent", ListSortDirection.Descending);

        private static readonly SortDescription _byPeerDeviceNameSortDescription =
           new SortDescription("PeerDevice.Name", ListSortDirection.Ascending);
        #endregion

        #region Properties
        public ICollectionView OperatorMessages
        {
            get { return _operatorMessages; }
        }

        public DelegateCommand GroupByNoneCommand { get; private set; }

        public bool GroupByDevice
        {
            // True only when this exact PropertyGroupDescription instance is among the view's
            // group descriptions.
            get { return _operatorMessages.GroupDescriptions.Any(g => g == _byPeerDeviceGroupDescription); }
            set
            {
                if (value != GroupByDevice)
                {
                    if (value)
                    {
                        // Rebuilds the same sort and grouping that the constructor sets up.
                        _operatorMessages.SortDescriptions.Clear();
                        _operatorMessages.SortDescriptions.Add(_byPeerDeviceNameSortDescription);
                        _operatorMessages.SortDescriptions.Add(_bySentDateSortDescription);
                        _operatorMessages.GroupDescriptions.Clear();
                        _operatorMessages.GroupDescriptions.Add(_byPeerDeviceGroupDescription);
                    }

                    OnGroupByPropertyChanged();
                }
            }
        }
        #endregion
    }
}
