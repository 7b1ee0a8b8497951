/*
 * Holds the value of one device parameter for a dashboard cell and switches between the live value
 * and a replayed historical one. While the cell is bound, live updates and history updates for the
 * matching parameter id are copied into a private time series keyed by reading time. In Past mode,
 * Update picks the entry for the replay time and assigns it to Parameter, whose setter raises
 * change notifications for Parameter and the properties derived from it. In Present mode,
 * Parameter is the live value fetched from the server root. BindDevice and UnbindDevice attach and
 * detach four handlers and, in Past mode, take or release the parameter history reference.
 */
using System;
using Root = valtaZo.Sylar.Infrastructure.Root;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public class ParameterDataCellViewModelBase : DataCellViewModelBase
    {
        private ParameterValue _param;
        protected readonly Root _root;
        private uint _parameterId;
        /// <summary>
        /// A private per-cell copy of the history for this parameter and device, filled by
        /// AddParameterHistory and read by Update.
        /// </summary>
        private TimeSeries<ParameterValue> _paramHistory = new TimeSeries<ParameterValue>();

        public ParameterDataCellViewModelBase( Device device, ServerRoot serverRoot, Root root, uint parameterId)
            : base( device, serverRoot)
        {
            _root = root;
            _parameterId = parameterId;
        }

        public override void BindDevice()
        {
            // The live value is assigned first. In Past mode it remains the value until Update
            // finds a historical entry for the replay time.
            Parameter = _serverRoot.GetLiveParameterOrAddNew( _device, _parameterId);

            // The history reference is taken only in Past mode; Root_TimeModeChanged adjusts it
            // when the mode later changes.
            if ( _root.TimeMode == Infrastructure.TimeMode.Past)
            {
                _serverRoot.ParameterHistoryReferenceCounter.Increment(this);
            }

            _root.TimeModeChanged             += Root_TimeModeChanged;
            _root.ReplayTimeChanged           += Root_ReplayTimeChanged;
            _serverRoot.ParameterHistoryChanged   += ServerRoot_ParameterHistoryChanged;
            _serverRoot.LiveParameterValuesChanged += ServerRoot_LiveParameterValuesChanged;
            // Seeds the private history from what the server root already holds, then selects the
            // value through Update.
            UpdateHistory();
        }

        public override void UnbindDevice()
        {
            if ( _root.TimeMode == Infrastructure.TimeMode.Past)
            {
                _serverRoot.ParameterHistoryReferenceCounter.Decrement(this);
            }

            _root.TimeModeChanged             -= Root_TimeModeChanged;
            _root.ReplayTimeChanged           -= Root_ReplayTimeChanged;
            _serverRoot.ParameterHistoryChanged   -= ServerRoot_ParameterHistoryChanged;
            _serverRoot.LiveParameterValuesChanged -= ServerRoot_LiveParameterValuesChanged;
        }

        private void ServerRoot_LiveParameterValuesChanged(object sender, EntitiesChangedEventArgs<ParameterValue> e)
        {
            // Update and Remove actions on live values both feed the history, and all other
            // actions are ignored. Update is not run again here, so in Past mode a new entry is
            // shown only after the next replay time or history event.
            if ( e.Action == EntitiesChangedAction.Update || e.Action == EntitiesChangedAction.Remove)
            {
                foreach ( var parameterValue in e.ChangedItems)
                {
                    if ( parameterValue.ParameterId == _parameterId)
                    {
                        AddParameterHistory( parameterValue);
                    }
                }
            }
        }

        protected virtual void OnParameterUpdated()
        {
            RaisePropertyChanged( "Parameter");
            RaisePropertyChanged( "DoubleValue");
            RaisePropertyChanged( "UtcTimeStamp");
            RaisePropertyChanged( "UpToDate");
        }

        private void ServerRoot_ParameterHistoryChanged( object sender, EntitiesChangedEventArgs<ParameterValue> e)
        {
            // Matching items from a history update are merged first, and then Update selects the
            // value for the replay time again.
            if ( e.Action == EntitiesChangedAction.Update)
            {
                foreach ( var parameterValue in e.ChangedItems)
                {
                    if ( parameterValue.ParameterId == _parameterId)
                    {
                        AddParameterHistory( parameterValue);
                    }
                }

                Update();
            }

            // A Clear empties the private history but leaves the current Parameter in place.
            if ( e.Action == EntitiesChangedAction.Clear)
            {
                _paramHistory.Clear();
            }
        }

        private void Root_ReplayTimeChanged( object sender, EventArgs e)
        {
            // Changes to the replay time only matter in Past mode.
            if ( _root.TimeMode == Infrastructure.TimeMode.Past)
            {
                Update();
            }
        }

        private void Root_TimeModeChanged( object sender, EventArgs e)
        {
            // Switching to Present releases the history reference and returns to the live value;
            // switching to any other mode takes the reference and selects the value from history.
            if ( _root.TimeMode == Infrastructure.TimeMode.Present)
            {
                _serverRoot.ParameterHistoryReferenceCounter.Decrement(this);

                Parameter = _serverRoot.GetLiveParameterOrAddNew( _device, _parameterId);
            }
            else
            {
                _serverRoot.ParameterHistoryReferenceCounter.Increment(this);

                Update();
            }
        }

        private void UpdateHistory()
        {
            // Values are copied only while the private series is empty, so a rebind does not load
            // them twice; an empty server history leaves the series empty.
            if ( _serverRoot.ParameterHistory.Count > 0 && _paramHistory.Count == 0)
            {
                foreach ( var parameterValue in _serverRoot.ParameterHistory)
                {
                    if ( parameterValue.ParameterId == _parameterId)
                    {
                        AddParameterHistory( parameterValue);
                    }
                }
            }

            Update();
        }

        private void AddParameterHistory(ParameterValue param)
        {
            ParameterValue paramVal = null;
            // An existing entry with the same reading time is kept, and a later value with that
            // timestamp is dropped. Items are filtered here by device, because the callers filter
            // only by parameter id.
            _paramHistory.TryGetValue( param.UtcReadingTime, out paramVal);

            if ( paramVal == null && param.Device.Id == _device.Id)
            {
                _paramHistory.TryAdd( param.UtcReadingTime, param);
            }
        }

        private void Update()
        {
            ParameterValue param = null;

            // Nothing changes in Present mode or when there is no device; in Past mode, if no
            // history entry is found for the replay time, Parameter keeps its previous value.
            if ( _device != null && _root.TimeMode == Infrastructure.TimeMode.Past)
            {
                DateTime time = _root.UtcReplayTime;

                int lastIndex;
                _paramHistory.TryGetLastLessThanOrEqual( time, out lastIndex, out param);

                if ( param != null)
                {
                    Parameter = param;
                }
            }
        }

        public ParameterValue Parameter
        {
            get => _param;
            set
            {
                _param = value;
                OnParameterUpdated();
            }
        }

        public bool HasParameters => _param.UtcReadingTime > DateTime.MinValue;

        public double DoubleValue => Convert.ToDouble( _param.Value);

        /// <summary>
        /// With no parameter yet, the result is one day before now: a read at 12:00 UTC returns
        /// 12:00 UTC of the previous day.
        /// </summary>
        public DateTime UtcTimeStamp => _param?.UtcReadingTime ?? DateTime.UtcNow.AddDays( -1);
    }
}
