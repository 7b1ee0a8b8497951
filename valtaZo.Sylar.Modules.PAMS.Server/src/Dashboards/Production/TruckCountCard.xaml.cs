/*
 * Connects a truck count card to its injected view model, which is stored as the DataContext. The
 * view model gets the Prism region's observable context when the control loads and is told when it
 * unloads.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    using Microsoft.Practices.Unity;
    using System.Windows;
    using System.Windows.Controls;

    public partial class TruckCountCard : UserControl
    {
        public TruckCountCard()
        {
            InitializeComponent();
            Loaded                          += TruckCountCard_Loaded;
            Unloaded                        += TruckCountCard_Unloaded;
        }

        private void TruckCountCard_Loaded( object sender, RoutedEventArgs e )
        {
            var                             observableContext   = Microsoft.Practices.Prism.Regions.RegionContext.GetObservableContext( this );
            Model.ViewLoaded( observableContext );
        }
        private void TruckCountCard_Unloaded( object sender, RoutedEventArgs e )
        {
            Model.ViewUnloaded();
        }


        /// <summary>
        /// Unity sets this property through [Dependency] before the load handlers run.
        /// </summary>
        [Dependency]
        public TruckCountCardViewModel Model
        {
            get                             => DataContext as TruckCountCardViewModel;
            set                             => DataContext  = value;
        }
    }
}
