using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    /// <summary>
    /// Interaction logic for VehicleDefectsEditorView.xaml
    /// </summary>
    internal partial class VehicleDefectsEditorView : UserControl, valtaZo.Sylar.Infrastructure.IProvideHeader
    {
        public VehicleDefectsEditorView()
        {
            InitializeComponent();
        }

        [Dependency]
        //While model is DataContext it should be updated if you
        //want databaound gui elements to update as well
        public VehicleDefectsEditorViewModel Model
        {
            set { DataContext = value; }
            get { return DataContext as VehicleDefectsEditorViewModel; }
        }

        public object HeaderInfo
        {
            get { return "Vehicle Defects"; }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string changed = (sender as ComboBox).SelectedValue as string;
            if (e.AddedItems.Count == 1)
            {
                changed = e.AddedItems[0] as string;
                Model.UpdateSeverity(changed);
            }

        }
    }
}
