/*
 * Counts how many distinct trucks have loaded at the device's loader recently. CalculateNoOfTrucks
 * takes the enabled loader load cycles from Data, drops those after the replay time in Past mode,
 * keeps those inside a recent window, and counts distinct truck device ids into NoOfTrucks. It
 * reruns on load, on load cycle changes, on replay time changes, and when the time mode switches
 * to Past.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    using valtaZo.Sylar.Infrastructure;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TruckCountCardViewModel : DeviceContextViewModel
    {
        private readonly ServerRoot     _serverRoot;
        private readonly Root           _root;
        private TimeSpan                _cycleTime;
        /// <summary>
        /// Shown until the first calculation made with Data available replaces it.
        /// </summary>
        private int                     _noOfTrucks             = 5;


        public TruckCountCardViewModel( ServerRoot serverRoot, Root root ):
            base( serverRoot )
        {
            _serverRoot     = serverRoot;
            _root           = root;
        }

        public override void ViewLoaded( Microsoft.Practices.Prism.ObservableObject<object> device  )
        {
            base.ViewLoaded( device );

            _serverRoot.LoadCycleEntitiesChanged        += ServerRoot_LoadCycleEntitiesChanged;
            _root.TimeModeChanged                       += Root_TimeModeChanged;
            _root.ReplayTimeChanged                     += Root_ReplayTimeChanged;

            CalculateNoOfTrucks();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.LoadCycleEntitiesChanged        -= ServerRoot_LoadCycleEntitiesChanged;
            _root.TimeModeChanged                       -= Root_TimeModeChanged;
            _root.ReplayTimeChanged                     -= Root_ReplayTimeChanged;
        }

        private void Root_ReplayTimeChanged( object sender, EventArgs e )
        {
            CalculateNoOfTrucks();
        }
        private void Root_TimeModeChanged( object sender, EventArgs e )
        {
            // Only a switch into Past recalculates; switching to Present keeps the last count
            // until another trigger fires.
            if ( _root.TimeMode == TimeMode.Past )
            {
                CalculateNoOfTrucks();
            }
        }
        private void ServerRoot_LoadCycleEntitiesChanged( object sender, EntitiesChangedEventArgs<TruckLoadCycle> e )
        {
            CalculateNoOfTrucks();
        }

        private void CalculateNoOfTrucks()
        {
            if ( Data == null )
                return;

            var                                     validLoadCyles          = Data.LoaderLoadCycles.Values.Where( lc => lc.IsEnabled );
            if ( _root.TimeMode == TimeMode.Past  )
            {
                var                                 time                    = _root.UtcReplayTime;
                // ToList evaluates the filter at once, fixing the result at this replay time.
                validLoadCyles                      = validLoadCyles.Where( lc => lc.UtcLoad < time ).ToList();
            }
            // The setter raises the change only when the count differs; this call raises it even
            // when the count is unchanged.
            NoOfTrucks                              = GetCurrentJobLoadCycles( validLoadCyles.ToList() ).Select( lc => lc.Device.Id ).Distinct().Count();
            RaisePropertyChanged( nameof( NoOfTrucks ) );
        }
        private IEnumerable<TruckLoadCycle> GetCurrentJobLoadCycles( IEnumerable<TruckLoadCycle> allLoadCycles )
        {
            // Empty input is returned as is, before CalculateCycleTime is called with it.
            if ( allLoadCycles.Count() == 0 )
                return allLoadCycles;

            // A replay time of DateTime.MinValue counts as unset and is replaced by the wall
            // clock.
            var                             endtime         = _root.TimeMode == TimeMode.Past ? ( _root.UtcReplayTime == DateTime.MinValue ? DateTime.UtcNow : _root.UtcReplayTime ) : DateTime.UtcNow;
            // The default window is the hour before endtime.
            DateTime                        startTime       = endtime.AddTicks( -1 * TimeSpan.FromHours( 1.0 ).Ticks );

            // The cycle time is also kept in _cycleTime; when it is positive, the window becomes
            // two cycles long instead, so a 12 minute cycle gives a 24 minute window.
            _cycleTime                      = CircuitInfo.CalculateCycleTime( allLoadCycles );
            if ( _cycleTime > TimeSpan.Zero )
            {
                //The range allows for differences when comparing points in time when considering the about of elements in the system.
                startTime                   = endtime.AddTicks( -2 * _cycleTime.Ticks );
            }

            // Both bounds are exclusive.
            return allLoadCycles.Where( l => l.UtcLoad < endtime && l.UtcLoad > startTime ).ToList();
        }

        public int NoOfTrucks
        {
            get => _noOfTrucks; set
            {
                if ( value != _noOfTrucks )
                {
                    _noOfTrucks = value;
                    RaisePropertyChanged( nameof( NoOfTrucks ) );
                }
            }
        }
    }
}
