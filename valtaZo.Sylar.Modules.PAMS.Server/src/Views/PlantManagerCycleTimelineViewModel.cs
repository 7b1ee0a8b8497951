/*
 * Timeline view model that shows only the server's plant manager cycles belonging to the current
 * device. It filters the shared collection by device Id and reapplies the filter when the device
 * changes. While the view is loaded, it holds a reference on the server's plant-manager-cycle
 * reference counter, keyed by this instance.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using valtaZo.Sylar.Common;
	using System.ComponentModel;

	internal class PlantManagerCycleTimelineViewModel: DeviceTimelineViewModel
	{
		private readonly ServerRoot _serverRoot;
		private readonly ListCollectionViewEx _plantManagerCycles;

		public PlantManagerCycleTimelineViewModel(ServerRoot serverRoot) : base(serverRoot)
		{
			_serverRoot = serverRoot;

			// The filter reads Device each time it runs. While Device is null, or a cycle has no
			// device, nothing passes.
			_plantManagerCycles = new ListCollectionViewEx(_serverRoot.PlantManagerCycles)
			{
				Filter = o => Device != null && (o as PlantManagerCycle).Device != null && (o as PlantManagerCycle).Device.Id == Device.Id
			};
		}

		protected override void OnDeviceChanged()
		{
			base.OnDeviceChanged();

			// The filter result is not recalculated on its own when Device changes, so Refresh
			// reapplies it for the new device.
			_plantManagerCycles.Refresh();
		}

		public override void ViewLoaded(Device device, Microsoft.Practices.Prism.ObservableObject<object> timelineStateRegionContext)
		{
			base.ViewLoaded(device, timelineStateRegionContext);

			// Increment and Decrement must stay paired across load and unload, with the same
			// instance as the key.
			_serverRoot.PlantManagerCyclesReferenceCounter.Increment(this);
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();

			_serverRoot.PlantManagerCyclesReferenceCounter.Decrement(this);
		}

		public ICollectionView PlantManagerCycles
		{
			get
			{
				return _plantManagerCycles;
			}
		}
	}
}
