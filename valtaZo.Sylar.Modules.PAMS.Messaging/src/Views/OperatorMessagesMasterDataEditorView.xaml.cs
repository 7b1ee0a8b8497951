/*
 * Header view for predefined operator messages. Unity sets Model after construction, which makes
 * the view model the DataContext.
 */
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Views
{
    /// <summary>
    /// Master-data editor tab of the predefined operator messages.
    /// </summary>
    internal partial class OperatorMessagesMasterDataEditorView : UserControl, IProvideHeader
    {
        public OperatorMessagesMasterDataEditorView()
        {
            InitializeComponent();
        }

        [Dependency]
        public OperatorMessagesMasterDataEditorViewModel Model
        {
            // Returns null if DataContext is not an OperatorMessagesMasterDataEditorViewModel.
            get { return DataContext as OperatorMessagesMasterDataEditorViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo => "Predefined messages";
    }
}
