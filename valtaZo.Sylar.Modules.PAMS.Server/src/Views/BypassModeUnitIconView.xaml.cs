/*
 * Shows a bypass-mode icon for a unit. When it enters the visual tree it hands its Prism region's
 * observable context to the injected PamsUnitContextViewModel, and when it leaves it tells the
 * model it was unloaded. The model is stored in DataContext, so XAML bindings and the Model
 * property share one instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Regions;

using Microsoft.Practices.Unity;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <remarks>The [ViewSortHint] is to configure the position of the view inside its region</remarks>
    [ViewSortHint("40")]
    internal partial class BypassModeUnitIconView : UserControl
    {
        public BypassModeUnitIconView()
        {
            InitializeComponent();

            Loaded += BypassModeUnitIconView_Loaded;
            Unloaded += BypassModeUnitIconView_Unloaded;
        }

        private void BypassModeUnitIconView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);

            Model.ViewLoaded(context);
        }

        private void BypassModeUnitIconView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity sets this by property injection after construction. It has to be set before Loaded
        /// fires, because both handlers call into it without a null check.
        /// </summary>
        [Dependency]
        public PamsUnitContextViewModel Model
        {
            get { return DataContext as PamsUnitContextViewModel; }
            set { DataContext = value; }
        }
    }
}
