/*
 * Presenter linking the position history overlay view to global state. The constructor attaches
 * itself to the view and hands over the active site's units. ViewLoaded subscribes to active-site,
 * position-history and highlight changes, increments the position history reference counter and
 * redraws fully; ViewUnloaded reverses the subscriptions and the count. Change events collect
 * affected units in a shared set, and RedrawView merges a burst of events into one dispatcher
 * callback that redraws either everything or only the collected trails.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	internal class PositionHistoryMapOverlayPresenter
	{
		public PositionHistoryMapOverlayPresenter(IPositionHistoryMapOverlayView view)
		{
			View = view;
			View.Presenter = this;

			View.SetEntities(Root.Instance.ActiveSite.Units);
		}

		public IPositionHistoryMapOverlayView View { get; private set; }

		private void RegisterEventHandlers()
		{
			Root.Instance.ActiveSiteChanged += Instance_ActiveSiteChanged;
			ServerRoot.Instance.PositionHistory.CollectionChanged += Positions_CollectionChanged;
			Root.Instance.HighlightedObjectChanged += Instance_HighlightedObjectChanged;
		}

		private void UnregisterEventHandlers()
		{
			Root.Instance.ActiveSiteChanged -= Instance_ActiveSiteChanged;
			ServerRoot.Instance.PositionHistory.CollectionChanged -= Positions_CollectionChanged;
			Root.Instance.HighlightedObjectChanged -= Instance_HighlightedObjectChanged;
		}

		/// <summary>
		/// Set by a Reset notification; it asks the next dispatched pass for a full redraw instead
		/// of per-unit trails.
		/// </summary>
		private bool _readAll;
		private bool _isRedrawDispatched;
		private readonly HashSet<Unit> _redrawSet = new HashSet<Unit>();

		private void RedrawView()
		{
			if (!_isRedrawDispatched)
			{
				// The flag is raised before BeginInvoke, so events arriving before the callback
				// runs only add to _redrawSet. For example, three position adds for two units
				// produce one RedrawTrail call with those two units.
				_isRedrawDispatched = true;

				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Input, new ThreadStart(() =>
				{
					// Cleared at the start of the callback, so an event raised during the redraw
					// can schedule a new pass.
					_isRedrawDispatched = false;

					if (_readAll)
						View.Redraw();
					else
						View.RedrawTrail(_redrawSet);
					
					// Both pending requests are reset only after the redraw has consumed them.
					_readAll = false;
					_redrawSet.Clear();
				}));
			}
		}

		public void ViewLoaded()
		{
			RegisterEventHandlers();
			ServerRoot.Instance.PositionHistoryReferenceCounter.Increment(this);
			View.Redraw();
		}

		public void ViewUnloaded()
		{
			UnregisterEventHandlers();
			ServerRoot.Instance.PositionHistoryReferenceCounter.Decrement(this);
		}

		private void Instance_ActiveSiteChanged(object sender, EventArgs e)
		{
			View.SetEntities(Root.Instance.ActiveSite.Units);
		}

		private void Positions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				foreach (var position in e.OldItems.Cast<GpsPosition>())
				{
					// Positions whose device has no unit are ignored, because trails are drawn per
					// unit.
					if (position.Device.Unit != null)
						_redrawSet.Add(position.Device.Unit);
				}
			}

			if (e.NewItems != null)
			{
				foreach (var position in e.NewItems.Cast<GpsPosition>())
				{
					if (position.Device.Unit != null)
						_redrawSet.Add(position.Device.Unit);
				}
			}
			
			// A Reset carries no item lists, so the pending pass redraws every trail.
			if (e.Action == NotifyCollectionChangedAction.Reset)
				_readAll = true;

			RedrawView();
		}

		private void Instance_HighlightedObjectChanged(object sender, HighlightedObjectChangedEventArgs e)
		{
			// Both the previously and the newly highlighted unit are redrawn, so the old highlight
			// disappears as the new one appears.
			AddIHaveUnitToRedrawSet(e.OldObject as IHaveUnit);
			AddIHaveUnitToRedrawSet(e.NewObject as IHaveUnit);

			RedrawView();
		}

		private void AddIHaveUnitToRedrawSet(IHaveUnit o)
		{
			if (o != null
				&& o.Unit != null)
			{
				_redrawSet.Add(o.Unit);
			}
		}
	}
}
