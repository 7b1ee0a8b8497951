/*
 * Shows the truck load cycles held by the server root in a grouped, sorted grid and offers
 * commands to add, bulk-edit, enable, disable and CSV-export the selected cycles, along with
 * summary figures such as the error count and data quality. Every change takes the same path:
 * build DTOs, commit them through the data service, and only on success apply the change to the
 * local entities, hand them to the server root and clear the selection. Selection is held in the
 * entities' IsSelected flags, so command availability is checked again against the shared
 * collection whenever the view reports a selection change. ViewLoaded and ViewUnloaded must be
 * called in pairs, because they attach and detach event handlers and the load-cycle reference
 * count. ViewLoaded also stores the owner window, which the dialogs and the window dimming use.
 * Summary recomputation is queued on the dispatcher, so a burst of change events triggers a single
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.LoadManager.Properties;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Win32;
using Xceed.Wpf.DataGrid;
using TruckLoadCycle = valtaZo.Sylar.Modules.PAMS.Server.TruckLoadCycle;
using Device = valtaZo.Sylar.Modules.PAMS.Server.Device;
using Material = valtaZo.Sylar.Modules.PAMS.Server.Material;
using Geofence = valtaZo.Sylar.Modules.PAMS.Server.Geofence;
using LoadGroup = valtaZo.Sylar.Modules.PAMS.Server.LoadGroup;
using LoadGroupII = valtaZo.Sylar.Modules.PAMS.Server.LoadGroupII;
using TruckLoadCycleDto = valtaZo.PAMS.DataAccess.TruckLoadCycle;
using GnssPositionDto = valtaZo.PAMS.DataAccess.GnssPosition;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	public class LoadCycleHistoryEditorViewModel : AuthenticationViewModelBase
	{
		public LoadCycleHistoryEditorViewModel(IEventAggregator eventAggregator, IDataService pamsDataService,
			ITimeSpanService timeSpanService, Root root, ServerRoot serverRoot)
			: base(pamsDataService, serverRoot, AccessCode.ShowLoadCycleEditor)
		{
			_eventAggregator = eventAggregator;
			_pamsDataService = pamsDataService;
			_timeSpanService = timeSpanService;
			_root = root;
			_serverRoot = serverRoot;
			// The grid view wraps the server root's own collection rather than a copy, so grouping
			// and sorting here are views over the same entities the commands modify.
			_loadCycleCollectionView = new DataGridCollectionView(_serverRoot.TruckLoadCycles);

			// Registers grid properties that read through nested paths; the grouping names set
			// just below are among them.
			UpdateItemProperties();

			AddCommand = new DelegateCommand(ExecuteAdd);
			EditCommand = new DelegateCommand(ExecuteEdit, CanExecuteEdit);
			EnableCommand = new DelegateCommand(ExecuteEnable, CanExecuteEnable);
			DisableCommand = new DelegateCommand(ExecuteDisable, CanExecuteDisable);
			// The toggle command acts on the row passed as its parameter, not on the selection,
			// and is unavailable for a null row.
			DisableToggleCommand = new DelegateCommand<TruckLoadCycle>(ToggleDisable, loadCycle => loadCycle != null);
			ExportToCsvCommand = new DelegateCommand(ExecuteExportToCsv, CanExecuteExportToCsv);
			SetGroupByPropertyNameCommand = new DelegateCommand<string>(value => { GroupByPropertyName = value; });

			// A stored grouping outside the accepted set, including null, falls back to grouping
			// by device name.
			if (IsGroupByPropertyValid(Settings.Default.LoadCycleHistoryEditorGroupByPropertyName))
			{
				GroupByPropertyName = Settings.Default.LoadCycleHistoryEditorGroupByPropertyName;
			}
			else
			{
				GroupByPropertyName = nameof(TruckLoadCycle.DeviceName);
			}

			// This is added after the grouping is set, because the GroupByPropertyName setter
			// clears every sort description. For example, a stored DeviceName grouping ends up
			// sorted by DeviceName, then by UtcLoad. A stored empty grouping equals the initial
			// empty getter value, so the setter does nothing and UtcLoad is the only sort.
			LoadCycles.SortDescriptions.Add(new SortDescription(nameof(TruckLoadCycle.UtcLoad), ListSortDirection.Ascending));
		}

		/// <summary>
		/// Appends an ascending sort on the current grouping property, or on UtcLoad when there is
		/// no grouping. It does not clear existing sort descriptions, so repeated calls stack more
		/// entries.
		/// </summary>
		internal void ResetGroupBySorting()
		{
			string propertyName = string.IsNullOrEmpty(GroupByPropertyName) ? nameof(TruckLoadCycle.UtcLoad)
				: GroupByPropertyName;
			_loadCycleCollectionView.SortDescriptions.Add(new SortDescription(propertyName, ListSortDirection.Ascending));
		}

		/// <summary>
		/// Must run before any command that opens a dialog or dims the window, since those use the
		/// stored window. The reference-count increment here is undone in ViewUnloaded.
		/// </summary>
		public void ViewLoaded(Window window)
		{
			_window = window;
			RegisterEventHandlers();
			_serverRoot.LoadCycleReferenceCounter.Increment(this);
			// Handlers were not attached before this point, so the summary is brought up to date
			// once here.
			UpdateSummaryProperties();
		}

		public void ViewUnloaded()
		{
			UnregisterEventHandlers();
			_serverRoot.LoadCycleReferenceCounter.Decrement(this);
		}

		/// <summary>
		/// Called by the view after the grid selection changes. The can-execute checks read
		/// IsSelected flags on the entities, so they have to be re-evaluated explicitly.
		/// </summary>
		public void SelectionChanged()
		{
			EditCommand.RaiseCanExecuteChanged();
			EnableCommand.RaiseCanExecuteChanged();
			DisableCommand.RaiseCanExecuteChanged();
			ExportToCsvCommand.RaiseCanExecuteChanged();
		}

		private void RegisterEventHandlers()
		{
			_timeSpanService.Changed += _timeSpanService_Changed;
			_serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
		}

		private void UnregisterEventHandlers()
		{
			_timeSpanService.Changed -= _timeSpanService_Changed;
			_serverRoot.LoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;
		}

		/// <summary>
		/// Hands the grid's selected rows to SelectionHelper together with the full collection,
		/// then stores the count. Every item must be a TruckLoadCycle, or the cast throws while
		/// enumerating.
		/// </summary>
		public void Select(IList<object> selectedEvents)
		{
			SelectionHelper.Select(selectedEvents.Cast<TruckLoadCycle>(), _serverRoot.TruckLoadCycles);
			NumberOfSelectedLoadCycles = selectedEvents.Count;
		}

		/// <summary>
		/// Switching to past mode first pins the selected date and shift to the current ones; only
		/// then is the replay time set, so it takes effect in past mode.
		/// </summary>
		private void SetTime(DateTime utcTime)
		{
			if (_root.TimeMode != TimeMode.Past)
			{
				_timeSpanService.SelectedUtcDate = _timeSpanService.GetCurrentUtcDate();
				_timeSpanService.SelectedShift = _timeSpanService.TryGetCurrentShift();
				_root.TimeMode = TimeMode.Past;
			}
			_root.UtcReplayTime = utcTime;
		}

		private void ShowErrorDialog(string message)
		{
			MessageBox.Show(_window, message, "iControl error", MessageBoxButton.OK, MessageBoxImage.Error);
		}

		/// <summary>
		/// Error count and data quality consider only enabled cycles. For example, 10 enabled
		/// cycles with 2 carrying an error text give (10 - 2) / 10 = 0.8; with no enabled cycles
		/// the quality is 1. The computed properties that have no setter are announced at the end.
		/// </summary>
		private void DoUpdateSummaryProperties()
		{
			IEnumerable<TruckLoadCycle> enabledCycles = _serverRoot.TruckLoadCycles.Where(lc => lc.IsEnabled);
			NumberOfLoadCyclesWithErrors = enabledCycles.Where(lc => !string.IsNullOrEmpty(lc.Error)).Count();

			int totalNumberOfLoadCycles = enabledCycles.Count();
			if (totalNumberOfLoadCycles > 0)
			{
				DataQuality = (double)(totalNumberOfLoadCycles - NumberOfLoadCyclesWithErrors) / totalNumberOfLoadCycles;
			}
			else
			{
				DataQuality = 1;
			}

			NumberOfDisabledLoadCycles = _serverRoot.TruckLoadCycles.Where(lc => !lc.IsEnabled).Count();

			RaisePropertyChanged(nameof(NumberOfLoadCyclesEdited));
			RaisePropertyChanged(nameof(NumberOfDisabledLoadCycles));
			RaisePropertyChanged(nameof(OriginalDataQuality));
		}

		/// <summary>
		/// Converts error row numbers into fractions of the total row count, capped at 1, for
		/// placing marks along the grid. For example, rows 5 and 20 of 40 give 0.125 and 0.5.
		/// </summary>
		public void UpdateErrorOffsets(List<int> errorRows, int rowNumber)
		{
			ErrorOffsets.Clear();
			// When there are more error rows than rows, the list stays empty and the method
			// returns without raising the change. This check also keeps the division from seeing
			// zero: with rowNumber 0, any non-empty list returns here and an empty list never
			// divides.
			if (errorRows.Count() > rowNumber)
			{
				return;
			}

			foreach (int Line in errorRows)
			{
				ErrorOffsets.Add(Math.Min((double)Line / rowNumber, 1));
			}

			RaisePropertyChanged(nameof(ErrorOffsets));
		}

		/// <summary>
		/// Returns the first enabled cycle with an error text whose position in the view comes
		/// after selectedIndex, wrapping round to the first such cycle, or null when there are
		/// none. For example, with errors at view positions 3 and 8, selectedIndex 3 gives the item
		/// at 8 and selectedIndex 8 gives the item at 3.
		/// </summary>
		public TruckLoadCycle GetNextError(int selectedIndex)
		{
			List<TruckLoadCycle> errorLines = new List<TruckLoadCycle>();
			// Enumerates the view rather than the source collection, so error rows are collected
			// in displayed order.
			foreach (Object item in LoadCycles)
			{
				TruckLoadCycle loadCycle = item as TruckLoadCycle;
				if (loadCycle != null && loadCycle.IsEnabled && !string.IsNullOrEmpty(loadCycle.Error))
				{
					errorLines.Add(loadCycle);
				}
			}

			if (errorLines.Count == 0)
			{
				return null;
			}

			int indexOfSelectedItem = 0;
			// A negative index skips the search and goes straight to the first error.
			if (selectedIndex >= 0)
			{
				foreach (TruckLoadCycle errorLoadCycle in errorLines)
				{
					indexOfSelectedItem = LoadCycles.IndexOf(errorLoadCycle);
					if (indexOfSelectedItem > selectedIndex)
					{
						return LoadCycles.GetItemAt(indexOfSelectedItem) as TruckLoadCycle;
					}
				}
			}

			return errorLines[0];
		}

		/// <summary>
		/// Accepts only four grouping properties, plus the empty string for no grouping; null is
		/// rejected.
		/// </summary>
		private bool IsGroupByPropertyValid(string loadCycleHistoryEditorGroupByPropertyName)
		{
			return loadCycleHistoryEditorGroupByPropertyName == nameof(TruckLoadCycle.DeviceName)
				|| loadCycleHistoryEditorGroupByPropertyName == nameof(TruckLoadCycle.LoaderName)
				|| loadCycleHistoryEditorGroupByPropertyName == nameof(TruckLoadCycle.MaterialName)
				|| loadCycleHistoryEditorGroupByPropertyName == nameof(TruckLoadCycle.DumpPositionName)
				|| loadCycleHistoryEditorGroupByPropertyName == "";
		}

		/// <summary>
		/// Each entry maps a flat name to a navigation path, for example DeviceName to Device.Name
		/// and StartPositionName to StartPosition.Geofence.Name. The grid then groups and sorts on
		/// the resolved values.
		/// </summary>
		private void UpdateItemProperties()
		{
			_loadCycleCollectionView.ItemProperties.Add(new DataGridItemProperty(nameof(TruckLoadCycle.DeviceName), $"{nameof(TruckLoadCycle.Device)}.{nameof(Device.Name)}", typeof(string)));
			_loadCycleCollectionView.ItemProperties.Add(new DataGridItemProperty(nameof(TruckLoadCycle.LoaderName), $"{nameof(TruckLoadCycle.Loader)}.{nameof(Device.Name)}", typeof(string)));
			_loadCycleCollectionView.ItemProperties.Add(new DataGridItemProperty(nameof(TruckLoadCycle.DeviceDescription), $"{nameof(TruckLoadCycle.Device)}.{nameof(Device.Description)}", typeof(string)));
			_loadCycleCollectionView.ItemProperties.Add(new DataGridItemProperty(nameof(TruckLoadCycle.LoaderDescription), $"{nameof(TruckLoadCycle.Loader)}.{nameof(Device.Description)}", typeof(string)));
			_loadCycleCollectionView.ItemProperties.Add(new DataGridItemProperty(nameof(TruckLoadCycle.MaterialName), $"{nameof(TruckLoadCycle.Material)}.{nameof(Material.Name)}", typeof(string)));
			_loadCycleCollectionView.ItemProperties.Add(new DataGridItemProperty(nameof(TruckLoadCycle.StartPositionName), $"{nameof(TruckLoadCycle.StartPosition)}.{nameof(GpsPosition.Geofence)}.{nameof(Geofence.Name)}", typeof(string)));
			_loadCycleCollectionView.ItemProperties.Add(new DataGridItemProperty(nameof(TruckLoadCycle.LoadPositionName), $"{nameof(TruckLoadCycle.LoadPosition)}.{nameof(GpsPosition.Geofence)}.{nameof(Geofence.Name)}", typeof(string)));
			_loadCycleCollectionView.ItemProperties.Add(new DataGridItemProperty(nameof(TruckLoadCycle.DumpPositionName), $"{nameof(TruckLoadCycle.DumpPosition)}.{nameof(GpsPosition.Geofence)}.{nameof(Geofence.Name)}", typeof(string)));
			_loadCycleCollectionView.ItemProperties.Add(new DataGridItemProperty(nameof(TruckLoadCycle.LoadGroupName), $"{nameof(TruckLoadCycle.LoadGroup)}.{nameof(LoadGroup.Name)}", typeof(string)));
		}

		/// <summary>
		/// Coalesces requests: while one recomputation is queued at Background priority, further
		/// calls do nothing. The flag is cleared when the queued work starts, so any call after
		/// that point queues a fresh pass.
		/// </summary>
		private void UpdateSummaryProperties()
		{
			if (!_isSummaryPropertiesUpdateDispatched)
			{
				_isSummaryPropertiesUpdateDispatched = true;
				Application.Current.Dispatcher.BeginInvoke(
					new Action(() =>
					{
						_isSummaryPropertiesUpdateDispatched = false;
						DoUpdateSummaryProperties();
					}), DispatcherPriority.Background);
			}
		}

		/// <summary>
		/// Uses the same coalescing as the summary update, but at ContextIdle priority, so the
		/// refresh waits until the dispatcher has finished higher-priority work.
		/// </summary>
		private void RefreshLoadCycleCollectionView()
		{
			if (!_isLoadCycleCollectionViewRefreshDispatched)
			{
				_isLoadCycleCollectionViewRefreshDispatched = true;
				Application.Current.Dispatcher.BeginInvoke(
					new Action(() =>
					{
						_isLoadCycleCollectionViewRefreshDispatched = false;
						_loadCycleCollectionView.Refresh();
					}), DispatcherPriority.ContextIdle);
			}
		}

		/// <summary>
		/// Dims the owner window while the modal dialog is open. Local entities change only after
		/// the server commit succeeds, and the loop applies the same fields that
		/// CreateEditedObjectsToCommit sent, so local state matches the commit.
		/// </summary>
		private void ExecuteEdit()
		{
			TruckLoadCycleDto[] loadCyclesToCommit = new TruckLoadCycleDto[0];

			_window.Opacity = 0.5;
			AddOrEditLoadCyclesDialog dialog = CreateAddOrEditLoadCyclesDialog();
			AddOrEditLoadCyclesPresentationModel viewModel = CreateEditLoadCyclesPresentationModel(dialog);

			if (dialog.ShowDialog().GetValueOrDefault())
			{
				loadCyclesToCommit = CreateEditedObjectsToCommit(viewModel);
				if (TryCommitLoadCycles(loadCyclesToCommit))
				{
					// Snapshots the selected entities before they are modified and deselected, so
					// the same list is both updated and published.
					List<TruckLoadCycle> changedItems = _serverRoot.TruckLoadCycles.ToList()
						.Where(l => l.IsSelected).ToList();

					foreach (TruckLoadCycle lc in changedItems)
					{
						if (viewModel.UpdateLoader)
						{
							lc.Loader = viewModel.SelectedLoader;
						}

						if (viewModel.UpdateMaterial)
						{
							lc.Material = viewModel.SelectedMaterial;
						}

						if (viewModel.UpdateLoadGeofence)
						{
							lc.LoadPosition = new GpsPosition { Geofence = viewModel.SelectedLoadGeofence };
						}

						if (viewModel.UpdateLoadGroup)
						{
							lc.LoadGroup = viewModel.SelectedLoadGroup;
						}

						if (viewModel.UpdateLoadGroup2)
						{
							lc.LoadGroup2 = viewModel.SelectedLoadGroup2;
						}

						if (viewModel.UpdateDumpGeofence)
						{
							lc.DumpPosition = new GpsPosition { Geofence = viewModel.SelectedDumpGeofence };
						}

						if (viewModel.UpdateTonnage)
						{
							lc.Tonnage = viewModel.Tonnage;
						}

						if (viewModel.UpdateTargetTons)
						{
							lc.TargetTons = viewModel.TargetTons;
						}

						// Runs after TargetTons has been updated, so forcing copies the new target
						// when one was entered and the cycle's existing target otherwise. This
						// matches the tonnage value built for the commit.
						if (viewModel.UpdateTonnage && viewModel.ForceTargetTons)
						{
							lc.Tonnage = lc.TargetTons;
						}

						if (viewModel.UpdateNotes)
						{
							lc.Notes = viewModel.Notes;
						}
					}

					PublishLoadCyclesChanged(changedItems);

					SelectionHelper.Deselect(_serverRoot.TruckLoadCycles);
				}
			}

			_window.Opacity = 1;
		}

		/// <summary>
		/// The single point where committed changes reach the server root; every command that
		/// changes cycles calls it after a successful commit.
		/// </summary>
		private void PublishLoadCyclesChanged(IList<TruckLoadCycle> changedItems)
		{
			_serverRoot.UpdateTruckLoadCycles(changedItems);
		}

		private AddOrEditLoadCyclesDialog CreateAddOrEditLoadCyclesDialog()
		{
			return new AddOrEditLoadCyclesDialog
			{
				Owner = _window,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
			};
		}

		/// <summary>
		/// Prefills a dialog field only when every selected cycle shares the value; otherwise the
		/// field stays null. Loaders, materials and groups are compared by Id, geofences with ==.
		/// For example, three cycles with loader Ids 7, 7 and 9 give no preselected loader.
		/// </summary>
		private AddOrEditLoadCyclesPresentationModel CreateEditLoadCyclesPresentationModel(AddOrEditLoadCyclesDialog dialog)
		{
			const bool isNewObjectsOperation = false;

			IList<TruckLoadCycle> selectedLoadCycles = _serverRoot.TruckLoadCycles.Where(l => l.IsSelected).ToList();
			TruckLoadCycleDto[] loadCyclesToCommit = new TruckLoadCycleDto[0];

			// Recounts from the entity flags, replacing whatever count Select stored last.
			NumberOfSelectedLoadCycles = selectedLoadCycles.Count;

			Device selectedLoader = null;
			Material selectedMaterial = null;
			Geofence selectedLoadGeofence = null;
			LoadGroup selectedLoadGroup = null;
			LoadGroupII selectedLoadGroup2 = null;
			Geofence selectedDumpGeofence = null;
			string notes = "";
			double? tonnage = null;
			double? targetTons = null;

			TruckLoadCycle firstCycle = selectedLoadCycles.FirstOrDefault();
			if (firstCycle != null)
			{
				if (firstCycle.Loader != null && selectedLoadCycles.All(lc =>
					lc.Loader != null && lc.Loader.Id == firstCycle.Loader.Id))
				{
					selectedLoader = firstCycle.Loader;
				}

				if (firstCycle.Material != null && selectedLoadCycles.All(lc =>
					lc.Material != null && lc.Material.Id == firstCycle.Material.Id))
				{
					selectedMaterial = firstCycle.Material;
				}

				if (firstCycle.LoadPosition != null && firstCycle.LoadPosition.Geofence != null && selectedLoadCycles.All(lc =>
					lc.LoadPosition != null && lc.LoadPosition.Geofence != null && lc.LoadPosition.Geofence == firstCycle.LoadPosition.Geofence))
				{
					selectedLoadGeofence = firstCycle.LoadPosition.Geofence;
				}

				if (firstCycle.LoadGroup != null && selectedLoadCycles.All(lc =>
					lc.LoadGroup != null && lc.LoadGroup.Id == firstCycle.LoadGroup.Id))
				{
					selectedLoadGroup = firstCycle.LoadGroup;
				}

				if (firstCycle.LoadGroup2 != null && selectedLoadCycles.All(lc =>
					lc.LoadGroup2 != null && lc.LoadGroup2.Id == firstCycle.LoadGroup2.Id))
				{
					selectedLoadGroup2 = firstCycle.LoadGroup2;
				}

				if (firstCycle.DumpPosition != null && firstCycle.DumpPosition.Geofence != null && selectedLoadCycles.All(lc =>
					lc.DumpPosition != null && lc.DumpPosition.Geofence != null && lc.DumpPosition.Geofence == firstCycle.DumpPosition.Geofence))
				{
					selectedDumpGeofence = firstCycle.DumpPosition.Geofence;
				}

				if (firstCycle.Tonnage.HasValue && selectedLoadCycles.All(lc =>
					lc.Tonnage.HasValue && lc.Tonnage.Value == firstCycle.Tonnage.Value))
				{
					tonnage = firstCycle.Tonnage;
				}

				if (firstCycle.TargetTons.HasValue && selectedLoadCycles.All(lc =>
					lc.TargetTons.HasValue && lc.TargetTons.Value == firstCycle.TargetTons.Value))
				{
					targetTons = firstCycle.TargetTons;
				}

				// avoid confusion when notes from different truck load cycles have been selected
				if (selectedLoadCycles.Count == 1 && !string.IsNullOrEmpty(firstCycle.Notes))
				{
					notes = firstCycle.Notes;
				}
			}

			// Loader candidates here are filtered only by device type, with devices lacking a type
			// skipped; the add dialog also requires IsEnabled.
			return new AddOrEditLoadCyclesPresentationModel(dialog, isNewObjectsOperation)
			{
				Loaders = _serverRoot.MasterData.Devices.Where(d => d.DeviceType != null).Where(d =>
					PamsServerConstants.LoaderDeviceTypes.Any(t => (int)t == d.DeviceType.Type)).ToArray(),
				SelectedLoader = selectedLoader,
				SelectedLoadGroup = selectedLoadGroup,
				SelectedLoadGroup2 = selectedLoadGroup2,
				LoadGroupTrees = TreeStructuredEntityViewModel<LoadGroup>.BuildTrees(
					_serverRoot.MasterData.LoadGroups.Where(ent =>
					ent.IsEnabled)).ToArray(),
				LoadGroup2Trees = TreeStructuredEntityViewModel<LoadGroupII>.BuildTrees(
					_serverRoot.MasterData.LoadGroupIIs.Where(ent =>
				ent.IsEnabled)).ToArray(),
				MaterialTrees = TreeStructuredEntityViewModel<Material>.BuildTrees(
					_serverRoot.MasterData.Materials.Where(ent =>
					ent.IsEnabled)).ToArray(),
				SelectedMaterial = selectedMaterial,
				Tonnage = tonnage,
				TargetTons = targetTons,
				GeofenceTrees = TreeStructuredEntityViewModel<Geofence>.BuildTrees(
					_serverRoot.MasterData.Geofences.Where(ent =>
					ent.IsEnabled)).ToArray(),
				SelectedLoadGeofence = selectedLoadGeofence,
				SelectedDumpGeofence = selectedDumpGeofence,
				NumberOfSelectedLoadCycles = selectedLoadCycles.Count(),
				Notes = notes,
			};
		}

		/// <summary>
		/// Builds one DTO per selected cycle, carrying its Id and only the fields the user chose to
		/// update; every other field is null.
		/// </summary>
		private TruckLoadCycleDto[] CreateEditedObjectsToCommit(AddOrEditLoadCyclesPresentationModel viewModel)
		{
			return _serverRoot.TruckLoadCycles.ToList()
				.Where(l => l.IsSelected).Select(l => new TruckLoadCycleDto
				{
					Id = l.Id,
					LoaderId = viewModel.UpdateLoader ? (int?)viewModel.SelectedLoader.Id : null,
					LoadGroupId = viewModel.UpdateLoadGroup ? (int?)(viewModel.SelectedLoadGroup != null ? viewModel.SelectedLoadGroup.Id : 0) : null,
					LoadGroup2Id = viewModel.UpdateLoadGroup2 ? (int?)(viewModel.SelectedLoadGroup2 != null ? viewModel.SelectedLoadGroup2.Id : 0) : null,
					MaterialId = viewModel.UpdateMaterial ? (int?)viewModel.SelectedMaterial.Id : null,
					Tonnage = viewModel.UpdateTonnage ? viewModel.ForceTargetTons ? viewModel.UpdateTargetTons
						? viewModel.TargetTons : l.TargetTons : viewModel.Tonnage : (double?)null,
					TargetTons = viewModel.UpdateTargetTons ? viewModel.TargetTons : (double?)null,
					LoadPosition = viewModel.UpdateLoadGeofence ? new GnssPositionDto
					{
						GeofenceId = (int)viewModel.SelectedLoadGeofence.Id
					} : null,
					DumpPosition = viewModel.UpdateDumpGeofence ? new GnssPositionDto
					{
						GeofenceId = (int)viewModel.SelectedDumpGeofence.Id
					} : null,
					Note = viewModel.UpdateNotes ? viewModel.Notes : null,
				}).ToArray();
		}

		/// <summary>
		/// Edit is available whenever at least one cycle is selected, enabled or not.
		/// </summary>
		private bool CanExecuteEdit()
		{
			return _serverRoot.TruckLoadCycles.Any(l => l.IsSelected);
		}

		private void ExecuteAdd()
		{
			_window.Opacity = 0.5;
			// This deferred query is re-run against the IsSelected flags every time the
			// presentation model factory enumerates it.
			IEnumerable<TruckLoadCycle> selectedLoadCycles = _serverRoot.TruckLoadCycles.Where(l => l.IsSelected);
			TruckLoadCycleDto[] loadCyclesToCommit = new TruckLoadCycleDto[0];

			AddOrEditLoadCyclesDialog dialog = CreateAddOrEditLoadCyclesDialog();
			AddOrEditLoadCyclesPresentationModel viewModel = CreateAddLoadCyclesDialogPresentationModel(selectedLoadCycles, dialog);

			if (dialog.ShowDialog().GetValueOrDefault())
			{
				// Throws ApplicationException when the dump time is not after the start time; the
				// exception propagates to the caller.
				loadCyclesToCommit = CreateNewObjectsToCommit(viewModel);
				if (TryCommitLoadCycles(loadCyclesToCommit))
				{
					// Entities for publishing are rebuilt from the committed DTOs against the
					// master data rather than taken from the dialog.
					List<TruckLoadCycle> changedItems = loadCyclesToCommit.Select(dto => TruckLoadCycleTranslator.ToEntity(
						dto, _serverRoot.MasterData)).ToList();

					PublishLoadCyclesChanged(changedItems);

					SelectionHelper.Deselect(_serverRoot.TruckLoadCycles);
				}
			}
			_window.Opacity = 1;
		}

		/// <summary>
		/// Commits all DTOs in one call. On any exception it publishes a ReportIssueEvent with the
		/// full exception text, shows a message box and returns false, so callers leave the local
		/// entities untouched.
		/// </summary>
		private bool TryCommitLoadCycles(IEnumerable<TruckLoadCycleDto> dtos)
		{
			try
			{
				// The session token comes from the ServerRoot singleton, not from the injected
				// instance.
				_pamsDataService.CommitEntities(ServerRoot.Instance.SessionToken, dtos);
			}
			catch (Exception e)
			{
				var errorContent = new CommitError
				{
					Exception = e.ToString()
				};

				var reportIssueEventArgs = new ReportIssueEventArgs(this, e.Message, "iControl", IssueLevel.Error, errorContent);
				_eventAggregator.GetEvent<ReportIssueEvent>().Publish(reportIssueEventArgs);

				ShowErrorDialog("Failed to commit changes: " + e.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Prefills shared values the same way as the edit dialog, then works out a proposed time
		/// window and truck for the new cycles from the selection.
		/// </summary>
		private AddOrEditLoadCyclesPresentationModel CreateAddLoadCyclesDialogPresentationModel(IEnumerable<TruckLoadCycle> selectedLoadCycles, AddOrEditLoadCyclesDialog dialog)
		{
			Device selectedLoader = null;
			Material selectedMaterial = null;
			Geofence selectedLoadGeofence = null;
			LoadGroup selectedLoadGroup = null;
			LoadGroupII selectedLoadGroup2 = null;
			Geofence selectedDumpGeofence = null;
			double? tonnage = null;
			double? targetTons = null;
			string notes = "";

			TruckLoadCycle firstCycle = selectedLoadCycles.FirstOrDefault();
			if (firstCycle != null)
			{
				if (firstCycle.Loader != null && selectedLoadCycles.All(lc =>
					lc.Loader != null && lc.Loader.Id == firstCycle.Loader.Id))
				{
					selectedLoader = firstCycle.Loader;
				}

				if (firstCycle.Material != null && selectedLoadCycles.All(lc =>
					lc.Material != null && lc.Material.Id == firstCycle.Material.Id))
				{
					selectedMaterial = firstCycle.Material;
				}

				if (firstCycle.LoadPosition != null && firstCycle.LoadPosition.Geofence != null && selectedLoadCycles.All(lc =>
					lc.LoadPosition != null && lc.LoadPosition.Geofence != null && lc.LoadPosition.Geofence == firstCycle.LoadPosition.Geofence))
				{
					selectedLoadGeofence = firstCycle.LoadPosition.Geofence;
				}

				if (firstCycle.LoadGroup != null && selectedLoadCycles.All(lc =>
					lc.LoadGroup != null && lc.LoadGroup.Id == firstCycle.LoadGroup.Id))
				{
					selectedLoadGroup = firstCycle.LoadGroup;
				}

				if (firstCycle.LoadGroup2 != null && selectedLoadCycles.All(lc =>
					lc.LoadGroup2 != null && lc.LoadGroup2.Id == firstCycle.LoadGroup2.Id))
				{
					selectedLoadGroup2 = firstCycle.LoadGroup2;
				}

				if (firstCycle.DumpPosition != null && firstCycle.DumpPosition.Geofence != null && selectedLoadCycles.All(lc =>
					lc.DumpPosition != null && lc.DumpPosition.Geofence != null && lc.DumpPosition.Geofence == firstCycle.DumpPosition.Geofence))
				{
					selectedDumpGeofence = firstCycle.DumpPosition.Geofence;
				}

				if (firstCycle.Tonnage.HasValue && selectedLoadCycles.All(lc =>
					lc.Tonnage.HasValue && lc.Tonnage.Value == firstCycle.Tonnage.Value))
				{
					tonnage = firstCycle.Tonnage;
				}

				if (firstCycle.TargetTons.HasValue && selectedLoadCycles.All(lc =>
					lc.TargetTons.HasValue && lc.TargetTons.Value == firstCycle.TargetTons.Value))
				{
					targetTons = firstCycle.TargetTons;
				}

				// avoid confusion when notes from different truck load cycles have been selected
				if (selectedLoadCycles.Count() == 1 && !string.IsNullOrEmpty(firstCycle.Notes))
				{
					notes = firstCycle.Notes;
				}
			}

			// Select time when there is at least one selected truck load cycle

			DateTime utcFirstLoadCycleStartTime = _timeSpanService.TryGetUtcStartTime() ?? _timeSpanService.GetCurrentUtcDate();
			// Without a selection, the window spans the time service's range, or the current date
			// to one day later when that range is missing.
			DateTime utcLastLoadCycleEndTime = _timeSpanService.TryGetUtcEndTime() ?? _timeSpanService.GetCurrentUtcDate().AddDays(1);

			// The earliest selected start becomes the window start; the end moves to the latest
			// selected end only when more than one cycle is selected.
			if (selectedLoadCycles.Any(lc => lc.UtcStart.HasValue))
			{
				utcFirstLoadCycleStartTime = selectedLoadCycles.Where(lc => lc.UtcStart.HasValue).Min(lc => lc.UtcStart.Value);
			}

			if (selectedLoadCycles.Count() > 1)
			{
				if (selectedLoadCycles.Any(lc => lc.UtcEnd.HasValue))
				{
					utcLastLoadCycleEndTime = selectedLoadCycles.Where(lc => lc.UtcEnd.HasValue).Max(lc => lc.UtcEnd.Value);
				}
			}

			Device selectedDevice = default;

			// With one selected cycle, new cycles start where it ended and its truck is
			// preselected, while the end keeps its default. With two cycles of the same device,
			// ordered by load time, a gap of more than one minute between the first's end and the
			// second's start becomes the window. For example, if the first ends at 10:00 and the
			// second starts at 10:30, new cycles fill 10:00 to 10:30. A shorter gap keeps the
			// earlier window and preselects no truck.
			if (selectedLoadCycles.Count() == 1)
			{
				if (firstCycle.UtcEnd != null)
				{
					utcFirstLoadCycleStartTime = firstCycle.UtcEnd.Value;
				}
				selectedDevice = firstCycle.Device;
			}
			else if (selectedLoadCycles.Count() == 2 && selectedLoadCycles.Last().Device == firstCycle.Device)
			{
				IOrderedEnumerable<TruckLoadCycle> orderedUtcTimeList = selectedLoadCycles.OrderBy(l => l.UtcLoad);
				if (orderedUtcTimeList.First().UtcEnd != null &&
					orderedUtcTimeList.Last().UtcStart != null &&
					orderedUtcTimeList.Last().UtcStart - orderedUtcTimeList.First().UtcEnd > TimeSpan.FromMinutes(1))
				{
					utcFirstLoadCycleStartTime = orderedUtcTimeList.First().UtcEnd.Value;
					utcLastLoadCycleEndTime = orderedUtcTimeList.Last().UtcStart.Value;
					selectedDevice = firstCycle.Device;
				}
			}

			// Unlike the edit model, each Update flag starts set exactly when a shared value was
			// found. NumberOfLoadCycles is at least 1, so an empty selection still proposes one
			// cycle.
			return new AddOrEditLoadCyclesPresentationModel(dialog, true)
			{
				Devices = _serverRoot.MasterData.Devices.Where(d => d.IsEnabled).Where(d =>
					PamsServerConstants.TruckDeviceTypes.Any(t => d.DeviceType != null && (int)t == d.DeviceType.Type)).ToArray(),
				SelectedDevice = selectedDevice,
				UtcMinimumTime = _timeSpanService.TryGetUtcStartTime() ?? _timeSpanService.GetCurrentUtcDate(),
				UtcMaximumTime = _timeSpanService.TryGetUtcEndTime() ?? _timeSpanService.GetCurrentUtcDate().AddDays(1),
				UtcFirstLoadCycleStartTime = utcFirstLoadCycleStartTime,
				UtcLastLoadCycleDumpTime = utcLastLoadCycleEndTime,
				NumberOfLoadCycles = Math.Max(selectedLoadCycles.Count(), 1),
				Loaders = _serverRoot.MasterData.Devices.Where(d => d.IsEnabled).Where(d =>
					PamsServerConstants.LoaderDeviceTypes.Any(t => d.DeviceType != null && (int)t == d.DeviceType.Type)).ToArray(),
				SelectedLoader = selectedLoader,
				UpdateLoader = selectedLoader != null,
				LoadGroupTrees = TreeStructuredEntityViewModel<LoadGroup>.BuildTrees(
					_serverRoot.MasterData.LoadGroups.Where(ent =>
					ent.IsEnabled)).ToArray(),
				LoadGroup2Trees = TreeStructuredEntityViewModel<LoadGroupII>.BuildTrees(
					_serverRoot.MasterData.LoadGroupIIs.Where(ent =>
				ent.IsEnabled)).ToArray(),
				SelectedLoadGroup = selectedLoadGroup,
				SelectedLoadGroup2 = selectedLoadGroup2,
				UpdateLoadGroup = selectedLoadGroup != null,
				UpdateLoadGroup2 = selectedLoadGroup2 != null,
				MaterialTrees = TreeStructuredEntityViewModel<Material>.BuildTrees(
					_serverRoot.MasterData.Materials.Where(ent =>
					ent.IsEnabled)).ToArray(),
				SelectedMaterial = selectedMaterial,
				UpdateMaterial = selectedMaterial != null,
				Tonnage = tonnage,
				UpdateTonnage = tonnage.HasValue,
				TargetTons = targetTons,
				UpdateTargetTons = targetTons.HasValue,
				GeofenceTrees = TreeStructuredEntityViewModel<Geofence>.BuildTrees(
					_serverRoot.MasterData.Geofences.Where(ent =>
					ent.IsEnabled)).ToArray(),
				SelectedLoadGeofence = selectedLoadGeofence,
				UpdateLoadGeofence = selectedLoadGeofence != null,
				SelectedDumpGeofence = selectedDumpGeofence,
				UpdateDumpGeofence = selectedDumpGeofence != null,
				Notes = notes,
				UpdateNotes = !string.IsNullOrEmpty(notes),
			};
		}

		/// <summary>
		/// Spreads the requested number of cycles evenly over the window. Each cycle gets an equal
		/// slice: start at the slice's beginning, load at its midpoint, end at its close. For
		/// example, 4 cycles over 2 hours give 30-minute slices, and the second runs from 00:30 to
		/// 01:00 after the window start, with load at 00:45.
		/// </summary>
		private static TruckLoadCycleDto[] CreateNewObjectsToCommit(AddOrEditLoadCyclesPresentationModel viewModel)
		{
			int count = viewModel.NumberOfLoadCycles;
			TruckLoadCycle[] loadCyclesToCommit = new TruckLoadCycle[count];

			TimeSpan timeSpan = viewModel.UtcLastLoadCycleDumpTime - viewModel.UtcFirstLoadCycleStartTime;
			// Integer tick division: a zero or reversed window, or one shorter than count ticks,
			// yields 0 or less and throws below. A count of 0 throws DivideByZeroException here.
			long timeInterval = timeSpan.Ticks / count;

			if (timeInterval <= 0)
			{
				throw new ApplicationException("Last load cycle dump time must come after first load cycle start time");
			}

			for (int i = 0; i < count; ++i)
			{
				// New cycles are enabled, flagged Manual and given the chosen truck; their Id is
				// left unset.
				TruckLoadCycle newLoadCycle = new TruckLoadCycle
				{
					IsEnabled = true,
					Device = viewModel.SelectedDevice,
					UtcStart = viewModel.UtcFirstLoadCycleStartTime + TimeSpan.FromTicks(timeInterval * i),
					UtcLoad = viewModel.UtcFirstLoadCycleStartTime + TimeSpan.FromTicks(timeInterval * i + timeInterval / 2),
					UtcEnd = viewModel.UtcFirstLoadCycleStartTime + TimeSpan.FromTicks(timeInterval * (i + 1)),
					Flags = TruckLoadCycleFlags.Manual,
				};

				if (viewModel.UpdateLoader)
				{
					newLoadCycle.Loader = viewModel.SelectedLoader;
				}

				if (viewModel.UpdateLoadGroup)
				{
					newLoadCycle.LoadGroup = viewModel.SelectedLoadGroup;
				}

				if (viewModel.UpdateLoadGroup2)
				{
					newLoadCycle.LoadGroup2 = viewModel.SelectedLoadGroup2;
				}

				if (viewModel.UpdateMaterial)
				{
					newLoadCycle.Material = viewModel.SelectedMaterial;
				}

				if (viewModel.UpdateLoadGeofence)
				{
					newLoadCycle.LoadPosition = new GpsPosition
					{
						Geofence = viewModel.SelectedLoadGeofence,
						Device = viewModel.SelectedDevice
					};
				}

				if (viewModel.UpdateDumpGeofence)
				{
					newLoadCycle.DumpPosition = new GpsPosition
					{
						Geofence = viewModel.SelectedDumpGeofence,
						Device = viewModel.SelectedDevice
					};
				}

				if (viewModel.UpdateTonnage)
				{
					// Forcing applies only when a target value is present, and it uses the
					// dialog's target whether or not UpdateTargetTons is set; otherwise the
					// entered tonnage is used.
					newLoadCycle.Tonnage = viewModel.ForceTargetTons && viewModel.TargetTons.HasValue ?
						viewModel.TargetTons : viewModel.Tonnage;
				}

				if (viewModel.UpdateTargetTons)
				{
					newLoadCycle.TargetTons = viewModel.TargetTons;
				}

				if (viewModel.UpdateNotes)
				{
					newLoadCycle.Notes = viewModel.Notes;
				}

				loadCyclesToCommit[i] = newLoadCycle;
			}

			// Entities are built first so that the shared translator produces the DTOs.
			return loadCyclesToCommit.Select(l => TruckLoadCycleTranslator.ToDTO(l)).ToArray();
		}

		/// <summary>
		/// Affects only selected cycles that are currently disabled, and only after the user
		/// confirms. Each DTO carries just the Id and the enabled flag.
		/// </summary>
		private void ExecuteEnable()
		{
			List<TruckLoadCycle> changedItems = _serverRoot.TruckLoadCycles.Where(l => l.IsSelected).Where(l => !l.IsEnabled).ToList();
			TruckLoadCycleDto[] loadCyclesToCommit = new TruckLoadCycleDto[0];

			if (changedItems.Any() &&
				MessageBox.Show("Are you sure you want to enable the selected load cycles?", "iControl",
					MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				loadCyclesToCommit = changedItems.Select(l => new TruckLoadCycle
				{
					Id = l.Id,
					IsEnabled = true,
				}).Select(l => TruckLoadCycleTranslator.ToDTO(l)).ToArray();

				if (TryCommitLoadCycles(loadCyclesToCommit))
				{
					foreach (TruckLoadCycle lc in changedItems)
					{
						lc.IsEnabled = true;
					}

					PublishLoadCyclesChanged(changedItems);

					SelectionHelper.Deselect(_serverRoot.TruckLoadCycles);
				}
			}
		}

		/// <summary>
		/// Uses the same filter as ExecuteEnable, so the command is available exactly when it would
		/// change something.
		/// </summary>
		private bool CanExecuteEnable()
		{
			return _serverRoot.TruckLoadCycles.Where(l => l.IsSelected).Where(l => !l.IsEnabled).Any();
		}

		/// <summary>
		/// Works like ExecuteEnable, applied to selected cycles that are currently enabled.
		/// </summary>
		private void ExecuteDisable()
		{
			List<TruckLoadCycle> changedItems = _serverRoot.TruckLoadCycles.Where(l => l.IsSelected).Where(l => l.IsEnabled).ToList();
			TruckLoadCycleDto[] loadCyclesToCommit = new TruckLoadCycleDto[0];

			if (changedItems.Any() &&
				MessageBox.Show("Are you sure you want to disable the selected load cycles?", "iControl",
					MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				loadCyclesToCommit = changedItems.Select(l => new TruckLoadCycle
				{
					Id = l.Id,
					IsEnabled = false,
				}).Select(l => TruckLoadCycleTranslator.ToDTO(l)).ToArray();

				if (TryCommitLoadCycles(loadCyclesToCommit))
				{
					foreach (TruckLoadCycle lc in changedItems)
					{
						lc.IsEnabled = false;
					}

					PublishLoadCyclesChanged(changedItems);

					SelectionHelper.Deselect(_serverRoot.TruckLoadCycles);
				}
			}
		}

		/// <summary>
		/// Uses the same filter as ExecuteDisable.
		/// </summary>
		private bool CanExecuteDisable()
		{
			return _serverRoot.TruckLoadCycles.Where(l => l.IsSelected).Where(l => l.IsEnabled).Any();
		}

		/// <summary>
		/// Acts on the single row passed in, regardless of selection, and flips its state after
		/// confirmation and a successful commit. A declined confirmation or a failed commit leaves
		/// the row unchanged.
		/// </summary>
		private void ToggleDisable(TruckLoadCycle loadCycle)
		{
			TruckLoadCycleDto[] loadCyclesToCommit = new TruckLoadCycleDto[0];
			List<TruckLoadCycle> changedItems = new List<TruckLoadCycle> { loadCycle };

			if (loadCycle.IsEnabled)
			{
				if (MessageBox.Show("Are you sure you want to disable the selected load cycles?", "iControl",
					MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					loadCyclesToCommit = changedItems.Select(l => new TruckLoadCycle
					{
						Id = l.Id,
						IsEnabled = false
					}).Select(l => TruckLoadCycleTranslator.ToDTO(l)).ToArray();

					if (TryCommitLoadCycles(loadCyclesToCommit))
					{
						loadCycle.IsEnabled = false;

						PublishLoadCyclesChanged(changedItems);

						SelectionHelper.Deselect(_serverRoot.TruckLoadCycles);
						return;
					}
				}
			}
			else
			{
				if (MessageBox.Show("Are you sure you want to enable the selected load cycles?", "iControl",
					MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					loadCyclesToCommit = changedItems.Select(l => new TruckLoadCycle
					{
						Id = l.Id,
						IsEnabled = true
					}).Select(l => TruckLoadCycleTranslator.ToDTO(l)).ToArray();

					if (TryCommitLoadCycles(loadCyclesToCommit))
					{
						loadCycle.IsEnabled = true;

						PublishLoadCyclesChanged(changedItems);

						SelectionHelper.Deselect(_serverRoot.TruckLoadCycles);
					}
				}
			}
		}

		/// <summary>
		/// Writes only the selected cycles. A failure while writing is shown in a message box;
		/// cancelling the file dialog does nothing.
		/// </summary>
		private void ExecuteExportToCsv()
		{
			SaveFileDialog dialog = new SaveFileDialog { DefaultExt = ".csv", Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*" };

			if (dialog.ShowDialog().GetValueOrDefault())
			{
				var filePath = dialog.FileName;

				try
				{
					IEnumerable<TruckLoadCycle> selectedLoadCycles = _serverRoot.TruckLoadCycles.Where(l => l.IsSelected);
					CsvExport.WriteFile(filePath, selectedLoadCycles);
				}
				catch (Exception e)
				{
					ShowErrorDialog("Failed to save file: " + e.Message);
				}
			}
		}

		private bool CanExecuteExportToCsv()
		{
			return _serverRoot.TruckLoadCycles.Where(l => l.IsSelected).Any();
		}

		/// <summary>
		/// Hands the selection to SelectionHelper.Select as Select does, but leaves the selected
		/// count unchanged.
		/// </summary>
		private void ExclusiveSelectLoadCycles(IEnumerable<TruckLoadCycle> selection)
		{
			SelectionHelper.Select(selection, _serverRoot.TruckLoadCycles);
		}

		/// <summary>
		/// Clears the highlighted object and writes the new grouping into the user settings; the
		/// constructor reads it back from there.
		/// </summary>
		protected void OnGroupByPropertyNameChanged()
		{
			_root.HighlightedObject = null;
			Settings.Default.LoadCycleHistoryEditorGroupByPropertyName = GroupByPropertyName;
		}

		/// <summary>
		/// An empty property name tells WPF bindings that every property may have changed, so all
		/// bound values are re-read after the time span changes.
		/// </summary>
		private void _timeSpanService_Changed(object sender, TimeSpanChangedArgs e)
		{
			UpdateSummaryProperties();
			RaisePropertyChanged(string.Empty);
		}

		private void ServerRoot_LoadCycleEntitiesChanged(object s, EntitiesChangedEventArgs<TruckLoadCycle> obj)
		{
			UpdateSummaryProperties();
		}

		public DataGridCollectionView LoadCycles => _loadCycleCollectionView;

		/// <summary>
		/// Has no backing field: the getter reads the view's first group description and returns
		/// empty when there is no grouping.
		/// </summary>
		public string GroupByPropertyName
		{
			get
			{
				if (_loadCycleCollectionView.GroupDescriptions.FirstOrDefault() is DataGridGroupDescription loadCycleGroupDescription)
				{
					return loadCycleGroupDescription.PropertyName;
				}

				return string.Empty;
			}

			set
			{
				// Unchanged or invalid values are ignored. A change clears all groups and sorts,
				// then groups and sorts by the new property alone; an empty value restores sorting
				// by UtcLoad only.
				if (value != GroupByPropertyName && IsGroupByPropertyValid(value))
				{
					_loadCycleCollectionView.GroupDescriptions.Clear();
					_loadCycleCollectionView.SortDescriptions.Clear();

					if (!string.IsNullOrEmpty(value))
					{
						_loadCycleCollectionView.GroupDescriptions.Add(new DataGridGroupDescription(value));
						_loadCycleCollectionView.SortDescriptions.Add(new SortDescription(value, ListSortDirection.Ascending));
					}
					else
					{
						LoadCycles.SortDescriptions.Add(new SortDescription(nameof(TruckLoadCycle.UtcLoad), ListSortDirection.Ascending));
					}

					OnGroupByPropertyNameChanged();
					RaisePropertyChanged("GroupByPropertyName");
				}
			}
		}

		/// <summary>
		/// Always the same collection instance, cleared and refilled by UpdateErrorOffsets.
		/// </summary>
		public ObservableCollection<double> ErrorOffsets => _errorLineOffsets;

		public DelegateCommand EditCommand { get; private set; }
		public DelegateCommand CloseCommand { get; private set; }
		public DelegateCommand AddCommand { get; private set; }
		public DelegateCommand EnableCommand { get; private set; }
		public DelegateCommand DisableCommand { get; private set; }
		public DelegateCommand<TruckLoadCycle> DisableToggleCommand { get; private set; }
		public DelegateCommand ExportToCsvCommand { get; private set; }
		public DelegateCommand<string> SetGroupByPropertyNameCommand { get; private set; }

		/// <summary>
		/// The count and quality setters raise a change notification only when the value actually
		/// differs.
		/// </summary>
		public int NumberOfLoadCyclesWithErrors
		{
			get => _numberOfLoadCyclesWithErrors;
			set
			{
				if (value != _numberOfLoadCyclesWithErrors)
				{
					_numberOfLoadCyclesWithErrors = value;
					RaisePropertyChanged(nameof(NumberOfLoadCyclesWithErrors));
				}
			}
		}

		public int NumberOfSelectedLoadCycles
		{
			get => _numberOfSelectedLoadCycles;
			set
			{
				if (value != _numberOfSelectedLoadCycles)
				{
					_numberOfSelectedLoadCycles = value;
					RaisePropertyChanged(nameof(NumberOfSelectedLoadCycles));
				}
			}
		}

		public int NumberOfDisabledLoadCycles
		{
			get => _numberOfDisabledLoadCycles;
			set
			{
				if (value != _numberOfDisabledLoadCycles)
				{
					_numberOfDisabledLoadCycles = value;
					RaisePropertyChanged(nameof(NumberOfDisabledLoadCycles));
				}
			}
		}

		public double DataQuality
		{
			get => _dataQuality;
			set
			{
				if (value != _dataQuality)
				{
					_dataQuality = value;
					RaisePropertyChanged(nameof(DataQuality));
				}
			}
		}

		/// <summary>
		/// Counts cycles, enabled or not, whose last-modified time differs from their creation
		/// time. It is recomputed on every read and announced by DoUpdateSummaryProperties.
		/// </summary>
		public int NumberOfLoadCyclesEdited => _serverRoot.TruckLoadCycles.Where(l => l.UtcCreated != l.UtcLastModified).Count();

		/// <summary>
		/// Gives the share of all cycles, including disabled ones, that are neither edited nor
		/// carrying an error. For example, 20 cycles with 3 edited and 2 others in error give 15 /
		/// 20 = 0.75; an empty collection gives 1.
		/// </summary>
		public double OriginalDataQuality
		{
			get
			{
				int numberOfLoadCyclesToExclude = _serverRoot.TruckLoadCycles.Where(l => l.UtcCreated != l.UtcLastModified
					|| !string.IsNullOrEmpty(l.Error)).Count();
				int totalNumberOfLoadCycles = _serverRoot.TruckLoadCycles.Count;
				if (totalNumberOfLoadCycles == 0)
				{
					return 1;
				}
				return (double)(totalNumberOfLoadCycles - numberOfLoadCyclesToExclude) / totalNumberOfLoadCycles;
			}
		}

		private IEventAggregator _eventAggregator;
		private IDataService _pamsDataService;
		private ITimeSpanService _timeSpanService;
		private Root _root;
		private ServerRoot _serverRoot;
		private readonly DataGridCollectionView _loadCycleCollectionView;
		/// <summary>
		/// Holds the names of the properties declared by ISelectable, read through reflection once
		/// per instance.
		/// </summary>
		private string[] ISelectablePropertyNames = typeof(ISelectable).GetProperties().Select(p => p.Name).ToArray();
		private int _numberOfSelectedLoadCycles;
		private int _numberOfLoadCyclesWithErrors;
		private int _numberOfDisabledLoadCycles;
		private double _dataQuality;
		private Window _window;
		/// <summary>
		/// Each flag marks a dispatcher callback that is already queued; see
		/// UpdateSummaryProperties and RefreshLoadCycleCollectionView.
		/// </summary>
		private bool _isSummaryPropertiesUpdateDispatched;
		private bool _isLoadCycleCollectionViewRefreshDispatched;
		/// <summary>
		/// Holds fractions between 0 and 1 produced by UpdateErrorOffsets.
		/// </summary>
		private ObservableCollection<double> _errorLineOffsets = new ObservableCollection<double>();
	}
}
