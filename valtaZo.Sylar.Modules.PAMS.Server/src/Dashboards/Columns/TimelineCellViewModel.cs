/*
 * Cell model for the timeline column that keeps TimelineState set to the window chosen in the time
 * span service. Binding subscribes to the service's Changed event and sets the state at once;
 * unbinding removes the subscription, so the state then stops following the service.
 */
using System;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    /// <summary>
    /// The device and the time span (the last day when none is chosen) that a row's timeline shows.
    /// </summary>
    public class TimelineCellViewModel : DataCellViewModelBase
    {
        private readonly ITimeSpanService _timeSpanService;

        public TimelineCellViewModel(Device device, ServerRoot serverRoot, ITimeSpanService timeSpanService)
            : base(device, serverRoot)
        {
            _timeSpanService = timeSpanService;
        }

        public Device Device => _device;

        public TimelineState TimelineState { get; } = new TimelineState();

        public override void BindDevice()
        {
            _timeSpanService.Changed += TimeSpanService_Changed;
            UpdateTimelineState();
        }

        public override void UnbindDevice()
        {
            _timeSpanService.Changed -= TimeSpanService_Changed;
        }

        private void TimeSpanService_Changed(object sender, TimeSpanChangedArgs e)
        {
            UpdateTimelineState();
        }

        private void UpdateTimelineState()
        {
            // With no end time chosen, the end is Root.UtcNow. With no start time, the window is
            // the 24 hours before the end, so an end of 12:00 gives a start of 12:00 the previous
            // day.
            var utcEnd = _timeSpanService.TryGetUtcEndTime() ?? Root.UtcNow;
            TimelineState.Set(_timeSpanService.TryGetUtcStartTime() ?? utcEnd.AddDays(-1), utcEnd);
        }
    }
}
