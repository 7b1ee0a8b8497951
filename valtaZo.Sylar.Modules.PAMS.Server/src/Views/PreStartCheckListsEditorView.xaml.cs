/*
 * Editor page for pre-start check lists with a fixed header text. Unity injects the view model
 * through Model, which becomes the DataContext.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class PreStartCheckListsEditorView : UserControl, IProvideHeader
    {
        #region Constructor
        public PreStartCheckListsEditorView()
        {
            InitializeComponent();
        }
        #endregion


        #region Properties
        [Dependency]
        public PreStartCheckListsEditorViewModel Model
        {
            get { return this.DataContext as PreStartCheckListsEditorViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        /// <summary>
        /// The header is a constant string, not taken from the view model.
        /// </summary>
        public object HeaderInfo => "Pre-start check list";
    }
}
