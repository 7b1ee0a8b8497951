/*
 * WPF view whose view model arrives by Unity property injection and is kept only as its
 * DataContext, with a constant header text.
 */
using System.Windows.Controls;

using valtaZo.Sylar.Infrastructure;

using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views {

    /// <summary>
    /// Interaction logic for DefectReportActionTagsEditorView.xaml
    /// </summary>
    internal partial class DefectReportActionTagsEditorView : UserControl, IProvideHeader {

        public DefectReportActionTagsEditorView() {
            InitializeComponent();
        }

        /// <summary>
        /// Unity sets this after construction, so DataContext is empty until then; the getter
        /// returns null whenever DataContext holds anything other than this view model type.
        /// </summary>
        [Dependency]
        public DefectReportActionTagsEditorViewModel Model {
            get {
                return this.DataContext as DefectReportActionTagsEditorViewModel;
            }
            set {
                this.DataContext = value;
            }
        }

        public object HeaderInfo {
            get {
                return "Defect report actions";
            }
        }
    }
}
