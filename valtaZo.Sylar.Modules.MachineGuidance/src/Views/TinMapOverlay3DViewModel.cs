/*
 * Keeps a flat, ordered Tins collection that mirrors the tins of every design file in the shared
 * model, for a map overlay. ViewLoaded sets the Map, subscribes to design-file, per-file tin and
 * location events, increments the model's reference counters and rebuilds Tins. ViewUnloaded
 * undoes the subscriptions and the counters. Every collection change rebuilds Tins through
 * UpdateTins. A location event for this map, or for no map, clears the selection of the tins.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views {
	public class TinMapOverlay3DViewModel : Microsoft.Practices.Prism.ViewModel.NotificationObject {
		public TinMapOverlay3DViewModel(Model model, IEventAggregator eventAggregator) {
			_machineGuidanceModel = model;
			_eventAggregator = eventAggregator;
		}

		public Map Map {
			get { return _map; }

			set {
				if (value != _map) {
					_map = value;

					RaisePropertyChanged(nameof(Map));
				}
			}
		}

		public ObservableCollection<Tin> Tins { get; } = new ObservableCollection<Tin>();

		public void ViewLoaded(Map context) {
			Map = context;

			RegisterEventHandlers();
			// Both counters receive this instance, and ViewUnloaded decrements them with the same
			// argument, so every load must be paired with an unload.
			_machineGuidanceModel.DesignFilesReferenceCounter.Increment(this);
			_machineGuidanceModel.DesignFileContentReferenceCounter.Increment(this);

			UpdateTins();

			_eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Tin map overlay 3D view loaded", "MachineGuidance module", IssueLevel.Information, string.Empty));
		}

		public void ViewUnloaded() {
			UnregisterEventHandlers();
			_machineGuidanceModel.DesignFilesReferenceCounter.Decrement(this);
			_machineGuidanceModel.DesignFileContentReferenceCounter.Decrement(this);
		}

		private void RegisterEventHandlers() {
			_machineGuidanceModel.DesignFiles.CollectionChanged += DesignFiles_CollectionChanged;

			foreach(var designFile in _machineGuidanceModel.DesignFiles) {
				designFile.Tins.CollectionChanged += Tins_CollectionChanged;
			}

			// The filter accepts events that have no map or this view's current map. Passing false
			// keeps only a weak reference to the handler, and UnregisterEventHandlers still
			// removes it explicitly.
			_eventAggregator.GetEvent<LocationEvent>().Subscribe(HandleLocation, ThreadOption.UIThread, false, (LocationEventArgs e) => { return e.Map == null || e.Map == _map; });
		}

		private void UnregisterEventHandlers() {
			_machineGuidanceModel.DesignFiles.CollectionChanged -= DesignFiles_CollectionChanged;

			foreach (var designFile in _machineGuidanceModel.DesignFiles) {
				designFile.Tins.CollectionChanged -= Tins_CollectionChanged;
			}

			_eventAggregator.GetEvent<LocationEvent>().Unsubscribe(HandleLocation);
		}

		/// <summary>
		/// Moves tin subscriptions along with added and removed design files, so each listed file
		/// is watched once, then resynchronizes Tins.
		/// </summary>
		private void DesignFiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if(e.NewItems != null) {
				foreach(var newItem in e.NewItems.OfType<DesignFile>()) {
					newItem.Tins.CollectionChanged += Tins_CollectionChanged;
				}
			}

			if (e.OldItems != null) {
				foreach (var oldItem in e.OldItems.OfType<DesignFile>()) {
					oldItem.Tins.CollectionChanged -= Tins_CollectionChanged;
				}
			}

			UpdateTins();
		}

		private void Tins_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			UpdateTins();
		}

		private void HandleLocation(LocationEventArgs e) {
			SelectionHelper.Deselect(Tins);
		}

		// the Tins collection must contain all Tins in DesignFiles in the same order
		private void UpdateTins() {
			// ToList takes a snapshot so that items can be removed while looping. Tins that are in
			// no design file are dropped before reordering.
			foreach (var tin in Tins.ToList()) {
				if (!_machineGuidanceModel.DesignFiles.Any(d => d.Tins.Contains(tin))) {
					Tins.Remove(tin);
				}
			}

			int index = 0;

			foreach(var designFile in _machineGuidanceModel.DesignFiles) {
				foreach(var tin in designFile.Tins) {
					int currentIndex = Tins.IndexOf(tin);

					// Example: Tins is [B, A] and the file holds [A, B]. At index 0, A is found at
					// 1 and moved to 0, giving [A, B]. B is then already at 1 and stays. A tin
					// that is absent is inserted at the current index.
					if (currentIndex < 0) {
						Tins.Insert(index, tin);
					} else if (currentIndex > index) {
						Tins.Move(currentIndex, index);
					}

					index++;
				}
			}
		}


		private readonly Model _machineGuidanceModel;
		private readonly IEventAggregator _eventAggregator;

		private Map _map = new Map();
	}
}
