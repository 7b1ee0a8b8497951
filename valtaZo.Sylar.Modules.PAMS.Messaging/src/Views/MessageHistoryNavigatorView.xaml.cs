/*
 * Code-behind for the message history list. The header view arrives through the constructor and is
 * handed out as HeaderInfo through IProvideHeader. While the list is loaded, each item the view
 * model's collection view reports as added is scrolled into view. Loaded and Unloaded forward to
 * the view model and attach or detach that scroll handler.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Views
{
    public partial class MessageHistoryNavigatorView : IProvideHeader
    {
        #region Private Fields
        private readonly object _header;
        #endregion

        #region Constructors
        public MessageHistoryNavigatorView(MessageHistoryNavigatorHeaderView header)
        {
            _header = header;
            InitializeComponent();
            Loaded += MessageHistoryNavigatorView_Loaded;
            Unloaded += MessageHistoryNavigatorView_Unloaded;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Items come from the collection view's change notifications and are scrolled to one by
        /// one.
        /// </summary>
        private void OperatorMessages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (OperatorMessage operatorMessage in e.NewItems.Cast<OperatorMessage>())
                {
                    _operatorMessageListView.ScrollIntoView(operatorMessage);
                }
            }
        }

        private void MessageHistoryNavigatorView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
            // The model's ViewLoaded runs before the scroll handler is attached.
            Model.OperatorMessages.CollectionChanged += OperatorMessages_CollectionChanged;
        }

        private void MessageHistoryNavigatorView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
            // Detaching here releases the view from the view model's collection view; otherwise
            // the handler would keep firing for a list that is no longer shown.
            Model.OperatorMessages.CollectionChanged -= OperatorMessages_CollectionChanged;
        }
        #endregion

        #region Properties
        [Dependency]
        public MessageHistoryNavigatorViewModel Model
        {
            get { return DataContext as MessageHistoryNavigatorViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return _header; }
        }
        #endregion

        private void TextBlock_TouchDown(object sender, TouchEventArgs e)
        {
        }
    }
}
