/*
 * Hosts the delay code editor, with the injected view model held as the DataContext. On the first
 * load where the user may edit, it adds an Import button and context-menu item bound to the
 * model's ImportCommand.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class DelayCodesEditorView : UserControl, IProvideHeader
    {
        /// <summary>
        /// Set once the Import entries are added, so later Loaded events, which WPF raises each
        /// time the control re-enters the visual tree, do not add them again.
        /// </summary>
        private bool _isLoadedOnce;

        public DelayCodesEditorView()
        {
            InitializeComponent();

            Loaded += DelayCodesEditorView_Loaded;
        }

        private void DelayCodesEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            // If the user cannot edit, the flag stays false and the check runs again on the next
            // Loaded event.
            if (!_isLoadedOnce && Model.CanAccessEdit)
            {
                _isLoadedOnce = true;

                _editorControl.ListToolBar.Items.Add(new Button { Content = "Import", Command = Model.ImportCommand });
                _editorControl.ListContextMenu.Items.Add(new MenuItem { Header = "Import", Command = Model.ImportCommand });
            }
        }

        [Dependency]
        public DelayCodesEditorViewModel Model
        {
            get
            {
                return DataContext as DelayCodesEditorViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        public object HeaderInfo
        {
            get { return "Delay codes"; }
        }
    }
}
