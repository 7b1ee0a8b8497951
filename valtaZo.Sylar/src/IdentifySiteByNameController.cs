/*
 * Offers each site whose name matches the identifier text as a candidate, with relevance spread
 * across the matches.
 */
using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
	internal class IdentifySiteByNameController
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly ICoordinateTransformService _coordinateTransformService;

		public IdentifySiteByNameController(IEventAggregator eventAggregator,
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
			// Text longer than one character matches anywhere in a name, ignoring case. A single
			// character must equal the whole name, so one letter does not match every site
			// containing it.
			var sites = e.Identifier.Length > 1 ? Root.Instance.Sites.Where(ent => ent.Name.IndexOf(e.Identifier,
				    System.StringComparison.OrdinalIgnoreCase) >= 0).ToList()
				: Root.Instance.Sites.Where(ent => ent.Name.Equals(e.Identifier,
					System.StringComparison.OrdinalIgnoreCase)).ToList();
			foreach (var site in sites)
			{
				// Relevance is the typed length over the name length, divided by the match count,
				// e.g. "ber" matching Berlin and Bern gives 3/6/2 = 0.25 and 3/4/2 = 0.375.
				e.IdentifiedEntities.Add(new IdentifiedEntity
				{
					Description = "Site " + site.Name,
					Entity = site,
					Relevance = (double) e.Identifier.Length / site.Name.Length / sites.Count()
				});
			}
		}
	}
}
