/*
 * Shows a device's latest pre-start result and whether a pre-start check applies to this device or
 * to any device. The last result follows the time mode: the newest result in present mode, and the
 * newest at or before the replay time in past mode. The two flags come from the enabled checklist
 * rules in master data. Handlers subscribed in ViewLoaded recompute the part their event affects,
 * and a results reference is held from load until unload.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using valtaZo.Sylar.Common;

	using Microsoft.Practices.Prism;
	using System;
	using System.Linq;

	using valtaZo.Sylar.Infrastructure;
	using Microsoft.Practices.Prism.Events;
	using Microsoft.Practices.ServiceLocation;

	
	using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Unity;
    using valtaZo.Sylar.Modules.PAMS.Server;

    public class PreStartResultUnitHeadingViewModel : DeviceContextViewModel
	{
		private Root _root;
		private ServerRoot _serverRoot;

		private bool _shouldSubmitPreStart;
		private bool _anyShouldSubmitPreStart;
		private PreStartResult _lastPreStartResult;

		public PreStartResultUnitHeadingViewModel(Root root, ServerRoot serverRoot)
			: base(serverRoot)
		{
			_root = root;
			_serverRoot = serverRoot;
			
		}

		public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> context)
		{
			base.ViewLoaded(context);

			this.RegisterEventHandlers();

			_serverRoot.PreStartResultsReferenceCounter.Increment(this);

			this.UpdateLastPreStartResult();
			this.UpdateShouldSubmitPreStart();
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();

			this.UnregisterEventHandlers();

			_serverRoot.PreStartResultsReferenceCounter.Decrement(this);
		}

		public bool ShouldSubmitPreStart
		{
			get
			{
				return _shouldSubmitPreStart;
			}
			set
			{
				// The setters raise a change only when the value differs, so recomputing the same
				// result notifies nothing.
				if (value != _shouldSubmitPreStart)
				{
					_shouldSubmitPreStart = value;
					this.RaisePropertyChanged(() => this.ShouldSubmitPreStart);
				}
			}
		}

		public bool AnyDeviceShouldSubmitPreStart
		{
			get
			{
				return _anyShouldSubmitPreStart;
			}
			set
			{
				if (value != _anyShouldSubmitPreStart)
				{
					_anyShouldSubmitPreStart = value;
					this.RaisePropertyChanged(() => this.AnyDeviceShouldSubmitPreStart);
				}
			}
		}

		public PreStartResult LastPreStartResult
		{
			get
			{
				return _lastPreStartResult;
			}
			set
			{
				if (value != _lastPreStartResult)
				{
					_lastPreStartResult = value;
					this.RaisePropertyChanged(() => this.LastPreStartResult);
				}
			}
		}

		
		private void RegisterEventHandlers()
		{
			_serverRoot.PreStartResultsChanged += this._serverRoot_PreStartResultsChanged;
			_serverRoot.MasterDataChanged += this._serverRoot_MasterDataChanged;
			_root.TimeModeChanged += this._root_TimeModeChanged;
			_root.ReplayTimeChanged += this._root_ReplayTimeChanged;
		}

		private void UnregisterEventHandlers()
		{
			_serverRoot.PreStartResultsChanged -= this._serverRoot_PreStartResultsChanged;
			_serverRoot.MasterDataChanged -= this._serverRoot_MasterDataChanged;
			_root.TimeModeChanged -= _root_TimeModeChanged;
			_root.ReplayTimeChanged -= this._root_ReplayTimeChanged;
		}

		private void _serverRoot_PreStartResultsChanged(object sender, EntitiesChangedEventArgs<PreStartResult> e)
		{
			this.UpdateLastPreStartResult();
			this.UpdateShouldSubmitPreStart();
		}

		private void _serverRoot_MasterDataChanged(object sender, MasterDataChangedEventArgs e)
		{
			// Only a change that includes checklist rules can alter the flags.
			if (e.ChangedMasterData.PreStartCheckListRules.Count > 0)
			{
				this.UpdateShouldSubmitPreStart();
			}
		}

		/// <summary>
		/// Replay time and time mode affect only the last result; the rule flags do not depend on
		/// time.
		/// </summary>
		private void _root_ReplayTimeChanged(object sender, EventArgs e)
		{
			this.UpdateLastPreStartResult();
		}

		private void _root_TimeModeChanged(object sender, EventArgs e)
		{
			this.UpdateLastPreStartResult();
		}

		private void UpdateLastPreStartResult()
		{
			if (_root.TimeMode == TimeMode.Present)
			{
				// Takes the last entry of the values, or null when the device has none.
				this.LastPreStartResult = this.Data.PreStartResults.Values.LastOrDefault();
			}
			else
			{
				int index;
				PreStartResult preStartResult;
				if (this.Data.PreStartResults.TryGetLastLessThanOrEqual(_root.UtcReplayTime, out index, out preStartResult))
				{
					this.LastPreStartResult = preStartResult;
				}
				else
				{
					// With no result at or before the replay time the heading is cleared instead
					// of keeping a later result.
					this.LastPreStartResult = null;
				}
			}
		}

		private void UpdateShouldSubmitPreStart()
		{
			// A rule applies when it names this device, names this device's type, or names
			// neither. Example: for device 7 of type 3, an enabled rule for type 3 sets this flag;
			// if the only enabled rule names device 9, the flag stays false while
			// AnyDeviceShouldSubmitPreStart becomes true. Device must be set, and so must its
			// DeviceType for rules that name a type.
			this.ShouldSubmitPreStart = _serverRoot.MasterData.PreStartCheckListRules
				.Where(r => r.IsEnabled)
				.Where(r => (r.Device != null && r.Device.Id == this.Device.Id) ||
							(r.DeviceType != null && r.DeviceType.Id == this.Device.DeviceType.Id) ||
							(r.Device == null && r.DeviceType == null))
				.Any();

			this.AnyDeviceShouldSubmitPreStart = _serverRoot.MasterData.PreStartCheckListRules.Where(r => r.IsEnabled).Any();
		}
	}
}
