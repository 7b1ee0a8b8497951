/*
 * Shifts editor page with a fixed header text. Unity injects its presentation model through Model,
 * which stores it as the DataContext.
 */
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class ShiftsEditorView : UserControl, IProvideHeader
    {
        public ShiftsEditorView()
        {
            InitializeComponent();
        }

        [Dependency]
        public ShiftsEditorPresentationModel Model
        {
            get { return DataContext as ShiftsEditorPresentationModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo => "Shifts";
    }
}
