/*
 * Represents one lighting plant and keeps it polled. A System.Timers timer, started in the
 * constructor, sends a status poll on each tick through the communication service. Replies return
 * on the UI thread as a record-received event filtered to this instance, and they update
 * StatusRecord and CommunicationError. Setting DesiredEngineState sends a state-change request and
 * stamps the send time, so for BurstDuration afterwards polls use the shorter BurstTimeInterval.
 * Dispose stops the timer.
 */
using System;
using System.Timers;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Modules.PAMS.LightingPlant.Properties;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
    public class PamsLightingPlant : NotificationObject, IDisposable
    {
        private readonly Device _device;
        private readonly IPamsLightingPlantCommunicationService _commService;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Last requested engine state; it starts at EngineState's default value until a command or
        /// an error reply sets it.
        /// </summary>
        private EngineState _desiredGeneratorState;
        private PamsLightingPlantStatusRecord _statusRecord;
        /// <summary>
        /// UTC time of the last send that did not throw. Its default, DateTime.MinValue, means no
        /// burst until the first command.
        /// </summary>
        private DateTime _lastStateChangeRequestTime;
        private Exception _communicationError;

        internal PamsLightingPlant(Device device, IPamsLightingPlantCommunicationService commService, IEventAggregator eventAggregator)
        {
            _device = device;
            _commService = commService;
            _eventAggregator = eventAggregator;

            // The false argument makes the aggregator keep only a weak reference to the handler.
            // The filter delivers only payloads naming this instance, marshalled to the UI thread,
            // so property changes reach bindings on the dispatcher.
            _eventAggregator.GetEvent<PamsLightingPlantRecordReceivedEvent>().Subscribe(
                HandlePamsLightingPlantRecordReceived, ThreadOption.UIThread, false,
                e => e.LightingPlant == this);

            // The timer is enabled immediately, so the first poll goes out one PollTimeInterval
            // after construction.
            _timer.Interval = Settings.Default.PollTimeInterval.TotalMilliseconds;
            _timer.Elapsed += TimerElapsed;
            _timer.Enabled = true;
        }
        
        public Device Device
        {
            get { return _device; }
        }

        public EngineState DesiredEngineState
        {
            get
            {
                return _desiredGeneratorState;
            }
            set
            {
                // Assigning the current value is ignored, so nothing is sent.
                if (value != _desiredGeneratorState)
                {
                    _desiredGeneratorState = value;
                    RaisePropertyChanged("DesiredEngineState");
                    // Unknown only stops commanding the plant (see the fault path below); there is no request for it.
                    if (value != EngineState.Unknown)
                        SendStateChangeRequest(DesiredEngineState);
                }
            }
        }

        public PamsLightingPlantStatusRecord StatusRecord
        {
            get
            {
                return _statusRecord;
            }
            private set
            {
                if (value != _statusRecord)
                {
                    _statusRecord = value;
                    RaisePropertyChanged("StatusRecord");
                }
            }
        }

        public Exception CommunicationError
        {
            get
            {
                return _communicationError;
            }
            private set
            {
                if (value != _communicationError)
                {
                    _communicationError = value;
                    RaisePropertyChanged("CommunicationError");
                }
            }
        }

        private void SendStateChangeRequest(EngineState generatorState)
        {
            try
            {
                // The lock serializes use of the service object between the UI thread and timer
                // threads. The time below is stamped only if the send did not throw, so a failed
                // send starts no burst and shows up as CommunicationError instead.
                lock (_commService)
                {
                    _commService.SendStateChangeRequest(Device.IPAddress, Settings.Default.Port, generatorState, this);
                }
                _lastStateChangeRequestTime = DateTime.UtcNow;
            }
            catch (Exception e)
            {
                CommunicationError = e;
            }
        }

        private void HandlePamsLightingPlantRecordReceived(PamsLightingPlantRecordReceivedEventArgs e)
        {
            // Every reply overwrites the error, so a good reply clears an earlier failure.
            CommunicationError = e.Error;
            if (e.Record != null)
            {
                StatusRecord = e.Record;
                if (e.Record.ErrorMask != 0)
                {
                    // If there was an error, don't try to command the plant
                    DesiredEngineState = EngineState.Unknown;
                }
            }
            else if (e.Record == null && e.Error == null)
            {
                // If we get an empty valid response within a burst, don't queue up more burst messages
                _timer.Interval = Settings.Default.EmptyResponseTimeInterval.TotalMilliseconds;
            }
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Disabled for the duration of the tick so a slow send cannot overlap the next
                // elapse; the finally block re-enables it even after an exception.
                _timer.Enabled = false;
                // Send status request
                lock (_commService)
                {
                    _commService.SendStatePollRequest(Device.IPAddress, Settings.Default.Port, this);
                }

                // On the next timer elapse, we'll either wait for the fast interval if we're bursting,
                // or the slower one if we're done bursting.
                if (DateTime.UtcNow.CompareTo(_lastStateChangeRequestTime.Add(Settings.Default.BurstDuration)) < 0)
                {
                    // Change the poll delay for bursting
                    _timer.Interval = Settings.Default.BurstTimeInterval.TotalMilliseconds;
                }
                else
                {
                    // Change the poll delay back for non-bursting
                    _timer.Interval = Settings.Default.PollTimeInterval.TotalMilliseconds;
                }
            }
            catch (Exception ex)
            {
                CommunicationError = ex;
            }
            finally
            {
                _timer.Enabled = true;
            }
        }

        /// <summary>
        /// A field initializer, so the timer exists before the constructor body configures it.
        /// </summary>
        System.Timers.Timer _timer = new System.Timers.Timer();

        /// <summary>
        /// Stops polling only. The aggregator subscription holds a weak reference, so it does not
        /// keep the plant alive.
        /// </summary>
        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
