/*
 * Tracks which device a view shows and loads that device's data from the server root. The device
 * is either passed in directly or read from an observable context object, whose changes are
 * followed until the view unloads. Each change of device reloads Data before the Device change is
 * announced.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class DeviceContextViewModel : NotificationObject
	{
		private readonly ServerRoot _serverRoot;
		ObservableObject<object> _context;

		Device _device;
		DeviceData _data;

		public DeviceContextViewModel(ServerRoot serverRoot)
		{
			_serverRoot = serverRoot;
		}

		public virtual void ViewLoaded(ObservableObject<object> context)
		{
			_context = context;

			RegisterEventHandlers();

			// Runs after subscribing; a context value that is not a Device gives null, which
			// clears Data.
			Device = _context.Value as Device;
		}

		public virtual void ViewLoaded(Device context)
		{
			Device = context;
		}

		public virtual void ViewUnloaded()
		{
			UnregisterEventHandlers();
		}

		public Device Device
		{
			get { return _device; }
			private set
			{
				if (value != _device)
				{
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

		#region Event handlers

		void RegisterEventHandlers()
		{
			if (_context != null)
				_context.PropertyChanged += _context_PropertyChanged;
		}

		void UnregisterEventHandlers()
		{
			if (_context != null)
				_context.PropertyChanged -= _context_PropertyChanged;
		}

		void _context_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Device = _context.Value as Device;
		}

		#endregion

		#region Overridable methods

		/// <summary>
		/// Derived classes may override this to load other data; the base sets Data to null when no
		/// device is selected.
		/// </summary>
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
