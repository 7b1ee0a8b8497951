using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// The timeline of the units (TimelineRegion): ticks, one row per unit with the modules' unit timelines,
    /// drag, wheel and keys move and zoom the shown time span.
    /// </summary>
    internal partial class TimelineView : UserControl
    {
        public TimelineView()
        {
            InitializeComponent();
            Loaded += (s, e) => Model.ViewLoaded();
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        [Dependency]
        public UnitsTimelineViewModel Model
        {
            get { return DataContext as UnitsTimelineViewModel; }
            set { DataContext = value; }
        }
    }
}
