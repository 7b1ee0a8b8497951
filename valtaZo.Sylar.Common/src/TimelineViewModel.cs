/*
 * Unit view model that also carries a TimelineState, which is set before the unit when the view
 * loads.
 */
namespace valtaZo.Sylar.Common
{
    using System;
    using valtaZo.Sylar.Infrastructure;

    public class TimelineViewModel : UnitContextViewModel
    {
        private TimelineState _timelineState;

        public TimelineState TimelineState
        {
            get { return _timelineState; }
            set
            {
                // PropertyChanged is raised only when a different state is assigned.
                if (value != _timelineState)
                {
                    _timelineState = value;
                    RaisePropertyChanged("TimelineState");
                }
            }
        }

        public virtual void ViewLoaded(TimelineState timelineState, Unit unit)
        {
            if (timelineState == null)
            {
                throw new ArgumentNullException("timelineState");
            }

            // The state is assigned before the base call, so a null unit throws only after
            // TimelineState has already changed.
            TimelineState = timelineState;

            base.ViewLoaded(unit);
        }
    }
}
