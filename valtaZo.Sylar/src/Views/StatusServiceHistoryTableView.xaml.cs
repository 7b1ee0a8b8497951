/*
 * Hosts the status history table: Unity injects the view model through Model, which is stored as
 * the DataContext, and the view provides a fixed header text.
 */
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    internal partial class StatusServiceHistoryTableView : UserControl, IProvideHeader
    {
        public StatusServiceHistoryTableView()
        {
            InitializeComponent();
        }

        [Dependency]
        public StatusServiceHistoryTableViewModel Model
        {
            get { return DataContext as StatusServiceHistoryTableViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo => "Status history";
    }
}
