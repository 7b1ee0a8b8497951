/*
 * Links the unit selected in a view to the matching enabled device in the server root's master
 * data, and loads that device's data. The device is recomputed whenever the unit changes and
 * whenever a master-data-polled event arrives through the event aggregator, which is subscribed
 * while the view is loaded. Setting Device calls OnDeviceChanging with the old and new device,
 * stores the new one, reloads Data, then raises the change.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using System;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class PamsUnitContextViewModel : UnitContextViewModel
	{
		#region Fields

		private readonly IEventAggregator _eventAggregator;
		private readonly ServerRoot _serverRoot;

		Device _device;
		DeviceData _data;

		#endregion

		#region Constructor/Destructor

		public PamsUnitContextViewModel(IEventAggregator eventAggregator, ServerRoot serverRoot)
		{
			_eventAggregator = eventAggregator;
			_serverRoot = serverRoot;
		}

		#endregion

		#region Methods

		public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> context)
		{
		  RegisterEventHandlers();
		  base.ViewLoaded(context);
		}

		public override void ViewLoaded(Unit unit)
		{
		  base.ViewLoaded(unit);

		  RegisterEventHandlers();
		}

		public override void ViewUnloaded()
		{
		  base.ViewUnloaded();

		  UnregisterEventHandlers();
		}

		protected override void OnUnitChanged()
		{
		  base.OnUnitChanged();

		  UpdateDevice();
		}

		#endregion

		#region Event handlers

		void RegisterEventHandlers()
		{
			_eventAggregator.GetEvent<MasterDataPolledEvent>().Subscribe(HandleMasterDataPolled);
		}

		void UnregisterEventHandlers()
		{
			_eventAggregator.GetEvent<MasterDataPolledEvent>().Unsubscribe(HandleMasterDataPolled);
		}

		void HandleMasterDataPolled(MasterDataPolledEventArgs obj)
		{
			UpdateDevice();
		}

		#endregion

		#region Private helpers

		void UpdateDevice()
		{
			if (Unit == null)
			{
				Device = null;
				return;
			}

			// Matches by exact name; if several enabled devices share the unit's name the first
			// one wins, and no match gives null, which clears Data.
			Device = _serverRoot.MasterData.Devices.FirstOrDefault(d => d.Name == Unit.Name && d.IsEnabled);
		}

		#endregion

		#region Properties

		public Device Device
		{
			get { return _device; }
			private set
			{
				if (value != _device)
				{
					OnDeviceChanging(_device, value);
					_device = value;
					OnDeviceChanged();
					RaisePropertyChanged(() => Device);
				}
			}
		}

		public DeviceData Data
		{
			get { return _data; }
			private set
			{
				if (value != _data)
				{
					_data = value;

					RaisePropertyChanged(() => Data);
				}
			}
		}

		#endregion

		#region Overridable methods

		/// <summary>
		/// Hook for derived classes, called before the field changes while the old device is still
		/// current.
		/// </summary>
		protected virtual void OnDeviceChanging(Device oldDevice, Device newDevice)
		{
		}

		protected virtual void OnDeviceChanged()
		{
			if (Device != null)
				Data = _serverRoot.GetDeviceData(Device);
			else
				Data = null;
		}

		#endregion
	}
}
