/*
 * Connects a loading time card to its injected view model, which lives in DataContext. When the
 * control loads it passes the Prism region's observable context to the view model, and when it
 * unloads it tells the view model to stop. A left click on the loading time opens a modal dialog
 * that starts from the current expected total and writes an accepted value back through the view
 * model.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    using System.Windows.Controls;
    using System.Windows;
    using Microsoft.Practices.Unity;
    using System.Windows.Input;
    using valtaZo.Sylar.Modules.PAMS.Server.Dashboards;

    public partial class LoadingTimeCard : UserControl
    {
        public LoadingTimeCard()
        {
            InitializeComponent();
            Loaded                          += LoadingTimeCard_Loaded;
            Unloaded                        += LoadingTimeCard_Unloaded;
        }

        private void LoadingTimeCard_Loaded( object sender, RoutedEventArgs e )
        {
            var                             observableContext   = Microsoft.Practices.Prism.Regions.RegionContext.GetObservableContext( this );
            Model.ViewLoaded( observableContext );
        }
        private void LoadingTimeCard_Unloaded( object sender, RoutedEventArgs e )
        {
            Model.ViewUnloaded();
        }
        private void LoadingTime_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
            var                             dialog  = new ExpectedLoadingTimeDialog();
            // The owner keeps the modal dialog centered over, and above, the window that holds
            // this card.
            dialog.Owner                            = Window.GetWindow( this );
            dialog.ExpectedLoadingTime              = Model.ExpectedTotalLoading;

            // ShowDialog returns a nullable bool, so only an explicit accept applies the value.
            // Cancel or closing the dialog leaves the model unchanged.
            if ( dialog.ShowDialog() == true )
            {
                var                         timeSpan   = dialog.ExpectedLoadingTime;
                Model.ExecuteSetExpectedLoadingTime( timeSpan );
            }
        }

        /// <summary>
        /// Unity sets this property during build-up, which must happen before Loaded fires because
        /// the handlers use Model.
        /// </summary>
        [Dependency]
        public LoadingTimeCardViewModel Model
        {
            get                             => DataContext as LoadingTimeCardViewModel;
            set                             => DataContext  = value;
        }
    }
}
