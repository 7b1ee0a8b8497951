/*
 * Offers each unit of the active site whose name matches the identifier text, using the same rule
 * as the site matcher. Text over one character matches as a substring ignoring case, and a single
 * character must equal the whole name.
 */
using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
	internal class IdentifyUnitByNameController
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly ICoordinateTransformService _coordinateTransformService;

		public IdentifyUnitByNameController(IEventAggregator eventAggregator,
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
			var units = e.Identifier.Length > 1 ? Root.Instance.ActiveSite.Units.Where(ent => ent.Name.IndexOf(e.Identifier,
				    System.StringComparison.OrdinalIgnoreCase) >= 0).ToList()
				: Root.Instance.ActiveSite.Units.Where(ent => ent.Name.Equals(e.Identifier,
					System.StringComparison.OrdinalIgnoreCase)).ToList();
			foreach (var unit in units)
			{
				// Every match gets an equal share of relevance, e.g. four matching units get 0.25
				// each. With no matches nothing is added.
				e.IdentifiedEntities.Add(new IdentifiedEntity()
				{
					Description = "Unit " + unit.Name,
					Entity = unit,
					Relevance = 1d / units.Count()
				});
			}
		}
	}
}
