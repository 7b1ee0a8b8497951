/*
 * Code-behind for the header control of the message history navigator. Unity fills the Model
 * property, which is stored as the DataContext. The control's Loaded and Unloaded events are
 * forwarded to the model's ViewLoaded and ViewUnloaded, so the model tracks the message history
 * only while the control is on screen.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Views
{
    public partial class MessageHistoryNavigatorHeaderView : UserControl
    {
        #region Constructors
        public MessageHistoryNavigatorHeaderView()
        {
            InitializeComponent();
            Loaded += MessageHistoryNavigatorHeader_Loaded;
            Unloaded += MessageHistoryNavigatorHeader_Unloaded;
        }
        #endregion

        #region Event Handlers
        private void MessageHistoryNavigatorHeader_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        private void MessageHistoryNavigatorHeader_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }
        #endregion

        #region Properties
        [Dependency]
        public MessageHistoryNavigatorHeaderViewModel Model
        {
            get { return DataContext as MessageHistoryNavigatorHeaderViewModel; }
            set { DataContext = value; }
        }
        #endregion
    }
}
