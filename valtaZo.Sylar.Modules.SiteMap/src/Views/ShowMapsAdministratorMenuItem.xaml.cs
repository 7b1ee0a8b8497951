/*
 * A menu item whose DataContext is the view model that Unity injects through the Model property.
 * When the item loads or unloads, it calls the view model, which then attaches or detaches its
 * handling of settings changes.
 */
namespace valtaZo.Sylar.Modules.SiteMap.Views
{
    using Microsoft.Practices.Unity;

    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ShowMapsAdministratorMenuItem.xaml
    /// </summary>
    public partial class ShowMapsAdministratorMenuItem : MenuItem
    {
        public ShowMapsAdministratorMenuItem()
        {
            InitializeComponent();
            // WPF can raise Loaded and Unloaded more than once as the item is shown and hidden, so
            // each load is paired with an unload instead of subscribing once.
            Loaded += ShowSiteSettingsMenuItem_Loaded;
            Unloaded += ShowSiteSettingsMenuItem_Unloaded;
        }

        void ShowSiteSettingsMenuItem_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        void ShowSiteSettingsMenuItem_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        [Dependency]
        public ShowMapsAdministratorViewModel Model
        {
            get { return DataContext as ShowMapsAdministratorViewModel; }
            set { DataContext = value; }
        }
    }
}
