/*
 * Shows the activities list editor. The first time it loads for a user allowed to edit, it adds an
 * Import button to the list toolbar and an Import entry to the list context menu. Both are bound
 * to the model's ImportCommand, with the parent window as the command parameter.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// This is a view that allows editing of Activities.
    /// </summary>
    internal partial class ActivitiesEditorView : UserControl, IProvideHeader
    {
        /// <summary>
        /// Set once the import controls have been added, so that later Loaded events do not add
        /// them a second time.
        /// </summary>
        bool _isLoadedOnce;

        #region Construction
        public ActivitiesEditorView()
        {
            InitializeComponent();

            // The work is deferred to Loaded because Unity injects Model only after the
            // constructor has run.
            Loaded += ActivitiesEditorView_Loaded;
        }

        void ActivitiesEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            // When editing is not allowed, the flag stays unset, so a later Loaded event checks
            // access again.
            if (_isLoadedOnce || !Model.CanAccessEdit)
                return;

            _isLoadedOnce = true;

            
            var importButton = new Button
            {
                Content = "Import",
                Command = Model.ImportCommand,
                CommandParameter = this.GetParentWindow()
            };


            var importMenuItem = new MenuItem
            {
                Header = "Import",
                Command = Model.ImportCommand,
                CommandParameter = this.GetParentWindow()
            };

           

            _editorControl.ListToolBar.Items.Add(importButton);
            _editorControl.ListContextMenu.Items.Add(importMenuItem);            
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// Unity sets this after construction. The model is stored as the DataContext, so the
        /// bindings and this code share one instance.
        /// </summary>
        [Dependency]
        public ActivitiesEditorViewModel Model
        {
            get { return this.DataContext as ActivitiesEditorViewModel; }
            set { this.DataContext = value; }
        }
        #endregion Properties

        #region IProvideHeader
        /// <summary>
        /// static text, no need for a data binding
        /// </summary>
        public object HeaderInfo
        {
            get { return "Activities"; }
        }
        #endregion IProvideHeader
    }
}
