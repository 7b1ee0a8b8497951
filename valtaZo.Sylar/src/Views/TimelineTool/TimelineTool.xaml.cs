using System.Windows;

namespace valtaZo.Sylar.Views.TimelineTool
{
    /// <summary>
    /// A floating window with a timeline of its own (TimelineRegion).
    /// </summary>
    internal partial class TimelineTool : Window
    {
        public TimelineTool()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
