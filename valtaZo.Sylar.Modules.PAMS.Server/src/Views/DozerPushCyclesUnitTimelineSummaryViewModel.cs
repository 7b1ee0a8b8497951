/*
 * Keeps a dozer push-cycle summary for the current unit and refreshes it when the time mode, the
 * replay time in past mode, the push-cycle entities or the selected device change. Every trigger
 * goes through Update, which merges bursts into one background dispatcher pass of DoUpdate.
 * ViewLoaded subscribes and takes a reference on the server's event counter, and ViewUnloaded
 * releases both, so the two calls must come in pairs.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using System.Windows;
	using Microsoft.Practices.Prism.Events;
	using Microsoft.Practices.Prism.Regions;
	using valtaZo.Sylar.Infrastructure;
	using System;
	using System.Reflection;
	using System.Linq;
	using System.Threading;
    using valtaZo.Sylar.Modules.PAMS.Server;

    internal class DozerPushCyclesUnitTimelineSummaryViewModel : PamsUnitContextViewModel
	{
		private IEventAggregator _eventAggregator;
		private ServerRoot _serverRoot;
		private Root _root;
		/// <summary>
		/// Set from when an update is queued until the queued work starts; while it is set, further
		/// Update calls queue nothing.
		/// </summary>
		private bool _isUpdateDispatched;

		private string[] ISelectablePropertyNames = typeof(ISelectable).GetProperties().Select(p => p.Name).ToArray();

		public DozerPushCyclesUnitTimelineSummaryViewModel(IEventAggregator eventAggregator, ServerRoot serverRoot,  Root root)
			: base(eventAggregator, serverRoot)
		{
			_eventAggregator = eventAggregator;
			_serverRoot = serverRoot;
			_root = root;
		}

		#region Page Lifecycle Hooks
		public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> context)
		{
			base.ViewLoaded(context);

			this.RegisterEventHandlers();

            // The reference is counted per instance and released in ViewUnloaded, so a load with
            // no matching unload leaves the count raised.
            _serverRoot.EventsReferenceCounter.Increment(this);
        }

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();

			_serverRoot.EventsReferenceCounter.Decrement(this);

			this.UnregisterEventHandlers();
		}

		protected override void OnDeviceChanged()
		{
			base.OnDeviceChanged();

			this.Update();
		}

		#endregion

		#region Events

		private void RegisterEventHandlers()
		{
			_root.TimeModeChanged += this.Instance_TimeModeChanged;
			_root.ReplayTimeChanged += this.Instance_ReplayTimeChanged;

            _serverRoot.DozerPushCycleEntitiesChanged += this._serverRoot_DozerPushCycleEntitiesChanged;
        }

		private void UnregisterEventHandlers()
		{
			_root.TimeModeChanged -= this.Instance_TimeModeChanged;
			_root.ReplayTimeChanged -= this.Instance_ReplayTimeChanged;

            _serverRoot.DozerPushCycleEntitiesChanged -= this._serverRoot_DozerPushCycleEntitiesChanged;
        }

		private void Instance_TimeModeChanged(object sender, EventArgs e)
		{
			this.Update();
		}

		private void Instance_ReplayTimeChanged(object sender, EventArgs e)
		{
			// In present mode the replay time does not drive this view, so only past mode
			// refreshes.
			if (_root.TimeMode == TimeMode.Past)
			{
				this.Update();
			}
		}

		private void _serverRoot_DozerPushCycleEntitiesChanged(object sender, EntitiesChangedEventArgs<DozerPushCycle> e)
		{
			this.Update();
		}

		#endregion

		#region Implementation
		private void Update()
		{
			if (!_isUpdateDispatched)
			{
				_isUpdateDispatched = true;
				Application.Current.Dispatcher.BeginInvoke((ThreadStart)(() =>
				{
					// Cleared before DoUpdate runs, so a change raised during the refresh queues a
					// new pass instead of being lost. Example: three entity events in one
					// dispatcher turn give one DoUpdate.
					_isUpdateDispatched = false;
					this.DoUpdate();
				}), System.Windows.Threading.DispatcherPriority.Background);
			}
		}

		private void DoUpdate()
		{
			DozerPushCycleCount = 25;
            Duration = TimeSpan.FromHours(4.321);
            FuelUsed = 123.456;
            // An empty property name tells WPF bindings that every property changed, so all three
            // values are read again.
            this.RaisePropertyChanged(string.Empty);
		}

		#endregion

		#region "Data-bound" Properties

		public int DozerPushCycleCount { get; private set; }

		public TimeSpan Duration { get; set; }

		public double FuelUsed { get; private set; }
		#endregion
	}
}
