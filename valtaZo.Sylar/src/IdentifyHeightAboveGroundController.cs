/*
 * Offers to set the main map's height above ground whenever the identifier text is a positive
 * number. The candidate is labelled with the unit abbreviation of the main map's SRS.
 */
using System;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
	internal class IdentifyHeightAboveGroundController
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly ICoordinateTransformService _coordinateTransformService;

		public IdentifyHeightAboveGroundController(IEventAggregator eventAggregator,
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
			// Parsed with the current culture, so the decimal separator follows the user's
			// settings. Zero and negative numbers add nothing.
			if (double.TryParse(e.Identifier, out var num))
			{
				if (num > 0)
				{
					// Relevance 0.99 sits just below the 1 used by the time and location
					// candidates for the same text.
					e.IdentifiedEntities.Add(new IdentifiedEntity()
					{
						Description = $"Height above ground {num} {Root.Instance.MainMap.Srs.UnitAbbreviation}",
						Relevance = 0.99,
						Action = () => Root.Instance.MainMap.ViewState.HeightAboveGround = num,
					});
				}
			}
		}
	}
}
