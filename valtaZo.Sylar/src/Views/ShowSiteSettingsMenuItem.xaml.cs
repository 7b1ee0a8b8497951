/*
 * Menu item with sort hint "10" that, on each click, resolves the site settings view model from
 * Unity and shows its window as a modal dialog.
 */
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Views
{
    [ViewSortHint("10")]
    internal partial class ShowSiteSettingsMenuItem
    {
        private readonly IUnityContainer _container;

        public ShowSiteSettingsMenuItem(IUnityContainer container)
        {
            _container = container;
            InitializeComponent();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            _container.Resolve<SiteSettingsViewModel>().View.ShowDialog();
        }
    }
}
