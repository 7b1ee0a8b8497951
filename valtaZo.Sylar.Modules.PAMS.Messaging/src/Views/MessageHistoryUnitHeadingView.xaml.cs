/*
 * Code-behind for a message history heading placed in a Prism region, ordered among that region's
 * views by its ViewSortHint value. On load it passes the view model the region's observable
 * context, which identifies the region the unit view was placed in. On unload it calls the model's
 * ViewUnloaded. Closing the text's tooltip marks the operator messages as seen.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Views
{
    [ViewSortHint("30")]
    partial class MessageHistoryUnitHeadingView : UserControl
    {
        #region Constructors
        public MessageHistoryUnitHeadingView()
        {
            InitializeComponent();
            Loaded += MessageHistoryUnitHeadingView_Loaded;
            Unloaded += MessageHistoryUnitHeadingView_Unloaded;
        }
        #endregion

        #region Event Handlers
        private void MessageHistoryUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
        {
            //get the observable region context for the region - this tells us which region the unit view was placed in
            var observableRegionContext = RegionContext.GetObservableContext(this);

            Model.ViewLoaded(observableRegionContext);
        }

        private void MessageHistoryUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void TextBlock_ToolTipClosing(object sender, ToolTipEventArgs e)
        {
            // Messages are marked seen only when the tooltip closes, after it has been shown.
            Model.MarkOperatorMessagesAsSeen();
        }
        #endregion

        #region Properties
        [Dependency]
        public MessageHistoryUnitHeadingViewModel Model
        {
            get { return DataContext as MessageHistoryUnitHeadingViewModel; }
            set { DataContext = value; }
        }
        #endregion
    }
}
