using valtaZo.Sylar.Common;
using valtaZo.Sylar.Common.MVVMLab;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    /// <summary>
    /// Represents a view that owns the Dashboard Settings.
    /// </summary>
    internal partial class DashboardSettingsView : ViewBase, IDashboardSettingsView
    {
        #region > Constructors <
        /// <summary>
        /// Creates a new instance of this <see cref="DashboardSettingsView"/>.
        /// </summary>
        public DashboardSettingsView() { InitializeComponent(); }
        #endregion


        #region > Properties <
        /// <summary>
        /// Provide access to the view-model.
        /// </summary>
        public DashboardSettingsViewModel Model
        {
            get { return this.DataContext as DashboardSettingsViewModel; }
            set { this.DataContext = value; }
        }
        #endregion
    }
}
