/*
 * Snapshots and restores the PAMS server preferences. The constructor records the current value of
 * nine Settings.Default flags. On cancel, each flag is written back from that snapshot, which
 * undoes any change made to it since this instance was created. This override restores only these
 * nine flags.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    class PamsServerPreferencesViewModel : PreferencesViewModelBase
    {
        /// <summary>
        /// Values captured at construction; being readonly, they stay fixed for the life of this
        /// instance.
        /// </summary>
        private readonly bool _oldIsDataEditorToolEnabled;
        private readonly bool _oldIsMasterDataEditorToolEnabled;
        private readonly bool _oldShowServiceMeterReadingsOnTimeline;
        private readonly bool _oldShowMiscTimedStatusRecordsOnTimeline;
        private readonly bool _oldShowParentMaterialNames;
        private readonly bool _oldShowParentGeofenceNames;
        private readonly bool _oldUseSystemWebProxy;
        private readonly bool _oldShowDisabledTimedStatusRecordsOnTimeline;
        private readonly bool _oldShowDisabledDevicesInReplayMode;

        
        /// <summary>
        /// The snapshot is taken here, so a cancel reverts to the values current when this instance
        /// was built, not when the page was last shown.
        /// </summary>
        public PamsServerPreferencesViewModel() : base("PAMS Server")
        {
            _oldIsDataEditorToolEnabled = Settings.Default.IsDataEditorToolEnabled;
            _oldIsMasterDataEditorToolEnabled = Settings.Default.IsMasterDataEditorToolEnabled;
            _oldShowServiceMeterReadingsOnTimeline = Settings.Default.ShowServiceMeterReadingsOnTimeline;
            _oldShowMiscTimedStatusRecordsOnTimeline = Settings.Default.ShowMiscTimedStatusRecordsOnTimeline;
            _oldShowParentMaterialNames = Settings.Default.ShowParentMaterialNames;
            _oldShowParentGeofenceNames = Settings.Default.ShowParentGeofenceNames;
            _oldUseSystemWebProxy = Settings.Default.UseSystemWebProxy;
            _oldShowDisabledTimedStatusRecordsOnTimeline = Settings.Default.ShowDisabledTimedStatusRecordsOnTimeline;
            _oldShowDisabledDevicesInReplayMode = Settings.Default.ShowDisabledDevicesInReplayMode;
        }
        
        
        protected override void ExecuteCancel()
        {
            // The base cancel runs first and the flags are restored after it, so the snapshot
            // values are the ones left in Settings.Default.
            base.ExecuteCancel();

            Settings.Default.IsDataEditorToolEnabled = _oldIsDataEditorToolEnabled;
            Settings.Default.IsMasterDataEditorToolEnabled = _oldIsMasterDataEditorToolEnabled;
            Settings.Default.ShowServiceMeterReadingsOnTimeline = _oldShowServiceMeterReadingsOnTimeline;
            Settings.Default.ShowMiscTimedStatusRecordsOnTimeline = _oldShowMiscTimedStatusRecordsOnTimeline;
            Settings.Default.ShowParentMaterialNames = _oldShowParentMaterialNames;
            Settings.Default.ShowParentGeofenceNames = _oldShowParentGeofenceNames;
            Settings.Default.UseSystemWebProxy = _oldUseSystemWebProxy;
            Settings.Default.ShowDisabledTimedStatusRecordsOnTimeline = _oldShowDisabledTimedStatusRecordsOnTimeline;
            Settings.Default.ShowDisabledDevicesInReplayMode = _oldShowDisabledDevicesInReplayMode;
        }
    }
}
