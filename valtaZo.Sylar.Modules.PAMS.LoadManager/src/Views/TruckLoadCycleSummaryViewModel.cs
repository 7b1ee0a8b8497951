/*
 * Computes summary totals over the server's truck load cycles for the currently selected units:
 * cycle count, error count, total tonnage, total bank cubic metres and data quality. While its
 * view is loaded, it listens to time mode and replay time changes, material density changes, the
 * load cycle collection and each cycle's property changes. Every such event calls Update, which
 * queues one background DoUpdate on the dispatcher, so bursts of events collapse into a single
 * recalculation. ViewLoaded must run before the totals refresh, and ViewUnloaded detaches the
 * handlers again.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	internal class TruckLoadCycleSummaryViewModel : UnitsViewModel
	{
	    private readonly Root _root;
	    /// <summary>
	    /// True from queuing a recalculation until that queued work starts.
	    /// </summary>
	    private bool _isUpdateDispatched;
		/// <summary>
		/// Cycle property changes with these names are ignored, so selection changes alone do not
		/// trigger a recount.
		/// </summary>
		private string[] ISelectablePropertyNames = typeof(ISelectable).GetProperties().Select(p => p.Name).ToArray();

		public TruckLoadCycleSummaryViewModel(Root root)
			: base(root)
		{
		    _root = root;
		}

		private void RegisterEventHandlers()
		{
			_root.TimeModeChanged += Instance_TimeModeChanged;
			_root.ReplayTimeChanged += Instance_DisplayTimeChanged;
			ServerRoot.Instance.MasterData.Materials.CollectionChanged += Materials_CollectionChanged;
			// Only materials present now are hooked here; later additions are hooked in
			// Materials_CollectionChanged.
			foreach (var material in ServerRoot.Instance.MasterData.Materials)
			{
				material.PropertyChanged += material_PropertyChanged;
			}
			ServerRoot.Instance.TruckLoadCycles.CollectionChanged += LoadCycles_CollectionChanged;
			foreach (var loadCycle in ServerRoot.Instance.TruckLoadCycles)
			{
				loadCycle.PropertyChanged += loadCycle_PropertyChanged;
			}
		}

		private void UnregisterEventHandlers()
		{
			_root.TimeModeChanged -= Instance_TimeModeChanged;
			_root.ReplayTimeChanged -= Instance_DisplayTimeChanged;
			ServerRoot.Instance.MasterData.Materials.CollectionChanged -= Materials_CollectionChanged;
			foreach (var material in ServerRoot.Instance.MasterData.Materials)
			{
				material.PropertyChanged -= material_PropertyChanged;
			}
			ServerRoot.Instance.TruckLoadCycles.CollectionChanged -= LoadCycles_CollectionChanged;
			foreach (var loadCycle in ServerRoot.Instance.TruckLoadCycles)
			{
				loadCycle.PropertyChanged -= loadCycle_PropertyChanged;
			}
		}

		/// <summary>
		/// A cycle is counted only when its truck's unit or its loader's unit is selected, it is
		/// enabled, and its time is at or before MaximumUtcDisplayTime. That time is UtcLoad, else
		/// UtcStart, else DateTime.MinValue, so a cycle with neither time always passes the time
		/// check.
		/// </summary>
		private void DoUpdate()
		{
		    Count = 0;
		    ErrorCount = 0;
		    TotalTonnage = 0;
		    TotalBcm = 0;
			foreach (var loadCycle in ServerRoot.Instance.TruckLoadCycles)
			{
				if (((loadCycle.Device.Unit != null && loadCycle.Device.Unit.IsSelected) ||
				     (loadCycle.Loader != null && loadCycle.Loader.Unit != null && loadCycle.Loader.Unit.IsSelected)))
				{
				    if (loadCycle.IsEnabled)
				    {
                        var time = loadCycle.UtcLoad ?? loadCycle.UtcStart ?? DateTime.MinValue;
                        if (time <= _root.MaximumUtcDisplayTime)
				        {
                            Count++;
                            if (!string.IsNullOrEmpty(loadCycle.Error))
                            {
                                ErrorCount++;
                            }
                            // A missing tonnage adds 0.
                            TotalTonnage += loadCycle.Tonnage ?? default;
                            // Volume is added only when a material with positive density is known.
                            // For example, 100 t at density 2.5 adds 40, and a cycle without
                            // density adds tonnage but no volume.
                            if (loadCycle.Material != null && loadCycle.Material.Density > 0)
                            {
                                TotalBcm += (loadCycle.Tonnage ?? default) / loadCycle.Material.Density;
                            }
                        }
				    }
				}
			}
            // For example, Count 8 with ErrorCount 2 gives 0.75, and no counted cycles gives 1.
            DataQuality = (Count > 0) ? (double)(Count - ErrorCount) / Count : 1; 
            // An empty property name tells bindings that every property changed, since the private
            // setters raise nothing.
            RaisePropertyChanged(string.Empty);
        }

        private void Update()
        {
            if (!_isUpdateDispatched)
            {
                _isUpdateDispatched = true;
                Application.Current.Dispatcher.BeginInvoke((ThreadStart) (() =>
                {
                    // The flag is cleared before DoUpdate, so a change arriving during or after
                    // this pass queues a new one.
                    _isUpdateDispatched = false;
                    DoUpdate();
                }), DispatcherPriority.Background);
            }
        }

        public override void ViewLoaded()
        {
            base.ViewLoaded();
            RegisterEventHandlers();
            // Handlers are attached before the first Update, so changes after this point also lead
            // to a recount.
            ServerRoot.Instance.LoadCycleReferenceCounter.Increment(this);
            Update();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            ServerRoot.Instance.LoadCycleReferenceCounter.Decrement(this);
            UnregisterEventHandlers();
        }

		protected override void OnUnitIsSelectedChanged(object sender, UnitChangedEventArgs e)
		{
			base.OnUnitIsSelectedChanged(sender, e);
            Update();
        }

		private void Instance_TimeModeChanged(object sender, EventArgs e)
		{
			Update();
		}

		private void Instance_DisplayTimeChanged(object sender, EventArgs e)
		{
		    // The replay time only affects the totals in Past mode.
		    if (_root.TimeMode == TimeMode.Past)
		    {
                Update();
            }
		}

		private void Materials_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (Material material in e.NewItems.Cast<Material>())
				{
					material.PropertyChanged += material_PropertyChanged;
				}
			}
		}

		private void material_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != nameof(Material.Density))
			{
				return;
			}
			Update();
		}

		private void LoadCycles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (TruckLoadCycle loadCycle in e.NewItems.Cast<TruckLoadCycle>())
				{
					loadCycle.PropertyChanged += loadCycle_PropertyChanged;
				}
			}
			// Additions and removals of any kind change the set being summed, so every collection
			// change recounts.
			Update();
		}

		private void loadCycle_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (ISelectablePropertyNames.Contains(e.PropertyName))
			{
				return;
			}
			Update();
		}

		/// <summary>
		/// These totals are written only by DoUpdate.
		/// </summary>
		public int Count { get; private set; }
		public int ErrorCount { get; private set; }
		public double TotalTonnage { get; private set; }
		public double TotalBcm { get; private set; }
		public double DataQuality { get; private set; }
	}
}
