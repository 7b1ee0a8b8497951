/*
 * Keeps two observable collections of queuing-radius and loading-radius parameter values, keyed by
 * device id, for drawing on a map. In present mode they hold each device's live values, and in
 * past mode the last historical value at or before the replay time. Events for time mode, replay
 * time, the device list and history changes lead into UpdateDeviceParameters or into clearing.
 * ViewLoaded takes a reference on the live or the history counter, depending on the mode, and the
 * time-mode handler moves it, so ViewUnloaded releases the one that matches the current mode.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using System.Collections.Generic;
	using System.Linq;

	using Microsoft.Practices.Prism.Events;
	using Microsoft.Practices.Prism.ViewModel;

	using valtaZo.Sylar.Common;
	using valtaZo.Sylar.Infrastructure;
	using System;
    using valtaZo.Sylar.Modules.PAMS.Server;

    internal class LoaderRadiiMapOverlayViewModel : NotificationObject
	{
		private Map _map;
		

		/// <summary>
		/// Keyed by p.Device.Id, the key that ContainsKey and GetItem look up below.
		/// </summary>
		readonly IndexedObservableCollection<ParameterValue, long> _queuingRadii = new IndexedObservableCollection<ParameterValue, long>(p => p.Device.Id);
		readonly IndexedObservableCollection<ParameterValue, long> _loadingRadii = new IndexedObservableCollection<ParameterValue, long>(p => p.Device.Id);

		private readonly IEventAggregator _eventAggregator;
		private readonly Root _root;
		private readonly ServerRoot _serverRoot;

		
		public LoaderRadiiMapOverlayViewModel(IEventAggregator eventAggregator, Root root, ServerRoot serverRoot)
		{
			_eventAggregator = eventAggregator;
			_root = root;
			_serverRoot = serverRoot;
		}

		public void ViewLoaded(Map map)
		{
			_map = map;
			this.RegisterEventHandlers();

			// The counter chosen here must be the one ViewUnloaded releases, and both choose by
			// the current mode.
			if (_root.TimeMode == TimeMode.Present)
			{
				_serverRoot.LiveParametersReferenceCounter.Increment(this);
			}
			else
			{
				_serverRoot.ParameterHistoryReferenceCounter.Increment(this);
			}

			this.UpdateParameters();
		}

		public void ViewUnloaded()
		{
			this.UnregisterEventHandlers();

			if (_root.TimeMode == TimeMode.Present)
			{
				_serverRoot.LiveParametersReferenceCounter.Decrement(this);
			}
			else
			{
				_serverRoot.ParameterHistoryReferenceCounter.Decrement(this);
				
			}
		}

		#region Event Handling
		private void RegisterEventHandlers()
		{
			_root.TimeModeChanged += this._root_TimeModeChanged;
			_root.ReplayTimeChanged += this._root_ReplayTimeChanged;
			_serverRoot.MasterData.Devices.CollectionChanged += this.Devices_CollectionChanged;
			_serverRoot.ParameterHistoryChanged += this.ServerRoot_ParameterHistoryChanged;
		}

		private void UnregisterEventHandlers()
		{
			_root.TimeModeChanged -= this._root_TimeModeChanged;
			_root.ReplayTimeChanged -= this._root_ReplayTimeChanged;
			_serverRoot.MasterData.Devices.CollectionChanged -= this.Devices_CollectionChanged;
			_serverRoot.ParameterHistoryChanged -= this.ServerRoot_ParameterHistoryChanged;
		}

		private void _root_TimeModeChanged(object sender, EventArgs e)
		{
			if (_root.TimeMode == TimeMode.Present)
			{
				// Moves this instance's reference to the other counter, so the counter held keeps
				// matching the mode that ViewUnloaded will test.
				_serverRoot.ParameterHistoryReferenceCounter.Decrement(this);
				_serverRoot.LiveParametersReferenceCounter.Increment(this);
			}
			else
			{
				_serverRoot.LiveParametersReferenceCounter.Decrement(this);
				_serverRoot.ParameterHistoryReferenceCounter.Increment(this);
			}

			// Values from the previous mode are dropped first, so in past mode a device with no
			// history at the replay time stays absent instead of showing a live value.
			_queuingRadii.Clear();
			_loadingRadii.Clear();
			this.UpdateParameters();
		}

		private void _root_ReplayTimeChanged(object sender, EventArgs e)
		{
			if (_root.TimeMode == TimeMode.Past)
			{
				this.UpdateParameters();
			}
		}

		private void Devices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Added devices are filled in whether or not they are enabled, unlike in
			// UpdateParameters.
			if (e.NewItems != null)
			{
				foreach (var device in e.NewItems.Cast<Device>())
				{
					UpdateDeviceParameters(device);
				}
			}

			if (e.OldItems != null)
			{
				foreach (var device in e.OldItems.Cast<Device>())
				{
					RemoveDeviceParameters(device);
				}
			}

			// A reset carries no item lists, so both collections are emptied.
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
			{
				_loadingRadii.Clear();
				_queuingRadii.Clear();
			}
		}

		private void ServerRoot_ParameterHistoryChanged(object sender, EntitiesChangedEventArgs<ParameterValue> obj)
		{
			if (_root.TimeMode == TimeMode.Past)
			{
				// A cleared history empties the map instead of leaving old radii; any other change
				// recomputes every enabled device.
				if (obj.Action == EntitiesChangedAction.Clear)
				{
					_queuingRadii.Clear();
					_loadingRadii.Clear();
				}
				else
				{
					this.UpdateParameters();
				}
			}
		}

		private void UpdateParameters()
		{
			foreach (var device in _serverRoot.MasterData.Devices.Where(d => d.IsEnabled))
			{
				this.UpdateDeviceParameters(device);
			}
		}

		private void UpdateDeviceParameters(Device device)
		{
			ParameterValue queuingRadius = null;
			ParameterValue loadingRadius = null;


			// The two ids passed here pick the parameters that go into the queuing and loading
			// collections.
			queuingRadius = _serverRoot.GetLiveParameterOrAddNew(device, 520094736u);
			loadingRadius = _serverRoot.GetLiveParameterOrAddNew(device, 520094737u);
			
			if (_root.TimeMode == TimeMode.Present)
			{
				_queuingRadii.ReplaceOrAdd(queuingRadius);
				_loadingRadii.ReplaceOrAdd(loadingRadius);
			}
			else
			{
				int index;
				// Finds the newest history value at or before the replay time. Example: with
				// values at 10:00 and 10:30, a replay time of 10:15 gives the 10:00 value; at
				// 09:50 nothing is found and the device's current entry stays as it is.
				if (_serverRoot.GetDeviceData(device).QueuingRadius.TryGetLastLessThanOrEqual(_root.UtcReplayTime, out index, out queuingRadius) == true)
				{
					// Replaces only when the device has no entry or the held value differs, so an
					// unchanged value causes no replace call.
					if (!_queuingRadii.ContainsKey(queuingRadius.Device.Id) || !_queuingRadii.GetItem(queuingRadius.Device.Id).Equals(queuingRadius))
					{
						_queuingRadii.ReplaceOrAdd(queuingRadius);
					}
				}

				if (_serverRoot.GetDeviceData(device).LoadingRadius.TryGetLastLessThanOrEqual(_root.UtcReplayTime, out index, out loadingRadius) == true)
				{
					if (!_loadingRadii.ContainsKey(loadingRadius.Device.Id) || !_loadingRadii.GetItem(loadingRadius.Device.Id).Equals(loadingRadius))
					{
						_loadingRadii.ReplaceOrAdd(loadingRadius);
					}
				}

				
			}

		}

		private void RemoveDeviceParameters(Device device)
		{
			// Matches by the Device reference, not by id.
			var dataPoint = _queuingRadii.SingleOrDefault(p => p.Device == device);
			if (dataPoint != null)
			{
				_queuingRadii.Remove(dataPoint);
			}

			var dataPoint2 = _loadingRadii.SingleOrDefault(p => p.Device == device);
			if (dataPoint2 != null)
			{
				_loadingRadii.Remove(dataPoint2);
			}
			
		}
		#endregion

		#region Data
		public Map Map
		{
			get { return _map; }
			set
			{
				if (value != _map)
				{
					_map = value;
					this.RaisePropertyChanged("Map");
				}
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<ParameterValue> QueuingRadii
		{
			get { return _queuingRadii; }
		}

		public System.Collections.ObjectModel.ObservableCollection<ParameterValue> LoadingRadii
		{
			get { return _loadingRadii; }
		}

		#endregion
	}
}
