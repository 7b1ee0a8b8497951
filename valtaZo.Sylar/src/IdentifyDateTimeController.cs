/*
 * Offers a time candidate whenever the identifier text in an IdentifyEntityEvent parses as a date
 * or time. Choosing the candidate calls Commands.OnSetTime with the UTC instant. Like the other
 * Identify controllers, it only appends to the event's IdentifiedEntities once Start has
 * subscribed.
 */
using System;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
	internal class IdentifyDateTimeController
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly ICoordinateTransformService _coordinateTransformService;

		public IdentifyDateTimeController(IEventAggregator eventAggregator,
			ICoordinateTransformService coordinateTransformService)
		{
			_eventAggregator = eventAggregator;
			_coordinateTransformService = coordinateTransformService;
		}

		public void Start()
		{
			RegisterEventHandlers();
		}

		private void RegisterEventHandlers()
		{
			_eventAggregator.GetEvent<IdentifyEntityEvent>().Subscribe(HandleIdentifyEntityEvent, true);
		}

		private void HandleIdentifyEntityEvent(IdentifyEntityEventArgs e)
		{
			if (DateTime.TryParse(e.Identifier, out DateTime dt))
			{
				// assume is site time, unless the text gave an explicit offset or UTC marker
				var siteTimeZone = Root.Instance.ActiveSite.TimeZone;
				DateTime utc;
				// Kind is Unspecified only when the text carried no zone information. A wall-clock
				// time skipped by a daylight-saving jump is invalid in the site zone, and
				// ConvertTimeToUtc would throw for it, so such text yields no candidate.
				if (dt.Kind != DateTimeKind.Unspecified)
					utc = dt.ToUniversalTime();
				else if (siteTimeZone.IsInvalidTime(dt))
					return;
				else
					utc = TimeZoneInfo.ConvertTimeToUtc(dt, siteTimeZone);
				e.IdentifiedEntities.Add(new IdentifiedEntity
				{
					Description = $"Time {dt}",
					Relevance = 1,
					Action = () => Infrastructure.Commands.OnSetTime(utc),
				});
			}
		}
	}
}
