/*
 * Unit description view that hands its Prism region context to its injected
 * PamsUnitContextViewModel2 on Loaded and calls ViewUnloaded on Unloaded. The model is held in
 * DataContext, so XAML bindings see the same instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Regions;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class UnitDescriptionView : UserControl
    {
        public UnitDescriptionView()
        {
            InitializeComponent();

            Loaded += UnitDescriptionView_Loaded;
            Unloaded += UnitDescriptionView_Unloaded;
        }

        private void UnitDescriptionView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);

            Model.ViewLoaded(context);
        }

        private void UnitDescriptionView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity fills this by property injection after construction; Loaded relies on it already
        /// being set.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public PamsUnitContextViewModel2 Model
        {
            get { return DataContext as PamsUnitContextViewModel2; }
            set { DataContext = value; }
        }
    }
}
