/*
 * Backs the colour preferences page, where edits go straight to eight colour values in
 * Settings.Default. The constructor snapshots those values, the Default command overwrites them
 * with the matching Default* settings, and Cancel writes the snapshot back. The snapshot is
 * therefore what Cancel relies on to undo both manual edits and a reset to defaults.
 */
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Properties;

namespace valtaZo.Sylar.Views
{
    internal class ColorPreferencesViewModel : PreferencesViewModelBase
    {
        /// <summary>
        /// Snapshot fields are set once in the constructor and never refreshed, so Cancel returns
        /// to the state at the time this view model was created.
        /// </summary>
        readonly Color _oldDashboardPanelColor;

        readonly Color _oldDashboardPanelBorderColor;

        readonly Color _oldDashboardTextColor;

        readonly Color _oldHudColor;
        readonly Color _oldHudTextColor;
        readonly Color _oldStatsColor;
        readonly Color _oldStatsTextColor;
        
        readonly Color _oldBackgroundColor;

        public ColorPreferencesViewModel()
            : base("Colours")
        {
            DefaultCommand = new DelegateCommand(ExecuteDefault);

            _oldDashboardPanelColor = Settings.Default.DashboardPanelColor;
            _oldDashboardPanelBorderColor = Settings.Default.DashboardPanelBorderColor;
            
            _oldDashboardTextColor = Settings.Default.DashboardTextColor;

            _oldHudColor = Settings.Default.HudColor;
            _oldHudTextColor = Settings.Default.HudTextColor;

            _oldStatsColor = Settings.Default.StatsColor;
            _oldStatsTextColor = Settings.Default.StatsTextColor;

            _oldBackgroundColor = Settings.Default.WindowBackgroundColor;
        }
                
        protected override void ExecuteCancel()
        {
            // Base cancel logic runs first, then all eight colours are restored from the snapshot;
            // a colour added to the page needs a field here, a line in the constructor and a line
            // in this method.
            base.ExecuteCancel();

            Settings.Default.DashboardPanelColor = _oldDashboardPanelColor;
            Settings.Default.DashboardPanelBorderColor = _oldDashboardPanelBorderColor;

            Settings.Default.DashboardTextColor = _oldDashboardTextColor;

            Settings.Default.HudColor = _oldHudColor;
            Settings.Default.HudTextColor = _oldHudTextColor;

            Settings.Default.StatsColor = _oldStatsColor;
            Settings.Default.StatsTextColor = _oldStatsTextColor;
            
            Settings.Default.WindowBackgroundColor = _oldBackgroundColor;
        }

        void ExecuteDefault()
        {
            // Each live colour is replaced by its Default* counterpart; nothing here saves the
            // settings, so a later Cancel still restores the snapshot.
            Settings.Default.DashboardPanelColor = Settings.Default.DefaultDashboardPanelColor;
            Settings.Default.DashboardPanelBorderColor = Settings.Default.DefaultDashboardPanelBorderColor;

            Settings.Default.DashboardTextColor = Settings.Default.DefaultDashboardTextColor;
            
            Settings.Default.HudColor = Settings.Default.DefaultHudColor;

            Settings.Default.HudTextColor = Settings.Default.DefaultHudTextColor;
         
            Settings.Default.StatsColor = Settings.Default.DefaultStatsColor;
            Settings.Default.StatsTextColor = Settings.Default.DefaultStatsTextColor;
           
            Settings.Default.WindowBackgroundColor = Settings.Default.DefaultWindowBackgroundColor;
        }

        #region Public Properties

        #region DefaultCommand Property

        public DelegateCommand DefaultCommand { get; private set; }

        #endregion //DefaultCommand Property
        #endregion //Public Properties
    }
}
