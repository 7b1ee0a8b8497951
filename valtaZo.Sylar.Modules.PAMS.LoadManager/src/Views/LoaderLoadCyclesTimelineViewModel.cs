/*
 * Gives the loader timeline a live, filtered view of the server's truck load cycles, keeping only
 * cycles whose Loader has the same Id as the current Device. The view reapplies its filter when
 * the device changes. While its view is loaded, it registers itself with the server's load cycle
 * reference counter.
 */
using System.Windows;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism;
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	internal class LoaderLoadCyclesTimelineViewModel : DeviceTimelineViewModel
	{
		private readonly ServerRoot _serverRoot;
		private readonly ListCollectionViewEx _loadCycles;

		public LoaderLoadCyclesTimelineViewModel(ServerRoot serverRoot)
			: base(serverRoot)
		{
			_serverRoot = serverRoot;
			_loadCycles = new ListCollectionViewEx(_serverRoot.TruckLoadCycles) { Filter = o =>
				{
					var loadCycle = o as TruckLoadCycle;
					// With no Device, or for a cycle without a Loader, the cycle is hidden. For
					// example, Device.Id 7 keeps only cycles whose Loader.Id is 7.
					return Device != null
						&& loadCycle.Loader != null
						&& loadCycle.Loader.Id == Device.Id;
				} };
		}

		protected override void OnDeviceChanged()
		{
			base.OnDeviceChanged();
			// The filter reads Device only when it runs, so without Refresh the old device's
			// cycles would stay shown.
			_loadCycles.Refresh();
		}

		public override void ViewLoaded(Device device, ObservableObject<object> timelineStateRegionContext)
		{
			base.ViewLoaded(device, timelineStateRegionContext);
			// Increment and Decrement are paired on this instance across load and unload.
			_serverRoot.LoadCycleReferenceCounter.Increment(this);
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();
			_serverRoot.LoadCycleReferenceCounter.Decrement(this);
		}

		public ICollectionView LoadCycles
		{
			get
			{
				return _loadCycles;
			}
		}
	}
}
