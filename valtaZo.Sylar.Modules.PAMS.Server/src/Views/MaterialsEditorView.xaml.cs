/*
 * Hosts the materials editor, with the injected view model held as the DataContext. On the first
 * load where the user may edit, it adds an Import button and context-menu item bound to
 * ImportCommand. Focusing the density or waste field asks the model for its historic-report
 * notice.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class MaterialsEditorView : UserControl, IProvideHeader
    {
        /// <summary>
        /// Set once the Import entries exist, so repeated Loaded events do not add them again. It
        /// stays false while the user cannot edit.
        /// </summary>
        private bool _isLoadedOnce;

        public MaterialsEditorView()
        {
            InitializeComponent();

            Loaded += MaterialsEditorView_Loaded;
        }

        private void MaterialsEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isLoadedOnce && Model.CanAccessEdit)
            {
                _isLoadedOnce = true;

                _editorControl.ListToolBar.Items.Add(new Button { Content = "Import", Command = Model.ImportCommand });
                _editorControl.ListContextMenu.Items.Add(new MenuItem { Header = "Import", Command = Model.ImportCommand });
            }
        }
        
        /// <summary>
        /// The density and waste focus handlers both call the model. The model shows the notice at
        /// most once and only while an item is selected.
        /// </summary>
        private void densityTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            Model.FieldThatChangesHistoricReportsSelected();
        }

        private void wasteCheckBox_GotFocus(object sender, RoutedEventArgs e)
        {
            Model.FieldThatChangesHistoricReportsSelected();
        }

        [Dependency]
        public MaterialsEditorViewModel Model
        {
            get
            {
                return DataContext as MaterialsEditorViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        public object HeaderInfo
        {
            get { return "Materials"; }
        }
    }
}
