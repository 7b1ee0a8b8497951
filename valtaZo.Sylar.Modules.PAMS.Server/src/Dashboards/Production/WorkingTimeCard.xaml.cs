/*
 * Connects a working time card to its injected view model, which is stored as the DataContext. The
 * view model gets the Prism region's observable context on Loaded and is told on Unloaded.
 * Clicking the worked time opens a modal dialog that starts from the current expected total worked
 * time.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    using Microsoft.Practices.Unity;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class WorkingTimeCard : UserControl
    {
        public WorkingTimeCard()
        {
            InitializeComponent();

            Loaded                          += WorkingTimeCard_Loaded;
            Unloaded                        += WorkingTimeCard_Unloaded;
        }

        private void WorkingTimeCard_Loaded( object sender, RoutedEventArgs e )
        {
            var                             observableContext   = Microsoft.Practices.Prism.Regions.RegionContext.GetObservableContext( this );
            Model.ViewLoaded( observableContext );
        }
        private void WorkingTimeCard_Unloaded( object sender, RoutedEventArgs e )
        {
            Model.ViewUnloaded();
        }
        private void WorkedTime_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
            var                             dialog  = new ExpectedWorkedTimeDialog();
            // Owning the dialog ties it to this card's window, so it stays on top while it is
            // modal.
            dialog.Owner                            = Window.GetWindow( this );
            dialog.ExpectedWorkTime                 = Model.ExpectedTotalWorked;

            // Only an explicit accept, which makes ShowDialog return true, passes the edited time
            // span to the view model. A cancel or a null result changes nothing.
            if ( dialog.ShowDialog() == true )
            {
                var                         timeSpan   = dialog.ExpectedWorkTime;
                Model.ExecuteSetExpectedWorkTime( timeSpan );
            }
        }

        [Dependency]
        public WorkingTimeCardViewModel Model
        {
            get                             => DataContext as WorkingTimeCardViewModel;
            set                             => DataContext  = value;
        }
    }
}
