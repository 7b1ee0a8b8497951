/*
 * Displays time status. Unity fills Model by property injection after construction, and Model is
 * just the DataContext, so XAML bindings and the load handlers share one object.
 */
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Views
{
    partial class TimeStatusView : UserControl
    {
        public TimeStatusView()
        {
            InitializeComponent();

            Loaded += TimeStatusView_Loaded;
            Unloaded += TimeStatusView_Unloaded;
        }

        /// <summary>
        /// Loaded and Unloaded can each fire more than once, so the view model sees every attach
        /// and detach.
        /// </summary>
        void TimeStatusView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        void TimeStatusView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        [Dependency]
        public DisplayTimeViewModel Model
        {
            get
            {
                return DataContext as DisplayTimeViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
