/*
 * Diagnostics table control for machine poses. Its header comes through the constructor and its
 * injected view model is kept as the DataContext. Double-clicking a row runs the shared activate
 * command on that row's item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Diagnostics table of the machine poses.
    /// </summary>
    internal partial class MachinePosesTableView : UserControl, IProvideHeader
    {
        public MachinePosesTableView(MachinePosesTableHeader header)
        {
            // HeaderInfo is read-only, so it can only be assigned here in the constructor, before
            // the markup is loaded.
            HeaderInfo = header;
            InitializeComponent();
        }

        [Dependency]
        public MachinePosesTableViewModel Model
        {
            get { return DataContext as MachinePosesTableViewModel; }
            set { DataContext = value; }
        }

        private void entity_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ActivateCommand.Execute((sender as FrameworkElement).DataContext, sender as IInputElement);
        }

        public object HeaderInfo { get; }
    }
}
