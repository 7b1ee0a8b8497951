/*
 * Code-behind for the unit tooltip. Unity injects the view model into Model, which stores it as
 * the DataContext. Loaded hands it the region's observable context, and Unloaded tells it the view
 * is gone.
 */
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class UnitToolTipView
    {
        public UnitToolTipView()
        {
            InitializeComponent();
            Loaded += UnitToolTipView_Loaded;
            Unloaded += UnitToolTipView_Unloaded;
        }

        private void UnitToolTipView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        private void UnitToolTipView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Property injection runs after the constructor, so Model is null until Unity fills it.
        /// </summary>
        [Dependency]
        public PamsUnitContextViewModel2 Model
        {
            get { return DataContext as PamsUnitContextViewModel2; }
            set { DataContext = value; }
        }
    }
}
