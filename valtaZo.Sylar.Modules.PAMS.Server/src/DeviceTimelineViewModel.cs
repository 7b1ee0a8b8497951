using System;
using System.Linq;
using System.ComponentModel;
using Microsoft.Practices.Prism;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Device context view model that follows the timeline state of its region.
    /// 
    /// Handles events in view based on time line state;
    /// </summary>
    public class DeviceTimelineViewModel : DeviceContextViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes the class with the given arguments.
        /// </summary>
        /// <param name="serverRoot">The serverRoot</param>
        public DeviceTimelineViewModel(ServerRoot serverRoot)
            : base(serverRoot)
        {
        }
        #endregion // Constructor

        #region Methods

        /// <summary>
        /// This event handler follows up the timeline state
        /// of the timeline in the same region
        /// as this device's context view, and it's loaded event.
        /// 
        /// Form the given timeline state it can be followed up the changes
        /// that can occur in timeline.
        /// </summary>
        /// <param name="device">The device of this context.</param>
        /// <param name="timelineStateRegionContext">The timeline state of the async view context (if loaded to region).</param>
        public virtual void ViewLoaded(Device device, ObservableObject<Object> timelineStateRegionContext)
        {
            base.ViewLoaded(device);

            _timelineStateRegionContext = timelineStateRegionContext;

            RegisterEventHandlers();

            TimelineState = _timelineStateRegionContext.Value as TimelineState;
        }

        /// <summary>
        /// This event handler removes event listeners from device context.
        /// </summary>
        public override void ViewUnloaded()
        {
            base.ViewUnloaded();

            UnregisterEventHandlers();
        }
        #endregion // Methods

        #region EventHandlers

        /// <summary>
        /// Adds need event handler for obserable objects.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _timelineStateRegionContext.PropertyChanged += _timelineStateRegionContext_PropertyChanged;
        }

        /// <summary>
        /// Removes event handler for obserable objects.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            _timelineStateRegionContext.PropertyChanged -= _timelineStateRegionContext_PropertyChanged;

            if (_timelineState != null)
            {
                _timelineState.PropertyChanged -= TimelineState_PropertyChanged;
                _timelineState = null;
            }
        }

        /// <summary>
        /// This event handler triggers when the region context value has changed.
        /// </summary>
        /// <param name="sender">The source, which triggers the event.</param>
        /// <param name="e">
        /// An argument for how property changed event handler event should be handled:
        /// - PropertyName = The property name.
        /// </param>
        private void _timelineStateRegionContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TimelineState = _timelineStateRegionContext.Value as TimelineState;
        }

        /// <summary>
        /// This event handler triggers when the property has changed in given timeline state.
        /// </summary>
        /// <param name="sender">The source, which triggers the event.</param>
        /// <param name="e">
        /// An argument for how property changed event handler event should be handled:
        /// - PropertyName = The given timeline state.
        /// </param>
        private void TimelineState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnTimeLineStatePropertyChanged(e);
        }
        #endregion // EventHandlers

        #region Event methods

        /// <summary>
        /// Handler method for setting changing event.
        /// </summary>
        /// <param name="oldValue">Old value</param>
        /// <param name="newValue">New value</param>
        protected virtual void OnTimeLineStateChanging(TimelineState oldValue, TimelineState newValue)
        {
            if (oldValue != null)
            {
                oldValue.PropertyChanged -= TimelineState_PropertyChanged;
            }

            if (newValue != null)
            {
                newValue.PropertyChanged += TimelineState_PropertyChanged;
            }
        }

        /// <summary>
        /// Handler method for updating timeline state.
        /// 
        /// Override this method in inheriting classes to run logic when
        /// the timeline state has been updated to other valeus.
        /// </summary>
        protected virtual void OnTimelineStateChanged()
        {
        }

        /// <summary>
        /// Handler method for when the property has changed in timeline state.
        /// 
        /// Override this method in inheriting classes to run logic when
        /// the timeline state has been updated.
        /// 
        /// E.g. performance loaders or other time dependent thing.
        /// </summary>
        protected virtual void OnTimeLineStatePropertyChanged(PropertyChangedEventArgs e)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the TimelineState property safely.
        /// </summary>
        public TimelineState TimelineState
        {
            get
            {
                return _timelineState;
            }

            private set
            {
                if (!ReferenceEquals(value, _timelineState))
                {
                    OnTimeLineStateChanging(_timelineState, value);

                    _timelineState = value;

                    OnTimelineStateChanged();

                    RaisePropertyChanged("TimelineState");
                }
            }
        }
        #endregion // Properties

        #region Fields

        private ObservableObject<Object> _timelineStateRegionContext;
        private TimelineState _timelineState;

        #endregion
    }
}
