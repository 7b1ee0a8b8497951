/*
 * Code-behind that hands its view model, which Unity injects as the DataContext, the region's Map
 * when the control loads. It tells the model to unload when the control unloads, so the model's
 * subscriptions last only while the control is shown.
 */
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for MachinePoseCutFill3DView.xaml
    /// </summary>
    public partial class MachinePoseCutFill3DView : UserControl
    {
        public MachinePoseCutFill3DView()
        {
            InitializeComponent();
            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        [Dependency]
        public MachinePoseCutFill3DViewModel Model
        {
            get { return DataContext as MachinePoseCutFill3DViewModel; }
            set { DataContext = value; }
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            // The as cast yields null when the region context is not a Map, and that null is
            // passed on as the model's map.
            var context = RegionContext.GetObservableContext(this).Value as Map;
            Model.ViewLoaded(context);
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }
    }
}
