/*
 * Dialog shell for conflict resolution. It makes the given view model its DataContext and gives
 * the model a back-reference before InitializeComponent, so bindings find the model from the
 * start.
 */
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for ResolveConflictsWindow.xaml
    /// </summary>
    internal partial class ResolveConflictsWindow
    {
        public ResolveConflictsWindow(ResolveConflictsViewModel model)
        {
            Model = model;
            Model.Window = this;

            InitializeComponent();
        }

        public ResolveConflictsViewModel Model
        {
            get { return DataContext as ResolveConflictsViewModel; }
            // The setter is private, so the model can only be set through the constructor.
            private set { DataContext = value; }
        }
    }
}
