/*
 * Counts the enabled loader load cycles whose effective time is not later than the root's maximum
 * display time, and publishes the count through NoOfLoads. The count is recomputed when the view
 * loads and again whenever load cycle entities, replay time or time mode change. Handlers are
 * attached in ViewLoaded and detached in ViewUnloaded, so those calls must come in pairs.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    using System;
    using System.Linq;
    using valtaZo.Sylar.Infrastructure;

    public class LoadCountCardViewModel : DeviceContextViewModel
    {
        private ServerRoot              _serverRoot;
        private Root                    _root;
        private int                     _noOfLoads;


        public LoadCountCardViewModel( ServerRoot serverRoot, Root root ):
            base( serverRoot )
        {
            _serverRoot     = serverRoot;
            _root           = root;
        }

        /// <summary>
        /// The count is computed once before subscribing, so the card has a value even if no change
        /// event ever fires.
        /// </summary>
        public override void ViewLoaded( Microsoft.Practices.Prism.ObservableObject<object> device )
        {
            base.ViewLoaded( device );
            CalculateNoOfLoads();

            _serverRoot.LoadCycleEntitiesChanged    += ServerRoot_LoadCycleEntitiesChanged;
            _root.ReplayTimeChanged                 += Root_ReplayTimeChanged;
            _root.TimeModeChanged                   += Root_TimeModeChanged;
        }

        /// <summary>
        /// These are the same three handlers added in ViewLoaded; if they stay attached, the roots
        /// keep this view model alive and keep recalculating.
        /// </summary>
        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.LoadCycleEntitiesChanged    -= ServerRoot_LoadCycleEntitiesChanged;
            _root.ReplayTimeChanged                 -= Root_ReplayTimeChanged;
            _root.TimeModeChanged                   -= Root_TimeModeChanged;
        }
        private void Root_ReplayTimeChanged( object sender, EventArgs e )
        {
            CalculateNoOfLoads();
        }
        private void Root_TimeModeChanged( object sender, EventArgs e )
        {
            CalculateNoOfLoads();
        }
        private void ServerRoot_LoadCycleEntitiesChanged( object sender, EntitiesChangedEventArgs<TruckLoadCycle> e )
        {
            CalculateNoOfLoads();
        }

        private void CalculateNoOfLoads()
        {
            // While no device data is present, nothing is counted and NoOfLoads keeps its previous
            // value.
            if ( Data == null )
                return;

            var                     time                = _root.MaximumUtcDisplayTime;
            // The effective time is UtcLoad, else UtcEnd, else UtcStart, else DateTime.MinValue,
            // so an enabled cycle with no timestamps always counts. With time 10:00, a cycle with
            // no load time and end 09:30 counts, but one loaded at 10:05 does not, even if it
            // started earlier.
            var                     validLoadCyles      = Data.LoaderLoadCycles.Values.Where( lc => ( lc.UtcLoad  ??
                                                                                                          lc.UtcEnd   ??
                                                                                                          lc.UtcStart ??
                                                                                                          DateTime.MinValue ) <= time && lc.IsEnabled );
            NoOfLoads                                       = validLoadCyles.Count();
        }
        public int NoOfLoads
        {
            get => _noOfLoads;
            set
            {
                // Notifies only on a real change, so recalculations that give the same count do
                // not refresh bindings.
                if ( value != _noOfLoads )
                {
                    _noOfLoads                              = value;
                    RaisePropertyChanged( nameof( NoOfLoads ) );
                }
            }
        }
    }
}
