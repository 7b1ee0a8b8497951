/*
 * Snapshots four map settings when the preferences page is created and writes them back if the
 * user cancels, so changes applied live while the page is open are undone. The base class receives
 * "Map" as the page's name.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Properties;

namespace valtaZo.Sylar.Views
{
    class MapPreferencesViewModel : PreferencesViewModelBase
    {
        /// <summary>
        /// The readonly fields are captured once in the constructor, so each editing session needs
        /// a new instance to get a fresh snapshot.
        /// </summary>
        private readonly bool _oldIsScalableUnitModelsVisible;
        private readonly bool _oldIsMainMapLockedToSiteBoundingBox;
        private readonly bool _oldIsMinimapLockedToSiteBoundingBox;
        private readonly double _oldMapYaw;

        public MapPreferencesViewModel()
            : base("Map")
        {
            _oldIsScalableUnitModelsVisible = Settings.Default.ShowScalableUnitMapModels;
            _oldIsMainMapLockedToSiteBoundingBox = Settings.Default.IsMainMapLockedToSiteBoundingBox;
            _oldIsMinimapLockedToSiteBoundingBox = Settings.Default.IsMinimapLockedToSiteBoundingBox;
            _oldMapYaw = Settings.Default.MapYaw;
        }

        protected override void ExecuteCancel()
        {
            // The base cancel runs first and the snapshot is restored afterwards, so these four
            // values end as they were at construction whatever the base step did.
            base.ExecuteCancel();

            Settings.Default.ShowScalableUnitMapModels = _oldIsScalableUnitModelsVisible;
            Settings.Default.IsMainMapLockedToSiteBoundingBox = _oldIsMainMapLockedToSiteBoundingBox;            
            Settings.Default.IsMinimapLockedToSiteBoundingBox = _oldIsMinimapLockedToSiteBoundingBox;            
            Settings.Default.MapYaw = _oldMapYaw;
        }
    }
}
