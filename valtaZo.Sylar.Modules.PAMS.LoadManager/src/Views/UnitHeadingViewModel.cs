/*
 * View model for one device's heading. It exposes two live parameter values and, while replaying
 * past time, the load cycle that covers the replay time. ViewLoaded subscribes to time mode,
 * replay time and load cycle change events, and in present mode it registers with the live
 * parameter reference counter. ViewUnloaded reverses both steps, so the two calls must be paired.
 * In past mode, a replay time change, a load cycle change or a device change recomputes
 * CurrentLoadCycle.
 */
using System;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	class UnitHeadingViewModel : DeviceContextViewModel
	{
		public UnitHeadingViewModel( IEventAggregator eventAggregator, Root root, ServerRoot serverRoot ) : base( serverRoot )
		{
			_serverRoot = serverRoot;
			_eventAggregator = eventAggregator;
			_root = root;
		}

		public override void ViewLoaded( Microsoft.Practices.Prism.ObservableObject<object> context )
		{
			base.ViewLoaded( context );
			RegisterEventHandlers();

			// The counter is decremented on unload only in present mode, or when the mode switches
			// away from present, so each increment gets exactly one decrement.
			if( _root.TimeMode == TimeMode.Present )
			{
				_serverRoot.LiveParametersReferenceCounter.Increment( this );
			}
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();
			UnregisterEventHandlers();

			if( _root.TimeMode == TimeMode.Present )
			{
				_serverRoot.LiveParametersReferenceCounter.Decrement( this );
			}
		}

		void RegisterEventHandlers()
		{
			_root.TimeModeChanged += Instance_TimeModeChanged;
			_root.ReplayTimeChanged += Instance_ReplayTimeChanged;
			_serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
		}

		void UnregisterEventHandlers()
		{
			_root.TimeModeChanged -= Instance_TimeModeChanged;
			_root.ReplayTimeChanged -= Instance_ReplayTimeChanged;
			_serverRoot.LoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;
		}

		/// <summary>
		/// Example: loaded in Present increments; switching to Past decrements and computes the
		/// cycle; unloading in Past then leaves the counter alone.
		/// </summary>
		void Instance_TimeModeChanged( object sender, EventArgs e )
		{
			if( _root.TimeMode == TimeMode.Present )
			{
				_serverRoot.LiveParametersReferenceCounter.Increment( this );
			}
			else
			{
				_serverRoot.LiveParametersReferenceCounter.Decrement( this );
				UpdateCurrentLoadCycle();
			}
		}

		void Instance_ReplayTimeChanged( object sender, EventArgs e )
		{
			if( _root.TimeMode == TimeMode.Past )
			{
				UpdateCurrentLoadCycle();
			}
		}

		void ServerRoot_LoadCycleEntitiesChanged( object s, EntitiesChangedEventArgs<TruckLoadCycle> e )
		{
			if( _root.TimeMode == TimeMode.Past )
			{
				UpdateCurrentLoadCycle();
			}
		}

		/// <summary>
		/// If Data is null, the result is null. Otherwise the cycle returned by the lookup is kept
		/// unless it has an end time before the replay time. A cycle with a null UtcEnd is treated
		/// as still open and kept. Example: a cycle ending 10:05 gives null at 10:10 but is kept at
		/// 10:03.
		/// </summary>
		void UpdateCurrentLoadCycle()
		{
			TruckLoadCycle currentLoadCycle = null;
			int index;

			if( Data != null &&
			    Data.TruckLoadCycles.TryGetLastLessThanOrEqual( _root.UtcReplayTime, out index, out currentLoadCycle ) &&
			    currentLoadCycle.UtcEnd != null &&
			    currentLoadCycle.UtcEnd < _root.UtcReplayTime
				)
			{
				currentLoadCycle = null;	// Since this cycle actually ended before UtcReplayTime ...
			}

			CurrentLoadCycle = currentLoadCycle;
		}

		protected override void OnDeviceChanged()
		{
			base.OnDeviceChanged();

			// When Device becomes null, the previous parameter values stay in place.
			if( Device != null )
			{
				CurrentTonnageParameterValue = _serverRoot.GetLiveParameterOrAddNew( Device, 0x1D000002u );
				CurrentMaterialIdParameterValue = _serverRoot.GetLiveParameterOrAddNew( Device, 0x1D000010u );
			}

			if( _root.TimeMode == TimeMode.Past )
			{
				UpdateCurrentLoadCycle();
			}
		}

		/// <summary>
		/// Each property setter raises PropertyChanged only when the reference actually changes.
		/// </summary>
		ParameterValue _currentTonnageParameterValue;
		public ParameterValue CurrentTonnageParameterValue
		{
			get
			{
				return _currentTonnageParameterValue;
			}

			private set
			{
				if( value != _currentTonnageParameterValue )
				{
					_currentTonnageParameterValue = value;
					RaisePropertyChanged( nameof( CurrentTonnageParameterValue ) );
				}
			}
		}

		ParameterValue _currentMaterialIdParameterValue;
		public ParameterValue CurrentMaterialIdParameterValue
		{
			get
			{
				return _currentMaterialIdParameterValue;
			}

			private set
			{
				if( value != _currentMaterialIdParameterValue )
				{
					_currentMaterialIdParameterValue = value;
					RaisePropertyChanged( nameof( CurrentMaterialIdParameterValue ) );
				}
			}
		}

		TruckLoadCycle _currentLoadCycle;
		public TruckLoadCycle CurrentLoadCycle
		{
			get
			{
				return _currentLoadCycle;
			}

			set
			{
				if( value != _currentLoadCycle )
				{
					_currentLoadCycle = value;
					RaisePropertyChanged( nameof( CurrentLoadCycle ) );
				}
			}
		}

		readonly IEventAggregator _eventAggregator;
		readonly Root _root;
		readonly ServerRoot _serverRoot;
	}
}
