/*
 * Holds one process-wide, in-memory store of fleet entities. Each kind sits in its own collection
 * indexed by Id, and most kinds are mirrored into a per-device DeviceData record. Every public
 * Update, Remove and Clear method follows the same path: merge or drop each item in the global
 * collection, keep the owning device's index in step, then raise one batched EntitiesChanged event
 * carrying the affected items. Updates merge into the object already held, so existing references
 * stay current. Live parameter values are keyed by device and parameter id instead of Id, and
 * settings, token and connection state reach listeners through PropertyChanged and dedicated
 * events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public sealed class ServerRoot : INotifyPropertyChanged
    {
		/// <summary>
		/// Lazy&lt;T&gt; runs the factory once, on the first read of Instance; its default mode is
		/// thread-safe, so concurrent first reads still share one ServerRoot.
		/// </summary>
		private static Lazy<ServerRoot> _instance = new Lazy<ServerRoot>(() => new ServerRoot());

		public static ServerRoot Instance => _instance.Value;

		/// <summary>
		/// Holds at most one ErrorItem per distinct tag, because SetError only adds when no entry
		/// with that tag reference exists yet.
		/// </summary>
		public ObservableCollection<ErrorItem> Errors { get; } = new ObservableCollection<ErrorItem>();

		/// <summary>
		/// Per-device views over the same entity objects that sit in the global collections,
		/// created on demand by GetDeviceData and keyed by the Device's own equality.
		/// </summary>
		private readonly Dictionary<Device, DeviceData> _deviceData = new Dictionary<Device, DeviceData>();

		public MasterData MasterData { get; } = new MasterData();

		public IndexedObservableCollection<TruckLoadCycle, long> LoadCycles { get; } = new IndexedObservableCollection<TruckLoadCycle, long>(e => e.Id);
		public ReferenceCounter LoadCycleReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<GpsPosition, long> PositionHistory { get; } = new IndexedObservableCollection<GpsPosition, long>(entity => entity.Id);
		public ReferenceCounter PositionHistoryReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<ServiceMeterReading, long> ServiceMeterHistory { get; } = new IndexedObservableCollection<ServiceMeterReading, long>(entity => entity.Id);
		public ReferenceCounter ServiceMeterHistoryReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<DozerPushCycle, long> DozerPushCycles { get; } = new IndexedObservableCollection<DozerPushCycle, long>(entity => entity.Id);
		public ReferenceCounter DozerPushCyclesReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<Event, long> Events { get; } = new IndexedObservableCollection<Event, long>(entity => entity.Id);
		public ReferenceCounter EventsReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<TimedStatusRecord, long> TimedStatusHistory { get; } = new IndexedObservableCollection<TimedStatusRecord, long>(entity => entity.Id);
		public ReferenceCounter TimedStatusHistoryReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<PlantManagerCycle, long> PlantManagerCycles { get; } = new IndexedObservableCollection<PlantManagerCycle, long>(entity => entity.Id);
		public ReferenceCounter PlantManagerCyclesReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<ParameterValue, long> ParameterHistory { get; } = new IndexedObservableCollection<ParameterValue, long>(entity => entity.Id);
		public ReferenceCounter ParameterHistoryReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<DefectReport, long> LiveDefectReports { get; } = new IndexedObservableCollection<DefectReport, long>(e => e.Id);
		public ReferenceCounter LiveDefectReportsReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<DefectReport, long> DefectReports { get; } = new IndexedObservableCollection<DefectReport, long>(e => e.Id);
		public ReferenceCounter DefectReportsReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<Event, long> LiveEvents { get; } = new IndexedObservableCollection<Event, long>(e => e.Id);
		public ReferenceCounter LiveEventsReferenceCounter { get; } = new ReferenceCounter();

		/// <summary>
		/// One ParameterValue per device and parameter id pair, added only by
		/// GetLiveParameterOrAddNew; the same objects also sit in that device's ParameterValues
		/// map, and later readings are copied into them rather than replacing them.
		/// </summary>
		public ObservableCollection<ParameterValue> LiveParameters { get; } = new ObservableCollection<ParameterValue>();
		public ReferenceCounter LiveParametersReferenceCounter { get; } = new ReferenceCounter();

		/// <summary>
		/// Distinct parameter ids seen across all devices; the set drops duplicates, so the same id
		/// on two devices is stored once, and ClearDeviceData leaves it intact.
		/// </summary>
		public HashSet<uint> ParameterIds { get; } = new HashSet<uint>();

		public IndexedObservableCollection<VersionEntity, long> Versions { get; } = new IndexedObservableCollection<VersionEntity, long>(entity => entity.Id);
		public ReferenceCounter VersionsReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<PreStartResult, long> PreStartResults { get; } = new IndexedObservableCollection<PreStartResult, long>(entity => entity.Id);
		public ReferenceCounter PreStartResultsReferenceCounter { get; } = new ReferenceCounter();

		public IndexedObservableCollection<MachinePose, long> MachinePoses { get; } = new IndexedObservableCollection<MachinePose, long>(entity => entity.Id);
		public ReferenceCounter MachinePosesReferenceCounter { get; } = new ReferenceCounter();

		/// <summary>
		/// Backs TruckLoadCycles, which every truck-cycle method below reads and writes; the key
		/// selector makes Id the lookup key for TryGetItem.
		/// </summary>
		private readonly IndexedObservableCollection<TruckLoadCycle, long> _truckLoadCycles = new IndexedObservableCollection<TruckLoadCycle, long>(ent => ent.Id);
		public IndexedObservableCollection<TruckLoadCycle, long> TruckLoadCycles => _truckLoadCycles;

		private readonly IndexedObservableCollection<LoaderLoadCycle, long> _loaderLoadCycles = new IndexedObservableCollection<LoaderLoadCycle, long>(ent => ent.Id);
		public IndexedObservableCollection<LoaderLoadCycle, long> LoaderLoadCycles => _loaderLoadCycles;

		/// <summary>
		/// Raises PropertyChanged only when the value really changes; its backing field is declared
		/// further down with the other state.
		/// </summary>
		public bool IsPushDataServiceConnected
		{
			get => _isPushDataServiceConnected;
			set
			{
				if (value == _isPushDataServiceConnected)
					return;

				_isPushDataServiceConnected = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPushDataServiceConnected)));
			}
		}

		private PamsServerSiteSettings _siteSettings;
		/// <summary>
		/// Both this and DashboardSettings raise SiteSettingsChanged rather than PropertyChanged,
		/// so the event alone does not say which of the two was replaced; assigning a value equal
		/// to the current one by == raises nothing.
		/// </summary>
		public PamsServerSiteSettings SiteSettings
		{
			get => _siteSettings;
			set
			{
				if (value == _siteSettings)
					return;

				_siteSettings = value;
				OnSiteSettingsChanged(EventArgs.Empty);
			}
		}

		private DashboardSettings _dashboardSettings;
		public DashboardSettings DashboardSettings
		{
			get => _dashboardSettings;
			set
			{
				if (value == _dashboardSettings)
					return;

				_dashboardSettings = value;
				OnSiteSettingsChanged(EventArgs.Empty);
			}
		}

		private DateTime _lastMasterDataUpdateTime;
		/// <summary>
		/// Set by UpdateMasterData to local wall-clock time on every merge; two merges within the
		/// same clock tick leave it unchanged and raise nothing.
		/// </summary>
		public DateTime LastMasterDataUpdateTime
		{
			get => _lastMasterDataUpdateTime;
			set
			{
				if (value == _lastMasterDataUpdateTime)
					return;

				_lastMasterDataUpdateTime = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LastMasterDataUpdateTime)));
			}
		}

		private bool _isPushDataServiceConnected;

		private SessionToken _serverToken;
		/// <summary>
		/// Compared by reference, so assigning an equal but distinct token still notifies.
		/// ServerTokenChanged fires first, then PropertyChanged for SessionToken and for
		/// UsePermissions, because UsePermissions is computed from the token and has no setter of
		/// its own.
		/// </summary>
		public SessionToken SessionToken
		{
			get => _serverToken;
			set
			{
				if (ReferenceEquals(value, _serverToken))
					return;

				_serverToken = value;
				OnServerTokenChanged(EventArgs.Empty);
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SessionToken)));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UsePermissions)));
			}
		}

		/// <summary>
		/// True only when a token is set and it lists at least one permission; a null token, a null
		/// list or an empty list all give false.
		/// </summary>
		public bool UsePermissions => SessionToken?.UserPermissions?.Any() == true;

		private bool _hasLoaderLoadCycles;
		/// <summary>
		/// Every assignment raises PropertyChanged, even when the value is unchanged;
		/// OnLoaderLoadCycleEntitiesChanged assigns it after every loader-cycle notification.
		/// </summary>
		public bool HasLoaderLoadCycles
		{
			get => _hasLoaderLoadCycles;
			set
			{
				_hasLoaderLoadCycles = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasLoaderLoadCycles)));
			}
		}

		/// <summary>
		/// Entries are matched by reference equality on Tag, so callers must pass the same tag
		/// instance to set and to clear. An existing entry keeps its position in Errors and only
		/// its Error is replaced; since duplicates are never added, SingleOrDefault never finds two
		/// matches.
		/// </summary>
		public void SetError(object tag, Exception error)
		{
			var item = Errors.SingleOrDefault(i => i.Tag == tag);
			if (item == null)
				Errors.Add(new ErrorItem { Tag = tag, Error = error });
			else
				item.Error = error;
		}

		/// <summary>
		/// When no entry has this tag, item is null and Remove(null) simply returns false, so
		/// clearing an unknown tag does nothing.
		/// </summary>
		public void ClearError(object tag)
		{
			var item = Errors.SingleOrDefault(i => i.Tag == tag);
			Errors.Remove(item);
		}

		/// <summary>
		/// Creates and registers an empty DeviceData the first time a device is seen, so callers
		/// never get null; a null device makes Dictionary.TryGetValue throw ArgumentNullException.
		/// Every Update and Remove path goes through here, so even a Remove for a device not yet
		/// seen leaves a new empty entry behind.
		/// </summary>
		public DeviceData GetDeviceData(Device device)
		{
			if (!_deviceData.TryGetValue(device, out var data))
			{
				data = new DeviceData(device);
				_deviceData.Add(device, data);
			}

			return data;
		}

		/// <summary>
		/// Drops every per-device index and the live parameter list, but not the global history
		/// collections or ParameterIds. Because the device maps are gone, the next
		/// GetLiveParameterOrAddNew for any device builds a fresh ParameterValue and raises
		/// NewLiveParameterRequested again.
		/// </summary>
		public void ClearDeviceData()
		{
			_deviceData.Clear();
			LiveParameters.Clear();
		}

		/// <summary>
		/// A known Id copies the incoming fields into the object already held and returns it,
		/// leaving the device index untouched. Only a new Id is added to both the global collection
		/// and its device's set.
		/// </summary>
		private DozerPushCycle UpdateDozerPushCycle(DozerPushCycle entity)
		{
			if (DozerPushCycles.TryGetItem(entity.Id, out var localItem))
			{
				entity.CopyTo(localItem);
				return localItem;
			}

			DozerPushCycles.Add(entity);
			GetDeviceData(entity.Device).TryAddDozerPushCycle(entity);

			return entity;
		}

		/// <summary>
		/// Returns, and reports in one Update event, the objects actually held after the merge.
		/// Example: a batch with Id 5 already present and Id 9 new yields the existing Id-5 object
		/// with copied fields, then the incoming Id-9 object. An empty batch still raises the event
		/// with an empty list.
		/// </summary>
		public List<DozerPushCycle> UpdateDozerPushCycles(IEnumerable<DozerPushCycle> entities)
		{
			var updatedEntities = new List<DozerPushCycle>();

			foreach (var entity in entities)
			{
				updatedEntities.Add(UpdateDozerPushCycle(entity));
			}

			OnDozerPushCycleEntitiesChanged(EntitiesChangedAction.Update, updatedEntities);

			return updatedEntities;
		}

		private void RemoveDozerPushCycle(DozerPushCycle entity)
		{
			DozerPushCycles.Remove(entity);
			GetDeviceData(entity.Device).RemoveDozerPushCycle(entity);
		}

		/// <summary>
		/// Removes each item from the global collection and from its device's set, then raises one
		/// Remove event that lists the items as they were passed in.
		/// </summary>
		public void RemoveDozerPushCycles(IEnumerable<DozerPushCycle> entities)
		{
			foreach (var entity in entities)
			{
				RemoveDozerPushCycle(entity);
			}

			OnDozerPushCycleEntitiesChanged(EntitiesChangedAction.Remove, entities.ToList());
		}

		/// <summary>
		/// The snapshot is taken before Clear so the event can still list every removed item.
		/// Subscribers run while the collections still hold the items, and the per-device sets are
		/// emptied only afterwards.
		/// </summary>
		public void ClearDozerPushCycles()
		{
			var removedLoadCycles = DozerPushCycles.ToList();

			OnDozerPushCycleEntitiesChanged(EntitiesChangedAction.Clear, removedLoadCycles);

			DozerPushCycles.Clear();

			foreach (var item in _deviceData.Values)
			{
				item.ClearDozerPushCycles();
			}
		}

		/// <summary>
		/// The returned list holds the objects kept after the merge: existing instances updated in
		/// place, or the incoming instances when newly inserted.
		/// </summary>
		public List<Event> UpdateEvents(IEnumerable<Event> events)
		{
			var updatedEvents = new List<Event>();

			foreach (var updatedEvent in events)
			{
				updatedEvents.Add(UpdateEvent(updatedEvent));
			}

			OnEventEntitiesChanged(EntitiesChangedAction.Update, updatedEvents);

			return updatedEvents;
		}

		private Event UpdateEvent(Event ent)
		{
			// The end position is indexed on the device for every incoming event, merged or new,
			// while the start position further down is indexed only when the event is inserted.
			var deviceData = GetDeviceData(ent.Device);

			if (ent.EndPosition != null)
			{
				deviceData.TryAddPosition(ent.EndPosition);
			}

			if (Events.TryGetItem(ent.Id, out var e))
			{
				// CopyTo is used only when both objects have the same runtime type. When an Id
				// comes back as a different Event subtype, the held object is dropped from both
				// indexes and the incoming object takes its place below.
				if (ent.GetType().Equals(e.GetType()))
				{
					ent.CopyTo(e);
					return e;
				}
				else
				{
					RemoveEvent(e, deviceData);
				}
			}

			Events.Add(ent);
			deviceData.AddEvent(ent);

			if (ent.StartPosition != null)
			{
				deviceData.TryAddPosition(ent.StartPosition);
			}

			return ent;
		}

		/// <summary>
		/// Each event is removed from the global collection and its device's set before the single
		/// Remove event is raised.
		/// </summary>
		public void RemoveEvents(IEnumerable<Event> events)
		{
			foreach (var e in events)
			{
				RemoveEvent(e);
			}

			OnEventEntitiesChanged(EntitiesChangedAction.Remove, events.ToList());
		}

		/// <summary>
		/// Looks up the device for callers that only have the event; the two-argument form lets
		/// UpdateEvent reuse the DeviceData it already fetched.
		/// </summary>
		private void RemoveEvent(Event ent)
		{
			var deviceData = GetDeviceData(ent.Device);
			RemoveEvent(ent, deviceData);
		}

		private void RemoveEvent(Event ent, DeviceData deviceData)
		{
			Events.Remove(ent);
			deviceData.RemoveEvent(ent);
		}

		/// <summary>
		/// Subscribers get the Clear event while Events and the per-device sets still hold the
		/// items, as with the other Clear methods that notify first.
		/// </summary>
		public void ClearEvents()
		{
			var removedEvents = Events.ToList();
			OnEventEntitiesChanged(EntitiesChangedAction.Clear, removedEvents);

			Events.Clear();

			foreach (var deviceData in _deviceData.Values)
			{
				deviceData.ClearEvents();
			}
		}

		/// <summary>
		/// A truck cycle is indexed under its own device and, when Loader is set, also under the
		/// loader's device. On merge the held object first leaves its current loader's set, because
		/// CopyTo may change Loader, and afterwards joins whichever loader it now names. Example: a
		/// cycle moving from loader L1 to L2 leaves L1's set and joins L2's. The truck device's set
		/// is only written when the Id is new.
		/// </summary>
		private TruckLoadCycle UpdateLoadCycle(TruckLoadCycle ent)
		{
			if (TruckLoadCycles.TryGetItem(ent.Id, out var localEntity))
			{
				if (localEntity.Loader != null)
				{
					GetDeviceData(localEntity.Loader).RemoveLoaderLoadCycle(localEntity);
				}

				// The item is taken out of TruckLoadCycles before CopyTo and put back afterwards,
				// so it is re-added already carrying its copied values.
				TruckLoadCycles.Remove(localEntity);

				ent.CopyTo(localEntity);

				TruckLoadCycles.Add(localEntity);

				if (localEntity.Loader != null)
				{
					GetDeviceData(localEntity.Loader).TryAddLoaderLoadCycle(localEntity);
				}

				return localEntity;
			}

			TruckLoadCycles.Add(ent);
			GetDeviceData(ent.Device).TryAddTruckLoadCycle(ent);

			if (ent.Loader != null)
			{
				GetDeviceData(ent.Loader).TryAddLoaderLoadCycle(ent);
			}

			return ent;
		}

		public List<TruckLoadCycle> UpdateTruckLoadCycles(IEnumerable<TruckLoadCycle> loadCycles)
		{
			var updatedLoadCycles = new List<TruckLoadCycle>();

			foreach (var entity in loadCycles)
			{
				updatedLoadCycles.Add(UpdateLoadCycle(entity));
			}

			OnLoadCycleEntitiesChanged(EntitiesChangedAction.Update, updatedLoadCycles);

			return updatedLoadCycles;
		}

		/// <summary>
		/// Uses the Loader value on the object passed in to find which loader's set to remove it
		/// from.
		/// </summary>
		private void RemoveTruckLoadCycle(TruckLoadCycle loadCycle)
		{
			TruckLoadCycles.Remove(loadCycle);
			GetDeviceData(loadCycle.Device).RemoveTruckLoadCycle(loadCycle);

			if (loadCycle.Loader != null)
			{
				GetDeviceData(loadCycle.Loader).RemoveLoaderLoadCycle(loadCycle);
			}
		}

		public void RemoveTruckLoadCycles(IEnumerable<TruckLoadCycle> loadCycles)
		{
			foreach (var entity in loadCycles)
			{
				RemoveTruckLoadCycle(entity);
			}

			OnLoadCycleEntitiesChanged(EntitiesChangedAction.Remove, loadCycles.ToList());
		}

		/// <summary>
		/// Every device's load-cycle set is emptied, covering both the truck side and the loader
		/// side that UpdateLoadCycle filled.
		/// </summary>
		public void ClearTruckLoadCycles()
		{
			var removedLoadCycles = TruckLoadCycles.ToList();

			OnLoadCycleEntitiesChanged(EntitiesChangedAction.Clear, removedLoadCycles);

			TruckLoadCycles.Clear();

			foreach (var item in _deviceData.Values)
			{
				item.ClearLoadCycles();
			}
		}

		/// <summary>
		/// Loader-side cycles go into a device set separate from the truck cycles that name the
		/// same machine as Loader. On merge the held cycle is taken out, overwritten, has each
		/// incoming pass merged into LoaderLoadPasses by CopyOrAddEntity, and is put back; the
		/// device set is written only when the Id is new.
		/// </summary>
		private LoaderLoadCycle UpdateLoaderLoadCycle(LoaderLoadCycle ent)
		{
			if (LoaderLoadCycles.TryGetItem(ent.Id, out var localEntity))
			{
				LoaderLoadCycles.Remove(localEntity);

				ent.CopyTo(localEntity);

				foreach (var loaderLoadPass in ent.LoaderLoadPasses)
				{
					localEntity.LoaderLoadPasses.CopyOrAddEntity(loaderLoadPass);
				}

				LoaderLoadCycles.Add(localEntity);

				return localEntity;
			}

			LoaderLoadCycles.Add(ent);
			GetDeviceData(ent.Device).TryAddLoaderGenLoadCycle(ent);

			return ent;
		}

		/// <summary>
		/// After the Update event is raised, HasLoaderLoadCycles is recomputed from the
		/// collection's count.
		/// </summary>
		public List<LoaderLoadCycle> UpdateLoaderLoadCycles(IEnumerable<LoaderLoadCycle> loadCycles)
		{
			var updatedLoadCycles = new List<LoaderLoadCycle>();

			foreach (var entity in loadCycles)
			{
				updatedLoadCycles.Add(UpdateLoaderLoadCycle(entity));
			}

			OnLoaderLoadCycleEntitiesChanged(EntitiesChangedAction.Update, updatedLoadCycles);

			return updatedLoadCycles;
		}

		private void RemoveLoaderLoadCycle(LoaderLoadCycle loadCycle)
		{
			LoaderLoadCycles.Remove(loadCycle);
			GetDeviceData(loadCycle.Device).RemoveLoaderGenLoadCycle(loadCycle);
		}

		public void RemoveLoaderLoadCycles(IEnumerable<LoaderLoadCycle> loadCycles)
		{
			foreach (var entity in loadCycles)
			{
				RemoveLoaderLoadCycle(entity);
			}

			OnLoaderLoadCycleEntitiesChanged(EntitiesChangedAction.Remove, loadCycles.ToList());
		}

		public void ClearLoaderLoadCycles()
		{
			var removedLoadCycles = LoaderLoadCycles.ToList();

			OnLoaderLoadCycleEntitiesChanged(EntitiesChangedAction.Clear, removedLoadCycles);

			LoaderLoadCycles.Clear();

			foreach (var item in _deviceData.Values)
			{
				item.ClearLoaderGenLoadCycles();
			}
		}

		/// <summary>
		/// Only a change of UtcStart moves the record within its device's set. The removal happens
		/// while localEntity still carries the old UtcStart, CopyTo then applies the new one, and
		/// the record is added back. Example: a record held with start t1 and updated to t2 is
		/// removed as t1 and re-added as t2; an update that changes only other fields is copied in
		/// place.
		/// </summary>
		private TimedStatusRecord UpdateTimedStatusRecord(TimedStatusRecord ent)
		{
			if (TimedStatusHistory.TryGetItem(ent.Id, out var localEntity))
			{
				var updateUtcStart = ent.UtcStart != localEntity.UtcStart;
				// The owning device is taken from the held record and fetched only when the start
				// time changes.
				var ownerData = updateUtcStart ? GetDeviceData(localEntity.Device) : null;

				if (updateUtcStart)
				{
					ownerData.RemoveTimedStatusRecord(localEntity);
				}

				ent.CopyTo(localEntity);

				if (updateUtcStart)
				{
					ownerData.AddTimedStatusRecord(localEntity);
				}

				return localEntity;
			}

			TimedStatusHistory.Add(ent);
			GetDeviceData(ent.Device).AddTimedStatusRecord(ent);

			return ent;
		}

		public List<TimedStatusRecord> UpdateTimedStatusRecords(IEnumerable<TimedStatusRecord> entities)
		{
			var updatedEntities = new List<TimedStatusRecord>();

			foreach (var entity in entities)
			{
				updatedEntities.Add(UpdateTimedStatusRecord(entity));
			}

			OnTimedStatusHistoryChanged(EntitiesChangedAction.Update, updatedEntities);

			return updatedEntities;
		}

		private void RemoveTimedStatusRecord(TimedStatusRecord record)
		{
			TimedStatusHistory.Remove(record);
			GetDeviceData(record.Device).RemoveTimedStatusRecord(record);
		}

		public void RemoveTimedStatusRecords(IEnumerable<TimedStatusRecord> entities)
		{
			foreach (var entity in entities)
			{
				RemoveTimedStatusRecord(entity);
			}

			OnTimedStatusHistoryChanged(EntitiesChangedAction.Remove, entities.ToList());
		}

		/// <summary>
		/// Notifies with the snapshot before the global and per-device record sets are emptied.
		/// </summary>
		public void ClearTimedStatusRecords()
		{
			var removedEntities = TimedStatusHistory.ToList();

			OnTimedStatusHistoryChanged(EntitiesChangedAction.Clear, removedEntities);

			TimedStatusHistory.Clear();

			foreach (var item in _deviceData.Values)
			{
				item.ClearTimedStatusRecords();
			}
		}

		/// <summary>
		/// Positions also arrive through UpdateEvent, which indexes an event's start and end
		/// positions on the device without adding them to PositionHistory.
		/// </summary>
		private GpsPosition UpdatePosition(GpsPosition ent)
		{
			if (PositionHistory.TryGetItem(ent.Id, out var localEntity))
			{
				ent.CopyTo(localEntity);
				return localEntity;
			}

			PositionHistory.Add(ent);
			GetDeviceData(ent.Device).TryAddPosition(ent);

			return ent;
		}

		/// <summary>
		/// Returns the held objects in input order, one per incoming position, including duplicates
		/// when an Id repeats in the batch.
		/// </summary>
		public List<GpsPosition> UpdatePositions(IEnumerable<GpsPosition> positions)
		{
			var updatedPositions = new List<GpsPosition>();

			foreach (var position in positions)
			{
				updatedPositions.Add(UpdatePosition(position));
			}

			OnPositionHistoryChanged(EntitiesChangedAction.Update, updatedPositions);

			return updatedPositions;
		}

		private void RemovePosition(GpsPosition ent)
		{
			PositionHistory.Remove(ent);
			GetDeviceData(ent.Device).RemovePosition(ent);
		}

		public void RemovePositions(IEnumerable<GpsPosition> positions)
		{
			foreach (var ent in positions)
			{
				RemovePosition(ent);
			}

			OnPositionHistoryChanged(EntitiesChangedAction.Remove, positions.ToList());
		}

		/// <summary>
		/// Empties only PositionHistory and the device sets; events keep their StartPosition and
		/// EndPosition references.
		/// </summary>
		public void ClearPositions()
		{
			var removedPositions = PositionHistory.ToList();

			OnPositionHistoryChanged(EntitiesChangedAction.Clear, removedPositions);

			PositionHistory.Clear();

			foreach (var deviceInformation in _deviceData.Values)
			{
				deviceInformation.ClearPositions();
			}
		}

		/// <summary>
		/// Merges by Id; only a new reading is added to its device's set, while a known Id is
		/// copied into the held object.
		/// </summary>
		private ServiceMeterReading UpdateServiceMeterReading(ServiceMeterReading ent)
		{
			if (ServiceMeterHistory.TryGetItem(ent.Id, out var localEntity))
			{
				ent.CopyTo(localEntity);
				return localEntity;
			}

			ServiceMeterHistory.Add(ent);
			GetDeviceData(ent.Device).TryAddServiceMeterReading(ent);

			return ent;
		}

		public List<ServiceMeterReading> UpdateServiceMeterReadings(IEnumerable<ServiceMeterReading> entities)
		{
			var updatedEntities = new List<ServiceMeterReading>();

			foreach (var entity in entities)
			{
				updatedEntities.Add(UpdateServiceMeterReading(entity));
			}

			OnServiceMeterHistoryChanged(EntitiesChangedAction.Update, updatedEntities);

			return updatedEntities;
		}

		private void RemoveServiceMeterReading(ServiceMeterReading ent)
		{
			ServiceMeterHistory.Remove(ent);
			GetDeviceData(ent.Device).RemoveServiceMeterReading(ent);
		}

		public void RemoveServiceMeterReadings(IEnumerable<ServiceMeterReading> entities)
		{
			foreach (var ent in entities)
			{
				RemoveServiceMeterReading(ent);
			}

			OnServiceMeterHistoryChanged(EntitiesChangedAction.Remove, entities.ToList());
		}

		public void ClearServiceMeterReadings()
		{
			var removedServiceMeters = ServiceMeterHistory.ToList();

			OnServiceMeterHistoryChanged(EntitiesChangedAction.Clear, removedServiceMeters);

			ServiceMeterHistory.Clear();

			foreach (var deviceInformation in _deviceData.Values)
			{
				deviceInformation.ClearServiceMeterReadings();
			}
		}

		/// <summary>
		/// Historical values are keyed by Id here; the live values in LiveParameters are different
		/// objects keyed by device and parameter id, so this path never touches them.
		/// </summary>
		private ParameterValue UpdateParameterValue(ParameterValue ent)
		{
			if (ParameterHistory.TryGetItem(ent.Id, out var localEntity))
			{
				ent.CopyTo(localEntity);
				return localEntity;
			}

			ParameterHistory.Add(ent);
			GetDeviceData(ent.Device).TryAddParameterValue(ent);

			return ent;
		}

		public List<ParameterValue> UpdateParameterValues(IEnumerable<ParameterValue> parameters)
		{
			var updatedParameters = new List<ParameterValue>();

			foreach (var parameter in parameters)
			{
				updatedParameters.Add(UpdateParameterValue(parameter));
			}

			OnParameterHistoryChanged(EntitiesChangedAction.Update, updatedParameters);

			return updatedParameters;
		}

		private void RemoveParameterValue(ParameterValue ent)
		{
			ParameterHistory.Remove(ent);
			GetDeviceData(ent.Device).RemoveParameterValue(ent);
		}

		public void RemoveParameterValues(IEnumerable<ParameterValue> parameters)
		{
			foreach (var parameter in parameters)
			{
				RemoveParameterValue(parameter);
			}

			OnParameterHistoryChanged(EntitiesChangedAction.Remove, parameters.ToList());
		}

		/// <summary>
		/// The device parameter-value sets are emptied after the Clear event; the live
		/// ParameterValues maps are left to ClearDeviceData.
		/// </summary>
		public void ClearParameterValues()
		{
			var removedParameterValues = ParameterHistory.ToList();

			OnParameterHistoryChanged(EntitiesChangedAction.Clear, removedParameterValues);

			ParameterHistory.Clear();

			foreach (var deviceInformation in _deviceData.Values)
			{
				deviceInformation.ClearParameterValues();
			}
		}

		/// <summary>
		/// Active defect reports are held only globally; unlike the machine data above they are
		/// never indexed per device.
		/// </summary>
		private DefectReport UpdateActiveDefectReport(DefectReport ent)
		{
			if (LiveDefectReports.TryGetItem(ent.Id, out var localEntity))
			{
				ent.CopyTo(localEntity);
				return localEntity;
			}

			LiveDefectReports.Add(ent);

			return ent;
		}

		public List<DefectReport> UpdateActiveDefectReports(IEnumerable<DefectReport> defects)
		{
			var updatedParameters = new List<DefectReport>();

			foreach (var defect in defects)
			{
				updatedParameters.Add(UpdateActiveDefectReport(defect));
			}

			OnActiveDefectReportsChanged(EntitiesChangedAction.Update, updatedParameters);

			return updatedParameters;
		}

		private void RemoveActiveDefectReport(DefectReport ent)
		{
			LiveDefectReports.Remove(ent);
		}

		public void RemoveActiveDefectReports(IEnumerable<DefectReport> defects)
		{
			foreach (var defect in defects)
			{
				RemoveActiveDefectReport(defect);
			}

			OnActiveDefectReportsChanged(EntitiesChangedAction.Remove, defects.ToList());
		}

		public void ClearActiveDefectReports()
		{
			var removedValues = LiveDefectReports.ToList();

			OnActiveDefectReportsChanged(EntitiesChangedAction.Clear, removedValues);

			LiveDefectReports.Clear();
		}

		/// <summary>
		/// Kept apart from LiveDefectReports, so the same Id may sit in both collections as two
		/// different objects, each merged on its own.
		/// </summary>
		private DefectReport UpdateDefectReport(DefectReport ent)
		{
			if (DefectReports.TryGetItem(ent.Id, out var localEntity))
			{
				ent.CopyTo(localEntity);
				return localEntity;
			}

			DefectReports.Add(ent);

			return ent;
		}

		public List<DefectReport> UpdateDefectReports(IEnumerable<DefectReport> defects)
		{
			var updatedParameters = new List<DefectReport>();

			foreach (var defect in defects)
			{
				updatedParameters.Add(UpdateDefectReport(defect));
			}

			OnDefectReportsChanged(EntitiesChangedAction.Update, updatedParameters);

			return updatedParameters;
		}

		private void RemoveDefectReport(DefectReport ent)
		{
			DefectReports.Remove(ent);
		}

		public void RemoveDefectReports(IEnumerable<DefectReport> defects)
		{
			foreach (var defect in defects)
			{
				RemoveDefectReport(defect);
			}

			OnDefectReportsChanged(EntitiesChangedAction.Remove, defects.ToList());
		}

		public void ClearDefectReports()
		{
			var removedValues = DefectReports.ToList();

			OnDefectReportsChanged(EntitiesChangedAction.Clear, removedValues);

			DefectReports.Clear();
		}

		/// <summary>
		/// entities.Count() sizes the list up front, and the loop then enumerates the sequence a
		/// second time.
		/// </summary>
		public List<PreStartResult> UpdatePreStartResults(IEnumerable<PreStartResult> entities)
		{
			var updatedItems = new List<PreStartResult>(entities.Count());

			foreach (var item in entities)
			{
				updatedItems.Add(UpdatePreStartResult(item));
			}

			OnPreStartResultsChanged(EntitiesChangedAction.Update, updatedItems);

			return updatedItems;
		}

		private PreStartResult UpdatePreStartResult(PreStartResult entity)
		{
			if (PreStartResults.TryGetItem(entity.Id, out var localItem))
			{
				entity.CopyTo(localItem);
				return localItem;
			}

			PreStartResults.Add(entity);
			GetDeviceData(entity.Device).TryAddPreStartResult(entity);

			return entity;
		}

		public void RemovePreStartResults(IEnumerable<PreStartResult> entities)
		{
			foreach (var item in entities)
			{
				RemovePreStartResult(item);
			}

			OnPreStartResultsChanged(EntitiesChangedAction.Remove, entities.ToList());
		}

		private void RemovePreStartResult(PreStartResult entity)
		{
			PreStartResults.Remove(entity);
			GetDeviceData(entity.Device).RemovePreStartResult(entity);
		}

		/// <summary>
		/// Unlike most Clear methods here, the collections are emptied first and the Clear event is
		/// raised afterwards, so subscribers see empty collections while handling it.
		/// </summary>
		public void ClearPreStartResults()
		{
			var removedPreStartResults = PreStartResults.ToList();

			PreStartResults.Clear();

			foreach (var item in _deviceData.Values)
			{
				item.ClearPreStartResults();
			}

			OnPreStartResultsChanged(EntitiesChangedAction.Clear, removedPreStartResults);
		}

		/// <summary>
		/// CopyOrAddEntity is used directly with no device index; its result for each incoming pose
		/// is what is returned and reported.
		/// </summary>
		public List<MachinePose> UpdateMachinePoses(IEnumerable<MachinePose> entities)
		{
			var updatedEntities = entities.Select(ent => MachinePoses.CopyOrAddEntity(ent)).ToList();

			OnMachinePosesChanged(EntitiesChangedAction.Update, updatedEntities);

			return updatedEntities;
		}

		/// <summary>
		/// The input is materialized once, and that same list drives both the removals and the
		/// event.
		/// </summary>
		public void RemoveMachinePoses(IEnumerable<MachinePose> entities)
		{
			var removedEntities = entities.ToList();

			removedEntities.ForEach(ent => MachinePoses.Remove(ent));

			OnMachinePosesChanged(EntitiesChangedAction.Remove, removedEntities);
		}

		/// <summary>
		/// Like ClearPreStartResults, this notifies only after the collection is already empty.
		/// </summary>
		public void ClearMachinePoses()
		{
			var removedEntities = MachinePoses.ToList();
			MachinePoses.Clear();

			OnMachinePosesChanged(EntitiesChangedAction.Clear, removedEntities);
		}

		/// <summary>
		/// Plant manager cycles are merged through CopyOrAddEntity alone and never indexed per
		/// device.
		/// </summary>
		public List<PlantManagerCycle> UpdatePlantManagerCycles(IEnumerable<PlantManagerCycle> entities)
		{
			var updatedEntities = new List<PlantManagerCycle>(entities.Count());

			foreach (var entity in entities)
			{
				updatedEntities.Add(PlantManagerCycles.CopyOrAddEntity(entity));
			}

			OnPlantManagerCycleEntitiesChanged(EntitiesChangedAction.Update, updatedEntities);

			return updatedEntities;
		}

		public void RemovePlantManagerCycles(IEnumerable<PlantManagerCycle> entities)
		{
			foreach (var entity in entities)
			{
				PlantManagerCycles.Remove(entity);
			}

			OnPlantManagerCycleEntitiesChanged(EntitiesChangedAction.Remove, entities.ToList());
		}

		/// <summary>
		/// Raises the Clear event before emptying the collection and also hands the snapshot back
		/// to the caller.
		/// </summary>
		public List<PlantManagerCycle> ClearPlantManagerCycles()
		{
			var removedCycles = PlantManagerCycles.ToList();
			OnPlantManagerCycleEntitiesChanged(EntitiesChangedAction.Clear, removedCycles);
			PlantManagerCycles.Clear();
			return removedCycles;
		}

		/// <summary>
		/// MasterData.Update merges the received set into the held MasterData, and its result, not
		/// the received object, is what the Update event carries; the caller gets back the object
		/// it passed in.
		/// </summary>
		public MasterData UpdateMasterData(MasterData receivedMasterData)
		{
			var updatedSet = MasterData.Update(receivedMasterData);

			LastMasterDataUpdateTime = DateTime.Now;

			OnMasterDataChanged(EntitiesChangedAction.Update, updatedSet);

			return receivedMasterData;
		}

		/// <summary>
		/// The held master data is copied into a fresh instance first, so the Clear event carries
		/// the content as it was, unaffected by the Clear that follows.
		/// </summary>
		public void ClearMasterData()
		{
			var removedMasterData = new MasterData();

			MasterData.CopyTo(removedMasterData);

			OnMasterDataChanged(EntitiesChangedAction.Clear, removedMasterData);

			MasterData.Clear();
		}

        private void OnSiteSettingsChanged(EventArgs e)
        {
            SiteSettingsChanged?.Invoke(this, e);
        }

		private void OnServerTokenChanged(EventArgs e)
		{
			ServerTokenChanged?.Invoke(this, e);
		}

		private void OnNewLiveParameterRequested(NewLiveParameterRequestedEventArgs e)
		{
			NewLiveParameterRequested?.Invoke(this, e);
		}

		/// <summary>
		/// Live values are matched by device and parameter id, not by Id, and copied into the one
		/// held object for that pair. Example: two readings for parameter 12 on one device in the
		/// same batch both copy into the same object, which then appears twice in the returned list
		/// holding the second reading's values.
		/// </summary>
		public List<ParameterValue> UpdateLiveParameterValues(IEnumerable<ParameterValue> entities)
		{
			var updatedValues = new List<ParameterValue>();

			foreach (var entity in entities)
			{
				var parameterValue = GetLiveParameterOrAddNew(entity.Device, entity.ParameterId);
				entity.CopyTo(parameterValue);
				updatedValues.Add(parameterValue);
			}

			OnLiveParameterValuesChanged(EntitiesChangedAction.Update, updatedValues);

			return updatedValues;
		}

		/// <summary>
		/// The first request for a device and parameter pair creates a ParameterValue with a null
		/// Value, registers it in the device map, LiveParameters and ParameterIds, and raises
		/// NewLiveParameterRequested; later requests return the same object and raise nothing.
		/// Example: parameter 7 on device A and then on device B gives two objects and two events,
		/// but ParameterIds gains only one entry.
		/// </summary>
		public ParameterValue GetLiveParameterOrAddNew(Device device, uint parameterId)
		{
			var values = GetDeviceData(device).ParameterValues;

			if (!values.TryGetValue(parameterId, out var liveParameter))
			{
				liveParameter = new ParameterValue { Device = device, ParameterId = parameterId, Value = null };
				values.Add(parameterId, liveParameter);
				LiveParameters.Add(liveParameter);

				ParameterIds.Add(parameterId);
				OnNewLiveParameterRequested(new NewLiveParameterRequestedEventArgs(device, parameterId));
			}

			return liveParameter;
		}

		/// <summary>
		/// Each On...Changed helper wraps the batch in event args with this as source and invokes
		/// its event only when someone has subscribed.
		/// </summary>
		private void OnDozerPushCycleEntitiesChanged(EntitiesChangedAction action, IList<DozerPushCycle> events)
		{
			var e = new EntitiesChangedEventArgs<DozerPushCycle>(this, action, events);
			DozerPushCycleEntitiesChanged?.Invoke(this, e);
		}

		private void OnEventEntitiesChanged(EntitiesChangedAction action, IList<Event> events)
		{
			var e = new EntitiesChangedEventArgs<Event>(this, action, events);
			EventEntitiesChanged?.Invoke(this, e);
		}

        private void OnLoadCycleEntitiesChanged(EntitiesChangedAction action, IList<TruckLoadCycle> loadCycles)
        {
            var e = new EntitiesChangedEventArgs<TruckLoadCycle>(this, action, loadCycles);
            LoadCycleEntitiesChanged?.Invoke(this, e);
        }

        private void OnLoaderLoadCycleEntitiesChanged(EntitiesChangedAction action, IList<LoaderLoadCycle> loadCycles)
        {
            var e = new EntitiesChangedEventArgs<LoaderLoadCycle>(this, action, loadCycles);
            LoaderLoadCycleEntitiesChanged?.Invoke(this, e);

            // Recomputed from the count at the moment the notification is raised, after
            // subscribers have run; a Clear always gives false.
            HasLoaderLoadCycles = action != EntitiesChangedAction.Clear && LoaderLoadCycles.Count > 0;
        }

        private void OnParameterHistoryChanged(EntitiesChangedAction action, IList<ParameterValue> parameters)
        {
            var e = new EntitiesChangedEventArgs<ParameterValue>(this, action, parameters);
            ParameterHistoryChanged?.Invoke(this, e);
        }

        private void OnServiceMeterHistoryChanged(EntitiesChangedAction action, IList<ServiceMeterReading> entities)
        {
            var e = new EntitiesChangedEventArgs<ServiceMeterReading>(this, action, entities);
            ServiceMeterHistoryChanged?.Invoke(this, e);
        }

		private void OnPlantManagerCycleEntitiesChanged(EntitiesChangedAction action, IList<PlantManagerCycle> entities)
		{
			var e = new EntitiesChangedEventArgs<PlantManagerCycle>(this, action, entities);
			PlantManagerCycleEntitiesChanged?.Invoke(this, e);
		}

        private void OnPositionHistoryChanged(EntitiesChangedAction action, IList<GpsPosition> positions)
        {
            var e = new EntitiesChangedEventArgs<GpsPosition>(this, action, positions);
            PositionHistoryChanged?.Invoke(this, e);
        }

		private void OnTimedStatusHistoryChanged(EntitiesChangedAction action, IList<TimedStatusRecord> entities)
		{
			var e = new EntitiesChangedEventArgs<TimedStatusRecord>(this, action, entities);
			TimedStatusHistoryChanged?.Invoke(this, e);
		}

		private void OnActiveDefectReportsChanged(EntitiesChangedAction action, IList<DefectReport> defects)
		{
			var e = new EntitiesChangedEventArgs<DefectReport>(this, action, defects);
			ActiveDefectReportsChanged?.Invoke(this, e);
		}

		private void OnDefectReportsChanged(EntitiesChangedAction action, IList<DefectReport> defects)
		{
			var e = new EntitiesChangedEventArgs<DefectReport>(this, action, defects);
			DefectReportsChanged?.Invoke(this, e);
		}

		private void OnPreStartResultsChanged(EntitiesChangedAction action, IList<PreStartResult> entities)
		{
			var e = new EntitiesChangedEventArgs<PreStartResult>(this, action, entities);
			PreStartResultsChanged?.Invoke(this, e);
		}

		private void OnMachinePosesChanged(EntitiesChangedAction action, IList<MachinePose> entities)
		{
			var e = new EntitiesChangedEventArgs<MachinePose>(this, action, entities);
			MachinePosesChanged?.Invoke(this, e);
		}

		private void OnMasterDataChanged(EntitiesChangedAction action, MasterData masterData)
		{
			var e = new MasterDataChangedEventArgs(this, action, masterData);
			MasterDataChanged?.Invoke(this, e);
		}

		private void OnLiveParameterValuesChanged(EntitiesChangedAction action, IList<ParameterValue> entities)
		{
			var e = new EntitiesChangedEventArgs<ParameterValue>(this, action, entities);
			LiveParameterValuesChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Raised by both the SiteSettings and DashboardSettings setters.
		/// </summary>
		public event EventHandler SiteSettingsChanged;

		public event EventHandler ServerTokenChanged;
		public event MasterDataChangedEventHandler MasterDataChanged;
		public event EntitiesChangedEventHandler<ParameterValue> LiveParameterValuesChanged;

		public event EntitiesChangedEventHandler<DefectReport> ActiveDefectReportsChanged;

		public event EntitiesChangedEventHandler<DozerPushCycle> DozerPushCycleEntitiesChanged;
		public event EntitiesChangedEventHandler<Event> EventEntitiesChanged;
        public event EntitiesChangedEventHandler<TruckLoadCycle> LoadCycleEntitiesChanged;
        public event EntitiesChangedEventHandler<LoaderLoadCycle> LoaderLoadCycleEntitiesChanged;
        public event EntitiesChangedEventHandler<ParameterValue> ParameterHistoryChanged;
		public event EntitiesChangedEventHandler<ServiceMeterReading> ServiceMeterHistoryChanged;
		public event EntitiesChangedEventHandler<PlantManagerCycle> PlantManagerCycleEntitiesChanged;
        public event EntitiesChangedEventHandler<GpsPosition> PositionHistoryChanged;
		public event EntitiesChangedEventHandler<TimedStatusRecord> TimedStatusHistoryChanged;

		public event EntitiesChangedEventHandler<DefectReport> DefectReportsChanged;

		public event EntitiesChangedEventHandler<PreStartResult> PreStartResultsChanged;

		public event EntitiesChangedEventHandler<MachinePose> MachinePosesChanged;

		/// <summary>
		/// Raised only when GetLiveParameterOrAddNew creates a new device and parameter pair, after
		/// the new object is already in LiveParameters and ParameterIds.
		/// </summary>
		public event NewLiveParameterRequestedEventHandler NewLiveParameterRequested;

		/// <summary>
		/// Raised by IsPushDataServiceConnected, LastMasterDataUpdateTime, SessionToken (together
		/// with UsePermissions) and HasLoaderLoadCycles; the settings properties use
		/// SiteSettingsChanged instead.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
