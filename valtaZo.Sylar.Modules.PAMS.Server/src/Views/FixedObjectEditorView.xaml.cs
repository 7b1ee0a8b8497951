/*
 * WPF view that takes its view model from Unity through the Model property, keeps it as its
 * DataContext, and gives a fixed header text.
 */
using System.Windows.Controls;

using valtaZo.Sylar.Infrastructure;

using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for FixedObjectEditorView.xaml
    /// </summary>
    internal partial class FixedObjectEditorView : IProvideHeader
    {
        public FixedObjectEditorView()
        {
            InitializeComponent();
        }

        [Dependency]
        public FixedObjectEditorViewModel Model
        {
            // Gives null if DataContext is unset or holds another type, because the as cast does
            // not throw.
            get => DataContext as FixedObjectEditorViewModel;

            set => DataContext = value;
        }

        public object HeaderInfo => "Fixed objects";

    }
}
