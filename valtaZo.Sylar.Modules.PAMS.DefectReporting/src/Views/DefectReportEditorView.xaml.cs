/*
 * Tab view for defect reports whose view model is injected by Unity through the Model property and
 * kept as the DataContext. Load, unload and grid selection events are passed straight to the view
 * model; the load call also passes the hosting window.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    /// <summary>
    /// Data editor tab of the defect reports (multi-edit through AddOrEditDefectReportsDialog).
    /// </summary>
    [ViewSortHint("30")]
    internal partial class DefectReportEditorView : UserControl, IProvideHeader
    {
        public DefectReportEditorView()
        {
            InitializeComponent();
            // WPF may raise Loaded and Unloaded more than once, for example when the tab is left
            // and revisited, so the model can see several load and unload pairs.
            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded(this.GetParentWindow());
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void DataGrid_SelectionChanged(object sender, Xceed.Wpf.DataGrid.DataGridSelectionChangedEventArgs e)
        {
            Model.SelectionChanged();
        }

        [Dependency]
        public DefectReportEditorViewModel Model
        {
            get { return DataContext as DefectReportEditorViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo => "Defect reports";
    }
}
