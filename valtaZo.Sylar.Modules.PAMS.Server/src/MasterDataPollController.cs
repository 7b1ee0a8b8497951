/*
 * Polls PAMS master data every 60 seconds, asking only for changes made since the last known
 * modified stamp. It merges the single reply into ServerRoot.MasterData, rebuilds the shift list
 * in the time-span service and publishes MasterDataPolledEvent. The cache stores the master data
 * together with its source identification and stamp. MasterDataPollRequestEvent forces an
 * immediate poll through Invalidate.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Infra=valtaZo.Sylar.Infrastructure;


namespace valtaZo.Sylar.Modules.PAMS.Server
{
    sealed class MasterDataPollController : DataPollControllerBase2<MasterDataDto>
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IPamsDataCache _cacheService;
        private readonly ITimeSpanService _timeSpanService;
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;
        /// <summary>
        /// Stays null until a cache load or a reply supplies a stamp; SaveCache writes nothing
        /// while it is null.
        /// </summary>
        private DateTime? _lastModified;

        public MasterDataPollController(
            IUnityContainer container, 
            IEventAggregator eventAggregator, 
            IStatusService statusService,
            valtaZo.Sylar.Common.ISchedulerService scheduler,
            IEventBasedAsynchronousDataService dataService,
            IPamsDataCache cacheService,
            ITimeSpanService timeSpanService,
            ServerRoot serverRoot,
            Root root)
            : base(
            container, 
            eventAggregator, 
            statusService,
            scheduler,
            dataService,
            TimeSpan.FromSeconds(60), 
            TimeSpan.FromSeconds(60), 
            new ReferenceCounter("dummy"), 
            serverRoot,
            root)
        {
            _eventAggregator = eventAggregator;
            _cacheService = cacheService;
            _timeSpanService = timeSpanService;
            _serverRoot = serverRoot;
            _root = root;
            // Subscribed in the constructor, so a poll request is honoured even before Start.
            eventAggregator.GetEvent<MasterDataPollRequestEvent>().Subscribe(HandleMasterDataUpdateRequest);
        }

        protected override void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService)
        {
            dataService.GetMasterDataCompleted += new GetListCompletedEventHandler<MasterDataDto>(this._pamsDataService_GetListCompleted);
        }

        protected override void LoadCache(ref string sourceIdentificationString)
        {
            DateTime lastModified = DateTime.MinValue;
            MasterData masterData = new MasterData();
            // On a failed load neither the master data nor _lastModified changes, but shifts are
            // still rebuilt from the current master data.
            if (_cacheService.TryLoad(masterData, out sourceIdentificationString, out lastModified))
            {
                _serverRoot.UpdateMasterData(masterData);
                _lastModified = lastModified;
            }
            this.UpdateShifts();
        }

        protected override void SaveCache(string sourceIdentificationString)
        {
            // Without a session or a stamp there is nothing that could be stored consistently, so
            // nothing is written.
            if (_serverRoot.SessionToken == null || !_lastModified.HasValue)
            {
                return;
            }
            _cacheService.Save(_serverRoot.MasterData, sourceIdentificationString, _lastModified.Value);
        }

        protected override void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, Infra.Status status, object userState)
        {
            status.Message = "Updating master data from PAMS server";
            status.AdditionalInfo = string.Format("Modified={0}", _lastModified);

            // ModifiedOnly with the stored stamp makes each reply a delta that AddEntities merges
            // into the existing data.
            dataService.GetMasterDataAsync(_serverRoot.SessionToken, ListFilter.ModifiedOnly, _lastModified, userState);
        }

        protected override void AddEntities(System.Collections.Generic.IEnumerable<MasterDataDto> dtos, Status status)
        {
            // The reply must hold exactly one DTO; Single throws otherwise.
            var dto = dtos.Single();

            // The translator is given the current master data to merge into, and the active site's
            // time zone.
            _serverRoot.UpdateMasterData(
                MasterDataTranslator.ToEntity(dto, _serverRoot.MasterData, _root.ActiveSite.TimeZone));
            if (dto.Shifts.Any())
            {
                this.UpdateShifts();
            }
            // A reply without a stamp keeps the previous one, so the next ModifiedOnly request
            // does not fall back to null.
            _lastModified = dto.Modified ?? _lastModified;

            status.Epilog = string.Format("Got {0}", dto.AsEnumerable().Count());
            OnMasterDataPolled();
        }

        protected override void ClearEntities()
        {
            // Device data is cleared along with the master data, and the stamp is reset so the
            // next request carries no stamp.
            _serverRoot.ClearDeviceData();
            _serverRoot.ClearMasterData();
            _lastModified = null;
        }

        private void HandleMasterDataUpdateRequest(MasterDataPollRequestEventArgs e)
        {
            Invalidate();
        }

        private void OnMasterDataPolled()
        {
            _eventAggregator.GetEvent<MasterDataPolledEvent>().Publish(new MasterDataPolledEventArgs() { Sender = this });
        }

        private void UpdateShifts()
        {
            // Keeps only enabled shifts, ordered by start time. Example: enabled shifts at 14:00
            // and 06:00 plus a disabled one at 22:00 give [06:00, 14:00].
            _timeSpanService.Shifts =
                (from Shift s in _serverRoot.MasterData.Shifts
                 where s.IsEnabled
                 orderby s.StartTimeOfDayTicks
                 select new Infra.Shift
                    {
                        Name = s.Name,
                        StartTimeOfDay = s.StartTimeOfDay,
                        Duration = s.Duration
                    }).ToArray();
        }
    }
}
