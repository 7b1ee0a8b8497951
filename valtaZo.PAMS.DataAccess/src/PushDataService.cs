using System;
using System.Linq;
using valtaZo.PAMS.DataAccess.SignalR;
using SystemEvent = valtaZo.PAMS.DataAccess.SignalR.Event;
using SystemPosition = valtaZo.PAMS.DataAccess.SignalR.Position;
using System.Net;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// Provides a mechanism by which applications receive push notifications from valtaZo operations management systems.
    /// </summary>
    /// <remarks>Use the methods with the "Subscribe" suffix to specify the types of data you are interested in.</remarks>
    /// <example>
    /// <code>
    /// // Initialise.
    /// using (var service = new PushDataService("127.0.0.1", 8087))
    /// {
    ///     // Specify what data we are interested in.
    ///     service.SubscribeTimedStatus(true, true, new[] { TimedStatusType.Dumping })
    ///         .SubscribeDevices(new uint[] { 100, 101, 102 });
    /// 
    ///     // Be informed of incoming data.
    ///     service.EntityUpdateReceived += (s, e) =>
    ///     {
    ///         // ...
    ///     };
    /// 
    ///     // Connect.
    ///     service.Start();
    ///
    ///     Console.WriteLine("Receiving push data. Press enter to stop.");
    ///     Console.ReadLine();
    /// 
    ///     // Shutdown.
    ///     service.Stop();
    /// }
    /// </code>
    /// </example>
    public class PushDataService : IDisposable
    {

        private readonly SignalRClient _signalRClient;


        public PushDataService(string hostName, int port) : this(hostName, port, null, false)
        { }


        public PushDataService(string hostName, int port, IWebProxy proxy) : this(hostName, port, proxy, false)
        { }

        public PushDataService(string hostName, int port, IWebProxy proxy, bool forceLongPolling)
        {
            // Initialise the SignalR client.
            _signalRClient = new SignalRClient(hostName, port, proxy, forceLongPolling);

            // Handle events.
            _signalRClient.IsConnectedChanged += _signalRClient_IsConnectedChanged;
            _signalRClient.EventUpdatesReceived += _signalRClient_EventUpdateReceived;
            _signalRClient.ParameterUpdatesReceived += _signalRClient_ParameterUpdatesReceived;
            _signalRClient.PositionUpdatesReceived += _signalRClient_PositionUpdatesReceived;
            _signalRClient.TextMessageUpdatesReceived += _signalRClient_TextMessageUpdatesReceived;
            _signalRClient.TimedStatusUpdatesReceived += _signalRClient_TimedStatusUpdatesReceived;
            _signalRClient.TruckLoadCycleUpdatesReceived += _signalRClient_TruckLoadCycleUpdatesReceived;
            _signalRClient.ServiceMeterReadingReceived += _signalRClient_ServiceMeterReadingReceived;
            _signalRClient.DefectReportUpdatesReceived += _signalRClient_DefectReportUpdatesReceived;
            _signalRClient.PreStartResultUpdatesReceived += _signalRClient_PrestartResultUpdatesReceived;
        }


        /// <summary>
        /// Gets a value indicating whether there is an open connection to the specified push data server.
        /// </summary>
        public bool IsConnected
        {
            get { return _signalRClient.IsConnected; }
        }

        void _signalRClient_IsConnectedChanged(object sender, EventArgs e)
        {
            IsConnectedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Specifies the devices for which you wish to receive push data.
        /// </summary>
        /// <param name="deviceIds">The device identifiers. When empty, push data for all devices (GNSS and non-connected) in the database will be published to receiving client applications.</param>
        /// <returns>A reference to this instance of <see cref="PushDataService"/>.</returns>
        public PushDataService SubscribeDevices(uint[] deviceIds)
        {
            _signalRClient.SubscribeDevices(deviceIds);
            return this;
        }

        /// <summary>
        /// Specified the subscription parameters for event data.
        /// </summary>
        /// <param name="returnCurrentActiveEvents">A value indicating whether to return all current active events when this subscription is fired<br />
        /// <c>true</c>: return all records which are currently active i.e they don't have an end date<br />
        /// <c>false</c>: don't return any records when this subscription is fired.</param>
        /// <param name="includePeriodicUpdates">A value indicating whether subscribe for updated when client timestamp reaches [DataIntervalSecs] configured on the server.</param>
        /// <returns>A reference to this instance of <see cref="PushDataService"/>.</returns>
        public PushDataService SubscribeEvents(bool returnCurrentActiveEvents, bool includePeriodicUpdates)
        {
            _signalRClient.SubscribeEvents(returnCurrentActiveEvents, includePeriodicUpdates);
            return this;
        }

        /// <summary>
        /// Specifies the subscription parameters for parameter value data.
        /// </summary>
        /// <param name="returnLastKnownValues">A value indicating whether to return all last known parameters when this subscription is fired<br />
        /// <c>true</c>: return all last known parameters in the database<br />
        /// <c>false</c>: only return updates from time of subscription.</param>
        /// <param name="parameterIds">When empty, the updates will be sent for specified Parameter name.</param>
        /// <returns>A reference to this instance of <see cref="PushDataService"/>.</returns>
        public PushDataService SubscribeParameterValues(bool returnLastKnownValues, uint[] parameterIds)
        {
            _signalRClient.SubscribeParameterValues(returnLastKnownValues, parameterIds);
            return this;
        }

        /// <summary>
        /// Specifies the subscription parameters for position data.
        /// </summary>
        /// <param name="returnLastKnownPositions">A value indicating whether to return all last known positions when this subscription is fired<br />
        /// <c>true</c>: return all last known positions in the database<br />
        /// <c>false</c>: only return updates from time of subscription.</param>
        /// <param name="aggregationPeriod">Controls aggregation of multiple updates per device.</param>
        /// <returns>A reference to this instance of <see cref="PushDataService"/>.</returns>
        public PushDataService SubscribePositions(bool returnLastKnownPositions, TimeSpan aggregationPeriod)
        {
            _signalRClient.SubscribePositions(returnLastKnownPositions, (int)aggregationPeriod.TotalSeconds);
            return this;
        }

        /// <summary>
        /// Specified the subscription parameters for text message data.
        /// </summary>
        /// <param name="returnActiveMessages">A value indicating whether to return all active messages when this subscription is triggered<br />
        /// <c>true</c>: return all text messages with status less than 'read'<br />
        /// <c>false</c>: only return updates from time of subscription.</param>
        /// <returns>A reference to this instance of <see cref="PushDataService"/>.</returns>
        public PushDataService SubscribeTextMessages(bool returnActiveMessages)
        {
            _signalRClient.SubscribeOperatorTxt(returnActiveMessages);
            return this;
        }

        /// <summary>
        /// Specifies the subscription parameters for timed status data.
        /// </summary>
        /// <param name="returnCurrentlyActiveRecords">A value indicating whether to return all currently active timed status records when the subscription is triggered<br />
        /// <c>true</c>: return all records which are currently active i.e they don't have an end date<br />
        /// <c>false</c>: don't return any records when this subscription is fired.</param>
        /// <param name="includePeriodicUpdates">A value indicating whether subscribe for updates when client timestamp reaches [RoutesIntervalSecs] configured on the server..</param>
        /// <param name="statusTypes">Timed status records statuses which are specified in this array are returned for publishing to client applications.</param>
        /// <returns>A reference to this instance of <see cref="PushDataService"/>.</returns>
        public PushDataService SubscribeTimedStatus(bool returnCurrentlyActiveRecords, bool includePeriodicUpdates, TimedStatusType[] statusTypes)
        {
            _signalRClient.SubscribeTimedStatus(returnCurrentlyActiveRecords, includePeriodicUpdates, statusTypes.Select(t => (uint)t).ToArray());
            return this;
        }

        /// <summary>
        /// Specifies the subscription parameters for truck load cycle data.
        /// </summary>
        /// <param name="includePartialUpdates">A value indicating whether truck load cycle configuration exceeds [LoadDumpPartialIntervalSecs] and returns partial cycle update when this subscription is fired<br />
        /// <c>true</c>: include all records which are partial updates i.e the load-cycle is not complete yet<br />
        /// <c>false</c>: ignore partial updates, only return updates with the complete load-cycle</param>
        /// <returns>A reference to this instance of <see cref="PushDataService"/>.</returns>
        public PushDataService SubscribeTruckLoadCycles(bool includePartialUpdates)
        {
            _signalRClient.SubscribeTruckLoadCycles(includePartialUpdates);
            return this;
        }

        /// <summary>
        /// Specifies the subscription parameters for service meter data.
        /// </summary>
        /// <param name="returnLastKnownValues">A value indicating whether to return all last known service meter readings when this subscription is fired<br />
        /// <c>true</c>: return all last known service meter readings in the database<br />
        /// <c>false</c>: only return updates from time of subscription.</param>
        /// <returns>A reference to this instance of <see cref="PushDataService"/>.</returns>
        public PushDataService SubscribeServiceMeterReadings(bool returnLastKnownValues)
        {
            _signalRClient.SubscribeServiceMeterReadings(returnLastKnownValues);
            return this;
        }

        /// <summary>
        /// Specifies the subscription parameters for defect report data.
        /// </summary>
        /// <param name="returnActiveDefectReports">A value indicating whether to return all active defect reports when this subscription is fired<br />
        /// <c>true</c>: return all active defect reports which are in a reported<br />
        /// <c>false</c>: only return updates from time of subscription.</param>
        /// <returns>A reference to this instance of <see cref="PushDataService"/>.</returns>
        public PushDataService SubscribeDefectReports(bool returnActiveDefectReports)
        {
            _signalRClient.SubscribeDefectReports(returnActiveDefectReports);
            return this;
        }

        /// <summary>
        /// Specifies the subscription parameters for prestart results data.
        /// </summary>
        /// <param name="returnLastKnownValues">A value indicating whether to return all prestart results when this subscription is fired<br />
        /// <c>true</c>: return all prestart results in the database<br />
        /// <c>false</c>: only return updates from time of subscription.</param>
        /// <returns>A reference to this instance of <see cref="PushDataService"/>.</returns>
        public PushDataService SubscribePreStartResults(bool returnLastKnownValues)
        {
            _signalRClient.SubscribePreStartResults(returnLastKnownValues);
            return this;
        }


        /// <summary>
        /// Connects to the push data service.
        /// </summary>
        public System.Threading.Tasks.Task Start() => _signalRClient.Start();

        /// <summary>
        /// Disconnects from the push data service.
        /// </summary>
        public void Stop() => _signalRClient.Stop();

        private void _signalRClient_EventUpdateReceived(SystemEvent[] obj)
        {
            foreach (var item in obj)
            {
                var pamsEvent = TranslateEvent(item);
                OnEntityUpdateReceived(new EntityUpdateEventArgs<object>(pamsEvent));
                OnEventUpdateReceived(new EntityUpdateEventArgs<PamsEvent>(pamsEvent));
            }
        }

        private static PamsEvent TranslateEvent(SystemEvent dto) => new PamsEvent
        {
            Id = dto.Id,
            DeviceId = dto.DeviceId,
            EventCodeId = dto.EventCodeId,
            Severity = dto.Severity,
            IsActive = dto.Active,
            IsAcknowledged = dto.Acknowledged,
            Value = dto.Value,
            UtcAcknowledged = ToUniversalTime(dto.AcknowledgedDate),
            UtcStartTime = ToUniversalTime(dto.StartDate),
            UtcEndTime = ToUniversalTime(dto.EndDate)
        };

        private void _signalRClient_ParameterUpdatesReceived(SignalR.ParameterValue[] obj)
        {
            foreach (var item in obj)
            {
                var parameterValue = new DataAccess.ParameterValue
                {
                    DeviceId = item.DeviceId,
                    UtcLastUpdate = ToUniversalTime(item.DateTime),
                    UtcReadingTime = ToUniversalTime(item.DateTime),
                    ParameterId = item.ParameterId,
                    Value = item.Value
                };
                OnEntityUpdateReceived(new EntityUpdateEventArgs<object>(parameterValue));
                OnParameterValueUpdateReceived(new EntityUpdateEventArgs<DataAccess.ParameterValue>(parameterValue));
            }
        }

        private void _signalRClient_PositionUpdatesReceived(SystemPosition[] obj)
        {
            foreach (var item in obj)
            {
                var position = new GnssPosition
                {
                    Id = item.Id,
                    DeviceId = item.DeviceId,
                    FixType = item.FixType,
                    UtcTimestamp = ToUniversalTime(item.DateTime),
                    Speed = item.Speed,
                    Heading = item.Heading,
                    Track = item.Track,
                    Roll = item.Roll,
                    Pitch = item.Pitch,
                    HorizontalError = item.HError,
                    VerticalError = item.VError,
                    SatellitesVisible = (short)item.SatellitesVisible,
                    SatellitesUsed = (short)item.SatellitesUsed,
                    GeofenceId = item.GeofenceId > 0 ? item.GeofenceId : null,
                    Altitude = item.Altitude,
                    Latitude = item.Latitude,
                    Longitude = item.Longitude
                };

                OnEntityUpdateReceived(new EntityUpdateEventArgs<object>(position));
                OnPositionUpdateReceived(new EntityUpdateEventArgs<GnssPosition>(position));
            }
        }

        private void _signalRClient_TextMessageUpdatesReceived(SignalR.TextMessage[] obj)
        {
            foreach (var item in obj)
            {
                var textMessage = new DataAccess.TextMessage
                {
                    Id = item.MessageId,
                    SourceDeviceId = item.SourceId,
                    DestinationDeviceId = item.DestinationId,
                    Message = item.Message,
                    Status = (TextMessageStatus)item.Status,
                    UtcSentDate = ToUniversalTime(item.SentDate),
                    UtcDeliveredDate = ToUniversalTime(item.DeliveredDate),
                    UtcReadDate = ToUniversalTime(item.ReadDate)
                };
                OnEntityUpdateReceived(new EntityUpdateEventArgs<object>(textMessage));
                OnTextMessageUpdateReceived(new EntityUpdateEventArgs<DataAccess.TextMessage>(textMessage));
            }
        }

        private void _signalRClient_TimedStatusUpdatesReceived(SignalR.TimedStatus[] obj)
        {
            foreach (var item in obj)
            {
                var timedStatus = new DataAccess.TimedStatus
                {
                    Id = item.Id,
                    DeviceId = item.DeviceId,
                    StatusType = (TimedStatusType)item.StatusTypeId,
                    ItemId = item.ItemId,
                    IsActive = item.Active,
                    UtcStartTime = ToUniversalTime(item.StartDate),
                    UtcEndTime = ToUniversalTime(item.EndDate)
                };
                OnEntityUpdateReceived(new EntityUpdateEventArgs<object>(timedStatus));
                OnTimedStatusUpdateReceived(new EntityUpdateEventArgs<DataAccess.TimedStatus>(timedStatus));
            }
        }

        private void _signalRClient_TruckLoadCycleUpdatesReceived(SignalR.TruckLoadCycle[] obj)
        {
            foreach (var item in obj)
            {
                var truckLoadCycle = TranslateTruckLoadCycle(item);
                OnEntityUpdateReceived(new EntityUpdateEventArgs<object>(truckLoadCycle));
                OnTruckLoadCycleUpdateReceived(new EntityUpdateEventArgs<DataAccess.TruckLoadCycle>(truckLoadCycle));
            }
        }

        private void _signalRClient_ServiceMeterReadingReceived(JsonServiceMeter[] obj)
        {
            foreach (var item in obj)
            {
                var serviceMeterReading = TranslateServiceMeterReading(item);
                OnEntityUpdateReceived(new EntityUpdateEventArgs<object>(serviceMeterReading));
                OnServiceMeterReadingReceived(new EntityUpdateEventArgs<DataAccess.ServiceMeterReading>(serviceMeterReading));
            }
        }

        private void _signalRClient_DefectReportUpdatesReceived(SignalR.DefectReport[] obj)
        {
            foreach (var item in obj)
            {
                var defectReport = new DataAccess.DefectReport
                {
                    Id = item.ReportId,
                    DeviceId = item.DeviceId,
                    ReportedById = item.OperatorId,
                    PredefinedDefectId = item.DefectId,
                    Status = (DefectReportStatus)item.Status,
                    UtcRepairDueDate = ToUniversalTime(item.RepairDate)
                };
                OnEntityUpdateReceived(new EntityUpdateEventArgs<object>(defectReport));
                OnDefectReportUpdateReceived(new EntityUpdateEventArgs<DataAccess.DefectReport>(defectReport));
            }
        }

        private void _signalRClient_PrestartResultUpdatesReceived(PrestartCheckResult[] obj)
        {
            foreach (var item in obj)
            {
                var preStartResult = new DataAccess.PreStartResult
                {
                    Id = item.Id,
                    DeviceId = item.DeviceId,
                    OperatorId = item.OperatorId,
                    Result = (PreStartResultResult)item.Result,
                    UtcStartTime = ToUniversalTime(item.CheckStart),
                    UtcEndTime = ToUniversalTime(item.CheckEnd),
                    CheckListId = item.CheckListId
                };
                OnEntityUpdateReceived(new EntityUpdateEventArgs<object>(preStartResult));
                OnPrestartResultUpdateReceived(new EntityUpdateEventArgs<DataAccess.PreStartResult>(preStartResult));
            }
        }

        private static DataAccess.TruckLoadCycle TranslateTruckLoadCycle(SignalR.TruckLoadCycle from) => new DataAccess.TruckLoadCycle
        {
            Id = from.Id,
            IsPartialCycle = from.IsPartialCycle,
            DeviceId = from.DeviceId,
            LoaderId = from.LoaderId,
            MaterialId = from.MaterialId,
            LoadGroupId = from.LoadGroup,
            LoadGroup2Id = from.LoadGroup2,
            Tonnage = from.Tonnage,
            TargetTons = from.TargetTonnage,
            LoaderPasses = (int)from.LoaderPasses,
            FuelUsed = from.FuelUsed,
            TravelEmptyTime = TimeSpan.FromSeconds(from.SecondsTravelledEmpty),
            StoppedEmptyTime = TimeSpan.FromSeconds(from.SecondsStoppedEmpty),
            TravelLoadedTime = TimeSpan.FromSeconds(from.SecondsTravelledLoaded),
            StoppedLoadedTime = TimeSpan.FromSeconds(from.SecondsStoppedLoaded),
            EngineIdlingTime = TimeSpan.FromSeconds(from.SecondsWithEngineIdling),
            EngineRunningTime = TimeSpan.FromSeconds(from.SecondsWithEngineRunning),
            QueueingTime = TimeSpan.FromSeconds(from.SecondsQueueing),
            SpottingTime = TimeSpan.FromSeconds(from.SecondsSpottingForLoad),
            RespottingTime = TimeSpan.FromSeconds(from.SecondsRespottingForLoad),
            TravelEmptyDistance = from.MetresTravelledEmpty,
            TravelLoadedDistance = from.MetresTravelledLoaded,
            RisingLoadedDistance = from.MetresRisingLoaded,
            UtcStartTime = ToUniversalTime(from.StartDate),
            StartPosition = TranslatePosition(from.StartLocation),
            UtcLoadDate = ToUniversalTime(from.LoadDate),
            LoadDuration = TimeSpan.FromSeconds(from.SecondsLoadDuration),
            LoadPosition = TranslatePosition(from.LoadLocation),
            UtcEndTime = ToUniversalTime(from.DumpDate),
            DumpPosition = TranslatePosition(from.DumpLocation),
            CentreOfGravityX = from.CentreOfGravityX,
            CentreOfGravityY = from.CentreOfGravityY,
            PlannedSourceId = from.PlannedSourceId,
            PlannedDestinationId = from.PlannedDestinationId
        };

        private static DataAccess.ServiceMeterReading TranslateServiceMeterReading(JsonServiceMeter from) => new DataAccess.ServiceMeterReading
        {
            DeviceId = from.DeviceId,
            MeterId = (ServiceMeterId)from.MeterId,
            UtcTimestamp = ToUniversalTime(from.DateTime),
            EngineOperatingTime = from.Value
        };

        private static GnssPosition TranslatePosition(SystemPosition from) => from.Id == 0 ? null : new DataAccess.GnssPosition
        {
            Id = from.Id,
            DeviceId = (int)from.DeviceId,
            Latitude = from.Latitude,
            Longitude = from.Longitude,
            Altitude = from.Altitude,
            GeofenceId = from.GeofenceId,
            FixType = from.FixType,
            UtcTimestamp = ToUniversalTime(from.DateTime),
            Speed = from.Speed,
            Heading = from.Heading,
            Track = from.Track,
            Roll = from.Roll,
            Pitch = from.Pitch,
            HorizontalError = from.HError,
            VerticalError = from.VError,
            SatellitesVisible = (short)from.SatellitesVisible,
            SatellitesUsed = (short)from.SatellitesUsed
        };

        #region Events

        public event EventHandler IsConnectedChanged;

        /// <summary>
        /// Occurs when new push data has been received.
        /// </summary>
        public event EventHandler<EntityUpdateEventArgs<Object>> EntityUpdateReceived;

        /// <summary>
        /// Occurs when new Event update has been received.
        /// </summary>
        public event EventHandler<EntityUpdateEventArgs<PamsEvent>> EventUpdateReceived;

        /// <summary>
        /// Occurs when new Parameter value update has been received.
        /// </summary>
        public event EventHandler<EntityUpdateEventArgs<ParameterValue>> ParameterValueUpdateReceived;

        /// <summary>
        /// Occurs when position update has been received.
        /// </summary>
        public event EventHandler<EntityUpdateEventArgs<GnssPosition>> PositionUpdateReceived;

        /// <summary>
        /// Occurs when new text message update has been received.
        /// </summary>
        public event EventHandler<EntityUpdateEventArgs<TextMessage>> TextMessageUpdateReceived;

        /// <summary>
        /// Occurs when new timed status update has been received.
        /// </summary>
        public event EventHandler<EntityUpdateEventArgs<TimedStatus>> TimedStatusUpdateReceived;

        /// <summary>
        /// Occurs when new truck load cycle update has been received.
        /// </summary>
        public event EventHandler<EntityUpdateEventArgs<TruckLoadCycle>> TruckLoadCycleUpdateReceived;

        /// <summary>
        /// Occurs when new service meter reading update has been received.
        /// </summary>
        public event EventHandler<EntityUpdateEventArgs<ServiceMeterReading>> ServiceMeterReadingReceived;

        /// <summary>
        /// Occurs when new defect report update has been received.
        /// </summary>
        public event EventHandler<EntityUpdateEventArgs<DefectReport>> DefectReportUpdateReceived;

        /// <summary>
        /// Occurs when new prestart result update has been received.
        /// </summary>
        public event EventHandler<EntityUpdateEventArgs<PreStartResult>> PreStartResultUpdateReceived;

        /// <summary>
        /// Raises the EntityUpdateReceived event.
        /// </summary>
        /// <param name="e">An <see cref="EntityUpdateEventArgs{T}"/> that contains the event data.</param>
        /// <remarks>
        /// OnEntityUpdateReceived is called whenever an entity update is received.
        /// </remarks>
        protected void OnEntityUpdateReceived(EntityUpdateEventArgs<Object> e)
        {
            EntityUpdateReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the EventUpdateReceived event.
        /// </summary>
        /// <param name="e">An <see cref="EntityUpdateEventArgs{T}"/> that contains the event data.</param>
        /// <remarks>
        /// OnEventUpdateReceived is called whenever an Event update is received.
        /// </remarks>
        protected void OnEventUpdateReceived(EntityUpdateEventArgs<PamsEvent> e)
        {
            EventUpdateReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the ParameterValueUpdateReceived event.
        /// </summary>
        /// <param name="e">An <see cref="EntityUpdateEventArgs{T}"/> that contains the event data.</param>
        /// <remarks>
        /// OnParameterValueUpdateReceived is called whenever an Parameter value update is received.
        /// </remarks>
        protected void OnParameterValueUpdateReceived(EntityUpdateEventArgs<ParameterValue> e)
        {
            ParameterValueUpdateReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the PositionUpdateReceived event.
        /// </summary>
        /// <param name="e">An <see cref="EntityUpdateEventArgs{T}"/> that contains the event data.</param>
        /// <remarks>
        /// OnPositionUpdateReceived is called whenever a position update is received.
        /// </remarks>
        protected void OnPositionUpdateReceived(EntityUpdateEventArgs<GnssPosition> e)
        {
            PositionUpdateReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the TextMessageUpdateReceived event.
        /// </summary>
        /// <param name="e">An <see cref="EntityUpdateEventArgs{T}"/> that contains the event data.</param>
        /// <remarks>
        /// OnTextMessageUpdateReceived is called whenever an text message update is received.
        /// </remarks>
        protected void OnTextMessageUpdateReceived(EntityUpdateEventArgs<TextMessage> e)
        {
            TextMessageUpdateReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the TimedStatusUpdateReceived event.
        /// </summary>
        /// <param name="e">An <see cref="EntityUpdateEventArgs{T}"/> that contains the event data.</param>
        /// <remarks>
        /// OnTimedStatusUpdateReceived is called whenever an timed status update is received.
        /// </remarks>
        protected void OnTimedStatusUpdateReceived(EntityUpdateEventArgs<TimedStatus> e)
        {
            TimedStatusUpdateReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the TruckLoadCycleUpdateReceived event.
        /// </summary>
        /// <param name="e">An <see cref="EntityUpdateEventArgs{T}"/> that contains the event data.</param>
        /// <remarks>
        /// OnTruckLoadCycleUpdateReceived is called whenever an truck load cycle update is received.
        /// </remarks>
        protected void OnTruckLoadCycleUpdateReceived(EntityUpdateEventArgs<TruckLoadCycle> e)
        {
            TruckLoadCycleUpdateReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the ServiceMeterReadingReceived event.
        /// </summary>
        /// <param name="e">An <see cref="EntityUpdateEventArgs{T}"/> that contains the event data.</param>
        /// <remarks>
        /// OnServiceMeterReadingReceived is called whenever a service meter reading update is received.
        /// </remarks>
        protected void OnServiceMeterReadingReceived(EntityUpdateEventArgs<ServiceMeterReading> e)
        {
            ServiceMeterReadingReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the DefectReportUpdateReceived event.
        /// </summary>
        /// <param name="e">An <see cref="EntityUpdateEventArgs{T}"/> that contains the event data.</param>
        /// <remarks>
        /// OnDefectReportUpdateReceived is called whenever an defect report update is received.
        /// </remarks>
        protected void OnDefectReportUpdateReceived(EntityUpdateEventArgs<DefectReport> e)
        {
            DefectReportUpdateReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the PreStartResultUpdateReceived event.
        /// </summary>
        /// <param name="e">An <see cref="EntityUpdateEventArgs{T}"/> that contains the event data.</param>
        /// <remarks>
        /// OnPreStartResultUpdateReceived is called whenever a prestart result update is received.
        /// </remarks>
        protected void OnPrestartResultUpdateReceived(EntityUpdateEventArgs<PreStartResult> e)
        {
            PreStartResultUpdateReceived?.Invoke(this, e);
        }

        #endregion

        public void Dispose()
        {
            _signalRClient.Dispose();
        }

        private static DateTime? ToUniversalTime(DateTime? dateTime) => dateTime == null ? null : new DateTime?(dateTime.Value.ToUniversalTime());

        private static DateTime ToUniversalTime(DateTime dateTime) => dateTime.ToUniversalTime();
    }
}
