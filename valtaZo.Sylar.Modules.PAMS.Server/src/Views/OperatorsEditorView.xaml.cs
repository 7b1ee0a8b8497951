/*
 * Hosts the operators editor with the injected view model as DataContext, and adds an Import
 * button and menu item on the first load where the user may edit. Edits to the name and login text
 * are passed to the model as they happen. Clicks on the duplicate buttons ask the model to resolve
 * name or login duplicates.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class OperatorsEditorView : UserControl, IProvideHeader
    {
        /// <summary>
        /// Keeps the Import entries from being added again on later Loaded events. It stays false
        /// while the user cannot edit.
        /// </summary>
        private bool _isLoadedOnce;

        public OperatorsEditorView()
        {
            InitializeComponent();

            Loaded += OperatorsEditorView_Loaded;
            // Subscribed after InitializeComponent, which creates _editorControl.
            _editorControl.ListEditorNameChanged += OperatorEditorControl_NameChanged;
        }

        /// <summary>
        /// Passes the current name text to the model. Events whose sender is not a TextBox are
        /// ignored.
        /// </summary>
        private void OperatorEditorControl_NameChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                Model.OnNameChanged(textBox.Text);
            }
        }

        private void OperatorsEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isLoadedOnce && Model.CanAccessEdit)
            {
                _isLoadedOnce = true;

                _editorControl.ListToolBar.Items.Add(new Button { Content = "Import", Command = Model.ImportCommand });
                _editorControl.ListContextMenu.Items.Add(new MenuItem { Header = "Import", Command = Model.ImportCommand });
            }
        }

        [Dependency]
        public OperatorsEditorViewModel Model
        {
            get
            {
                return DataContext as OperatorsEditorViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        public object HeaderInfo
        {
            get { return "Operators"; }
        }

        private void DuplicateName_Click(object sender, RoutedEventArgs e)
        {
            Model.ResolveNameDuplicates();
        }

        /// <summary>
        /// Passes each change to the login text to the model, the same way name changes are passed.
        /// </summary>
        private void Login_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                Model.OnLoginChanged(textBox.Text);
            }
        }

        /// <summary>
        /// Hands login duplicate resolution to the model, as the name duplicate handler does for
        /// names.
        /// </summary>
        private void DuplicateLogin_Click(object sender, RoutedEventArgs e)
        {
            Model.ResolveLoginDuplicates();
        }
    }
}
