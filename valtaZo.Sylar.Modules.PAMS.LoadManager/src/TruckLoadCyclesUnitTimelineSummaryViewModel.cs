/*
 * Summarises the server's truck load cycles for the current unit: count, error count, tonnage, BCM
 * and the share of error-free cycles. While its view is loaded, it listens to time-mode and
 * replay-time changes, material density changes, and load-cycle collection and property changes.
 * All of these lead to Update. Update queues one background-priority DoUpdate on the UI
 * dispatcher, so a burst of events causes a single recount. DoUpdate rewrites every total, then
 * raises one notification covering all properties.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
	public class TruckLoadCyclesUnitTimelineSummaryViewModel : UnitContextViewModel
	{
		#region Fields

		/// <summary>
		/// True while a DoUpdate is queued but not yet started; used to merge repeated Update
		/// calls.
		/// </summary>
		private Boolean _isUpdateDispatched;
		/// <summary>
		/// Names of the ISelectable properties, found by reflection; changes to these on a load
		/// cycle do not trigger a recount.
		/// </summary>
		private String[] ISelectablePropertyNames = typeof(ISelectable).GetProperties().Select(p => p.Name).ToArray();

		#endregion

		#region Construction and Destruction

		public TruckLoadCyclesUnitTimelineSummaryViewModel()
		{ }

		#endregion

		#region Methods

		/// <summary>
		/// ReplayTimeChanged is subscribed only in past mode; Instance_TimeModeChanged then adds or
		/// removes it as the mode switches. UnregisterEventHandlers relies on the same mode check
		/// to remove it.
		/// </summary>
		private void RegisterEventHandlers()
		{
			Root.Instance.TimeModeChanged += Instance_TimeModeChanged;
			if (Root.Instance.TimeMode == TimeMode.Past)
				Root.Instance.ReplayTimeChanged += Instance_DisplayTimeChanged;
			// Materials are watched because a density change alters BCM; existing materials are
			// hooked here, and later ones in Materials_CollectionChanged.
			ServerRoot.Instance.MasterData.Materials.CollectionChanged += Materials_CollectionChanged;
			foreach (var material in ServerRoot.Instance.MasterData.Materials)
				material.PropertyChanged += material_PropertyChanged;
			ServerRoot.Instance.TruckLoadCycles.CollectionChanged += LoadCycles_CollectionChanged;
			foreach (var loadCycle in ServerRoot.Instance.TruckLoadCycles)
				loadCycle.PropertyChanged += loadCycle_PropertyChanged;
		}

		private void UnregisterEventHandlers()
		{
			Root.Instance.TimeModeChanged -= Instance_TimeModeChanged;
			if (Root.Instance.TimeMode == TimeMode.Past)
				Root.Instance.ReplayTimeChanged -= Instance_DisplayTimeChanged;
			ServerRoot.Instance.MasterData.Materials.CollectionChanged -= Materials_CollectionChanged;
			foreach (var material in ServerRoot.Instance.MasterData.Materials)
				material.PropertyChanged -= material_PropertyChanged;
			ServerRoot.Instance.TruckLoadCycles.CollectionChanged -= LoadCycles_CollectionChanged;
			foreach (var loadCycle in ServerRoot.Instance.TruckLoadCycles)
				loadCycle.PropertyChanged -= loadCycle_PropertyChanged;
		}

		/// <summary>
		/// Accumulates directly into the properties, whose setters raise nothing. Only cycles of
		/// this unit whose device is set and that are enabled count. They must also not be later
		/// than the maximum display time, taking UtcLoad, else UtcStart, else DateTime.MinValue;
		/// this check applies in every time mode.
		/// </summary>
		private void DoUpdate()
		{
			if (Unit != null)
			{
				Count = 0;
				ErrorCount = 0;
				TotalTonnage = 0;
				TotalBcm = 0;

				foreach (var loadCycle in ServerRoot.Instance.TruckLoadCycles)
				{
					if (loadCycle.Device != null && loadCycle.Device.Unit == Unit && loadCycle.IsEnabled)
					{
						if ((loadCycle.UtcLoad ?? loadCycle.UtcStart ?? DateTime.MinValue) <= Root.Instance.MaximumUtcDisplayTime)
						{
							++Count;
							if (!String.IsNullOrEmpty(loadCycle.Error))
								++ErrorCount;

							TotalTonnage = TotalTonnage + (loadCycle.Tonnage ?? 0);
							if (loadCycle.Material != null && loadCycle.Material.Density > 0)
								TotalBcm += (loadCycle.Tonnage ?? 0) / loadCycle.Material.Density;
						}
					}
				}

				// Fraction of error-free cycles; for example, 8 cycles with 2 errors give 0.75.
				// With no cycles it is 1, which also avoids dividing by zero.
				DataQuality = (Count > 0) ? ((Double)Count - ErrorCount) / Count : 1;
			}
			else
			{
				Count = 0;
				ErrorCount = 0;
				TotalTonnage = 0;
				TotalBcm = 0;
				DataQuality = 1;
			}

			// An empty property name tells WPF bindings that every property may have changed.
			RaisePropertyChanged(String.Empty);
		}

		private void Update()
		{
			// The flag is cleared before DoUpdate runs, so changes made while it runs queue one
			// more pass.
			if (!_isUpdateDispatched)
			{
				_isUpdateDispatched = true;
				Application.Current.Dispatcher.BeginInvoke(
					new ThreadStart(() =>
					{
						_isUpdateDispatched = false;
						DoUpdate();
					}), DispatcherPriority.Background);
			}
		}

		protected override void OnUnitChanged()
		{
			base.OnUnitChanged();

			Update();
		}

		public override void ViewLoaded(ObservableObject<object> context)
		{
			base.ViewLoaded(context);

			RegisterEventHandlers();

			ServerRoot.Instance.LoadCycleReferenceCounter.Increment(this);
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();

			ServerRoot.Instance.LoadCycleReferenceCounter.Decrement(this);
			UnregisterEventHandlers();
		}

		/// <summary>
		/// Switches the replay-time subscription to match the new mode so it is never attached
		/// twice, then recounts.
		/// </summary>
		private void Instance_TimeModeChanged(Object sender, EventArgs e)
		{
			if (Root.Instance.TimeMode == TimeMode.Past)
				Root.Instance.ReplayTimeChanged += Instance_DisplayTimeChanged;
			else
				Root.Instance.ReplayTimeChanged -= Instance_DisplayTimeChanged;

			Update();
		}

		private void Instance_DisplayTimeChanged(object sender, EventArgs e)
		{
			if (Root.Instance.TimeMode != TimeMode.Present)
				Update();
		}

		private void Materials_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// New materials are hooked for density changes without a recount, since a new material
			// has no cycles counted against it yet.
			if (e.NewItems != null)
			{
				foreach (var material in e.NewItems.Cast<Material>())
					material.PropertyChanged += material_PropertyChanged;
			}
		}

		private void material_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only Density affects the totals; any other material property is ignored.
			if (e.PropertyName != "Density")
				return;

			Update();
		}

		/// <summary>
		/// Hooks new cycles for property changes and recounts, because additions and removals both
		/// change the totals.
		/// </summary>
		private void LoadCycles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (var loadCycle in e.NewItems.Cast<TruckLoadCycle>())
					loadCycle.PropertyChanged += loadCycle_PropertyChanged;
			}

			Update();
		}

		private void loadCycle_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (ISelectablePropertyNames.Contains(e.PropertyName))
				return;

			Update();
		}

		#endregion

		#region Properties

		/// <summary>
		/// These setters raise nothing; DoUpdate's final notification publishes all five at once.
		/// </summary>
		public Int32 Count { get; private set; }

		public Int32 ErrorCount { get; private set; }

		public Double TotalTonnage { get; private set; }

		public Double TotalBcm { get; private set; }

		public Double DataQuality { get; private set; }

		#endregion
	}
}
