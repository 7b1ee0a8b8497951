/*
 * Shows the MessagingRoot that Unity injects through Model as its DataContext. It registers with
 * the operator message history's reference counter from Loaded until Unloaded.
 */
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Views
{
    /// <summary>
    /// Diagnostics table of the polled operator message history.
    /// </summary>
    internal partial class OperatorMessageHistoryDiagnosticsView : UserControl, IProvideHeader
    {
        public OperatorMessageHistoryDiagnosticsView()
        {
            InitializeComponent();
            Loaded += (s, e) => Model.OperatorMessageHistoryReferenceCounter.Increment(this);
            Unloaded += (s, e) => Model.OperatorMessageHistoryReferenceCounter.Decrement(this);
        }

        [Dependency]
        public MessagingRoot Model
        {
            // Returns null once DataContext holds anything other than a MessagingRoot.
            get { return DataContext as MessagingRoot; }
            set { DataContext = value; }
        }

        public object HeaderInfo => "Operator messages";
    }
}
