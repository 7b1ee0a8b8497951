/*
 * Base view model for production dashboard charts, built on DeviceTimelineViewModel. It keeps the
 * mouse position and the value at it, a min and max range, and a HasData flag for the view. While
 * a view is loaded it listens for RefreshChartsEvent and passes each one on through Refresh to
 * RefreshEvent subscribers. ViewLoaded and ViewUnloaded must be called in pairs so that the
 * aggregator subscription is removed again.
 */
using System;
using Microsoft.Practices.Prism.Events;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class ProductionDashboardChartViewModelBase : DeviceTimelineViewModel
    {
        protected readonly IEventAggregator _eventAggregator;
        private bool _hasData;
        private double _valueAtMousePosition;
        private double _mousePosition;

        public ProductionDashboardChartViewModelBase(ServerRoot serverRoot, IEventAggregator eventAggregator)
            : base(serverRoot)
        {
            _eventAggregator = eventAggregator;
            // Starts with a range of 0 to 100; derived charts can change it with SetMinMaxValue.
            SetMinMaxValue(0, 100);
        }

        /// <summary>
        /// Calls the base set-up first, then subscribes; every call adds a subscription that
        /// ViewUnloaded removes.
        /// </summary>
        public void ViewLoaded(Device device, Microsoft.Practices.Prism.ObservableObject<object> timelineStateContext)
        {
            base.ViewLoaded(device, timelineStateContext);
            _eventAggregator.GetEvent<RefreshChartsEvent>().Subscribe(RefreshChartsEventHandler);
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _eventAggregator.GetEvent<RefreshChartsEvent>().Unsubscribe(RefreshChartsEventHandler);
        }

        private void RefreshChartsEventHandler(EventArgs obj)
        {
            // Refresh is virtual, so subclasses can reload data before or instead of raising
            // RefreshEvent.
            Refresh();
        }


        public event EventHandler RefreshEvent;
        protected void OnRefreshCalled(object sender, EventArgs e)
        {
            var handler = RefreshEvent;
            if (handler != null) handler(sender, e);
        }

        public double ValueAtMousePosition
        {
            get { return _valueAtMousePosition; }
            set
            {
                if (value != _valueAtMousePosition)
                {
                    _valueAtMousePosition = value;
                    RaisePropertyChanged("ValueAtMousePosition");
                }
            }
        }

        public double MousePosition
        {
            get { return _mousePosition; }
            set
            {
                if (value != _mousePosition)
                {
                    _mousePosition = value;
                    RaisePropertyChanged("MousePosition");
                    // ValueWithinRange is computed, so it is raised here so that bindings re-read
                    // it when the mouse moves.
                    RaisePropertyChanged("ValueWithinRange");
                }
            }
        }

        public double MinValue
        {
            get;
            private set;
        }

        public double MaxValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets both bounds together and raises one notification for both names, so the view never
        /// sees a half-updated range.
        /// </summary>
        public void SetMinMaxValue(double min, double max)
        {
            MinValue = min;
            MaxValue = max;
            RaisePropertyChanged("MinValue", "MaxValue");
        }

        public bool HasData
        {
            get { return _hasData; }
            set
            {
                _hasData = value;
                RaisePropertyChanged("HasData");
            }
        }

        public bool ValueWithinRange
        {
            get { return CheckValueWithinRange(); }
        }

        protected virtual bool CheckValueWithinRange()
        {
            // Both bounds are inclusive: with a range of 0 to 100, the value 100 is in range and
            // 100.5 is not.
            return _valueAtMousePosition >= MinValue && _valueAtMousePosition <= MaxValue;    
        }

        protected virtual void Refresh()
        {
            OnRefreshCalled(this, new EventArgs());
        }

        protected bool IsSameDevice(Device device)
        {
            // Returns false when either device is null; otherwise devices match by Id.
            return Device != null && device != null && device.Id == Device.Id;
        }
    }
}
