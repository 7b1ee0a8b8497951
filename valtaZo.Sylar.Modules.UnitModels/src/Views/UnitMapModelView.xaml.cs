/*
 * Code-behind for the unit map model view. Unity injects the view model through Model, which
 * becomes the DataContext, so it must be set before the control loads. Loaded passes the Prism
 * region context to that model and Unloaded detaches it. ViewSortHint orders this view within its
 * region.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.UnitModels.Views
{
    [ViewSortHint("50")]
    partial class UnitMapModelView : UserControl
    {
        public UnitMapModelView()
        {
            InitializeComponent();

            Loaded += UnitIconView_Loaded;
            Unloaded += UnitIconView_Unloaded;
        }

        private void UnitIconView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);

            Model.ViewLoaded(context);

        }

        private void UnitIconView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        [Dependency]
        public UnitMapModelViewModel Model
        {
            get { return DataContext as UnitMapModelViewModel; }
            set { DataContext = value; }
        }
    }
}
