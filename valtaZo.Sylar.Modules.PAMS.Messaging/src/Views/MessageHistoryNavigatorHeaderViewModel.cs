/*
 * Keeps a running count of unseen operator messages in the shared history, counting only messages
 * whose source or destination device is null. ViewLoaded subscribes to the history's
 * CollectionChanged and registers with the reference counter. It then calls Reset, which rebuilds
 * the count and the per-message PropertyChanged handlers from scratch. After that, added or
 * removed messages and IsSeen changes adjust the count one step at a time. ViewUnloaded removes
 * both kinds of subscription and deregisters.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Views
{
    public class MessageHistoryNavigatorHeaderViewModel : NotificationObject
    {
        #region Fields
        private int _unseenMessageCount;
        /// <summary>
        /// Messages that currently carry operatorMessage_PropertyChanged. DetachAllMessages walks
        /// only this list, so every subscription must also be recorded here.
        /// </summary>
        private readonly List<OperatorMessage> _subscribedMessages = new List<OperatorMessage>();
        #endregion

        #region Methods
        private void RegisterEventHandlers()
        {
            MessagingRoot.Instance.OperatorMessageHistory.CollectionChanged += OperatorMessageHistory_CollectionChanged;
        }

        private void UnregisterEventHandlers()
        {
            MessagingRoot.Instance.OperatorMessageHistory.CollectionChanged -= OperatorMessageHistory_CollectionChanged;
        }

        private void DetachAllMessages()
        {
            foreach (OperatorMessage operatorMessage in _subscribedMessages)
            {
                operatorMessage.PropertyChanged -= operatorMessage_PropertyChanged;
            }
            _subscribedMessages.Clear();
        }

        /// <summary>
        /// Rebuilds from the whole history: for example, three matching messages with two unseen
        /// set UnseenMessageCount to 2.
        /// </summary>
        private void Reset()
        {
            DetachAllMessages();
            int unseenMessageCount = 0;
            foreach (OperatorMessage operatorMessage in MessagingRoot.Instance.OperatorMessageHistory.Where(m => _toFromOfficeFilter(m)))
            {
                // Removing before adding keeps a message from getting two handlers, which would
                // move the count by two for each IsSeen change.
                operatorMessage.PropertyChanged -= operatorMessage_PropertyChanged;
                operatorMessage.PropertyChanged += operatorMessage_PropertyChanged;
                _subscribedMessages.Add(operatorMessage);
                if (!operatorMessage.IsSeen)
                {
                    unseenMessageCount++;
                }
            }
            UnseenMessageCount = unseenMessageCount;
        }
        #endregion

        #region Event Handlers
        public void ViewLoaded()
        {
            RegisterEventHandlers();

            //register as a consumer of unread messages
            MessagingRoot.Instance.OperatorMessageHistoryReferenceCounter.Increment(this);

            // Reset runs after the collection handler is attached, so it starts from the current
            // contents of the history.
            Reset();
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
            DetachAllMessages();

            //signal that we no longer wish to track read states of unread messages
            MessagingRoot.Instance.OperatorMessageHistoryReferenceCounter.Decrement(this);
        }

        /// <summary>
        /// A removed matching message that was unseen lowers the count and loses its handler, and
        /// an added one raises the count and gains a handler. A Reset action carries no item lists,
        /// so for that action Reset rebuilds everything instead.
        /// </summary>
        void OperatorMessageHistory_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (OperatorMessage operatorMessage in e.OldItems.Cast<OperatorMessage>().Where(m => _toFromOfficeFilter(m)))
                {
                    if (!operatorMessage.IsSeen)
                    {
                        UnseenMessageCount--;
                    }
                    operatorMessage.PropertyChanged -= operatorMessage_PropertyChanged;
                    _subscribedMessages.Remove(operatorMessage);
                }
            }
            if (e.NewItems != null)
            {
                foreach (OperatorMessage operatorMessage in e.NewItems.Cast<OperatorMessage>().Where(m => _toFromOfficeFilter(m)))
                {
                    if (!operatorMessage.IsSeen)
                    {
                        UnseenMessageCount++;
                    }
                    operatorMessage.PropertyChanged += operatorMessage_PropertyChanged;
                    _subscribedMessages.Add(operatorMessage);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Reset();
            }
        }

        void operatorMessage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A message that becomes seen lowers the count by one, and one that becomes unseen
            // raises it; with a count of 2, marking one message seen gives 1. Other property
            // changes are ignored.
            if (e.PropertyName == MessageHistoryNavigatorHeaderViewModel.PropertyNames.IsSeen)
            {
                if ((sender as OperatorMessage).IsSeen)
                {
                    UnseenMessageCount--;
                }
                else
                {
                    UnseenMessageCount++;
                }
            }
        }
        #endregion

        #region PropertyNames
        private static class PropertyNames
        {
            public const string IsSeen = "IsSeen";
        }
        #endregion

        #region Filters
        /// <summary>
        /// A message matches when its SourceDevice or its DestinationDevice is null. Reset and the
        /// collection handler both apply this test, so they count the same set of messages.
        /// </summary>
        private readonly Func<OperatorMessage, bool> _toFromOfficeFilter =
            o => o.SourceDevice == null || o.DestinationDevice == null;
        #endregion

        #region Properties
        public ObservableCollection<OperatorMessage> Messages
        {
            get { return MessagingRoot.Instance.OperatorMessageHistory; }
        }

        public int UnseenMessageCount
        {
            get { return _unseenMessageCount; }
            set
            {
                // Assigning the value the property already holds raises no notification.
                if (value != _unseenMessageCount)
                {
                    _unseenMessageCount = value;

                    RaisePropertyChanged("UnseenMessageCount");
                }
            }
        }
        #endregion
    }
}
