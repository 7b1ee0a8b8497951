/*
 * Hosts the playback controls. The constructor places a date-shift picker, resolved from the Unity
 * container, into a content control. Loaded and Unloaded are forwarded to the view model, which
 * Unity injects through Model into DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Views
{
    public partial class PlaybackView : UserControl
    {
        public PlaybackView(IUnityContainer container)
        {
            // Must run first because it creates the named XAML elements, including the content
            // control filled below.
            InitializeComponent();

            DateShiftPickerView dateShiftPickerView = container.Resolve<DateShiftPickerView>();
            _dateShiftPickerContentControl.Content = dateShiftPickerView;

            Loaded += PlaybackView_Loaded;
            Unloaded += PlaybackView_Unloaded;
        }

        void PlaybackView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        void PlaybackView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        [Dependency]
        public PlaybackViewModel Model
        {
            get
            {
                return DataContext as PlaybackViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
