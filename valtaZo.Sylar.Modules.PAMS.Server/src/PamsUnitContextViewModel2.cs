/*
 * Keeps an observable list of every device whose name equals the current unit's name. The list is
 * rebuilt from the server root's master data when the unit changes, and when the root reports a
 * master data change while the view is loaded. The same collection instance is cleared and
 * refilled, so bindings to Devices stay attached.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using System.Collections.ObjectModel;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class PamsUnitContextViewModel2 : UnitContextViewModel
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly ServerRoot _serverRoot;

		readonly ObservableCollection<Device> _devices = new ObservableCollection<Device>();

		public PamsUnitContextViewModel2(IEventAggregator eventAggregator, ServerRoot serverRoot)
		{
			_eventAggregator = eventAggregator;
			_serverRoot = serverRoot;
		}

		public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> context)
		{
			base.ViewLoaded(context);

			RegisterEventHandlers();
		}

		public override void ViewLoaded(Unit context)
		{
			base.ViewLoaded(context);

			RegisterEventHandlers();
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();

			UnregisterEventHandlers();
		}

		void RegisterEventHandlers()
		{
			_serverRoot.MasterDataChanged += ServerRoot_MasterDataChanged;
		}

		void UnregisterEventHandlers()
		{
			_serverRoot.MasterDataChanged -= ServerRoot_MasterDataChanged;
		}

		protected override void OnUnitChanged()
		{
			base.OnUnitChanged();

			UpdateDevices();
		}

		void ServerRoot_MasterDataChanged(object sender, MasterDataChangedEventArgs e)
		{
			// A clear always triggers a refresh; any other action refreshes only when its changed
			// data includes devices, which assumes ChangedMasterData is set.
			if (e.Action == EntitiesChangedAction.Clear || e.ChangedMasterData.Devices.Any())
				UpdateDevices();
		}

		void UpdateDevices()
		{
			_devices.Clear();

			if (Unit != null)
			{
				// Unlike PamsUnitContextViewModel, disabled devices are included here.
				foreach (var device in _serverRoot.MasterData.Devices.Where(d => d.Name == Unit.Name))
					_devices.Add(device);
			}
		}

		public ObservableCollection<Device> Devices
		{
			get { return _devices; }
		}
	}
}
