/*
 * Code-behind for the units table: the container injects the view model as DataContext, and load
 * and unload are passed to it so it can follow site changes. A double click on a row runs the
 * shared activate command with the clicked row's data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using static valtaZo.Sylar.Infrastructure.Commands;


namespace valtaZo.Sylar.Views
{
    internal partial class UnitsTableView : IProvideHeader
    {
        #region Constructors

        public UnitsTableView()
        {
            InitializeComponent();

            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        #endregion // Constructors

        #region Public Properties
        
        [Dependency]
        public UnitsTableViewModel Model
        {
            get { return DataContext as UnitsTableViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return "Units"; }
        }
        #endregion // Public Properties

        #region Event Handlers
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }
        private void unit_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dc = (sender as FrameworkElement).DataContext;
            // The data context is passed whatever its type, and the event's original source
            // becomes the command target.
            ActivateCommand.Execute(dc, e.OriginalSource as IInputElement);
        }

        #endregion // Event Handlers
    }
}
