/*
 * Device-list view model for a unit that also carries a timeline state, either supplied when the
 * view loads or assigned later with change notification.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class UnitTimelineViewModel : PamsUnitContextViewModel2
	{
		TimelineState _timelineState;

		public UnitTimelineViewModel(IEventAggregator eventAggregator, ServerRoot serverRoot) : base(eventAggregator, serverRoot)
		{
		}

		public virtual void ViewLoaded(Unit unit, TimelineState timelineState)
		{
			base.ViewLoaded(unit);

			// Stored directly without raising a change notification, unlike the TimelineState
			// setter.
			_timelineState = timelineState;
		}

		public TimelineState TimelineState
		{
			get { return _timelineState; }
			set
			{
				if (value != _timelineState)
				{
					_timelineState = value;
					RaisePropertyChanged(() => TimelineState);
				}
			}
		}
	}
}
