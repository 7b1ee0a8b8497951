/*
 * Builds the data behind a per-loader payload chart. Each truck load cycle that has a load time
 * becomes a point coloured by its material, and the materials are tallied into a legend.
 * ViewLoaded fills the chart from Data.LoaderLoadCycles. After that, load cycle add, remove and
 * clear events keep it current, and a time span change rebuilds it. ViewUnloaded removes every
 * subscription and releases the reference count taken at load. Two horizontal marker lines, green
 * at 100 and red at 120, span the timeline on a value axis set to 50 to 130.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ObservableObjectExtensions;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Windows.Media.Animation;
using valtaZo.Sylar.Infrastructure;
using System.Windows.Threading;
using Microsoft.Practices.Prism;
using valtaZo.Sylar.Common;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
	public class LoadPayloadTargetGraphViewModel : ProductionDashboardChartViewModelBase
	{
		private readonly ServerRoot _serverRoot;
		private readonly Root _root;
		private readonly ITimeSpanService _timeSpanService;
		/// <summary>
		/// Keyed by load cycle Id, so ContainsKey and TryRemove work by Id and a cycle appears at
		/// most once on the chart.
		/// </summary>
		private readonly IndexedObservableCollection<LoadCycleGraphDataViewModel, long> _loadCycles = new IndexedObservableCollection<LoadCycleGraphDataViewModel, long>(l => l.LoadCycle.Id);

		private ObservableCollection<MaterialStatusViewModel> _materials = new ObservableCollection<MaterialStatusViewModel>();
		private double _maxTonnage;

		private ObservableCollection<ChartMarkerViewModel> _greenMarkers = new ObservableCollection<ChartMarkerViewModel>();
		private ObservableCollection<ChartMarkerViewModel> _yellowMarkers = new ObservableCollection<ChartMarkerViewModel>();

		/// <summary>
		/// Static, so every instance shares the brushes found at the last ViewLoaded. While they
		/// are empty, GetColorForMaterial falls back to white.
		/// </summary>
		private static Brush[] _materialBrushArray = new Brush[0];
		private static Brush[] _wasteBrushArray = new Brush[0];
		
		public LoadPayloadTargetGraphViewModel(ServerRoot serverRoot, Root root, ITimeSpanService timeSpanService, IEventAggregator eventAggregator)
			: base(serverRoot, eventAggregator)
		{
			_serverRoot = serverRoot;
			_root = root;
			_timeSpanService = timeSpanService;

			// Value axis range; the 100 and 120 marker lines drawn by CreateMarkers sit inside it.
			SetMinMaxValue(50, 130);
		}

		public IndexedObservableCollection<LoadCycleGraphDataViewModel, long> LoadCycles
		{
			get { return _loadCycles; }
		}

		public ObservableCollection<ChartMarkerViewModel> GreenMarkers
		{
			get { return _greenMarkers; }
		}

		public ObservableCollection<ChartMarkerViewModel> YellowMarkers
		{
			get { return _yellowMarkers; }
		}

		/// <summary>
		/// The setter only ever grows the value. A lower or equal value is ignored, and a higher
		/// one gets a sixth of the current maximum added: current 300 and new 400 give 400 +
		/// 300*50/300 = 450, while from 0 a new 100 gives 100.
		/// </summary>
		public double MaxTonnage
		{
			get
			{
				return _maxTonnage;
			}
			set
			{
				if (value > _maxTonnage)
				{
					_maxTonnage = value + ((_maxTonnage * 50) / 300);
					RaisePropertyChanged("MaxTonnage");
				}
			}
		}

		public ObservableCollection<MaterialStatusViewModel> Materials { get { return _materials; } set { _materials = value; } }

		public void ViewLoaded(Device device, ObservableObject<object> timelineStateContext)
		{
			base.ViewLoaded(device, timelineStateContext);
			// Taken with this instance as the key and balanced by the Decrement in ViewUnloaded.
			// Brushes are loaded before the first fill so the first points already get material
			// colours.
			_serverRoot.LoadCycleReferenceCounter.Increment(this);

			InitializeBrushes();
			UpdateLoadCycles(Data.LoaderLoadCycles.Values);

			// Subscribed after the initial fill. Both handlers are removed in ViewUnloaded so the
			// services stop calling into an unloaded view model.
			_serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
			_timeSpanService.Changed += TimeSpanService_Changed;

			CreateMarkers();
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();
			_serverRoot.LoadCycleReferenceCounter.Decrement(this);

			ClearLoadCycles();

			_serverRoot.LoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;
			_timeSpanService.Changed -= TimeSpanService_Changed;
		}

		private void ServerRoot_LoadCycleEntitiesChanged(object sender, EntitiesChangedEventArgs<TruckLoadCycle> e)
		{
			// Added and removed cycles are filtered to this view's loader; any action other than
			// Add, Remove or Clear is ignored.
			if (e.Action == EntitiesChangedAction.Update)
			{
				UpdateLoadCycles(e.ChangedItems.Where(lc => IsSameDevice(lc.Loader)));
			}
			if (e.Action == EntitiesChangedAction.Remove)
			{
				RemoveLoadCycles(e.ChangedItems.Where(lc => IsSameDevice(lc.Loader)));
			}
			if (e.Action == EntitiesChangedAction.Clear)
			{
				ClearLoadCycles();
			}
		}

		private void TimeSpanService_Changed(object sender, TimeSpanChangedArgs e)
		{
			Refresh();
		}

		private void InitializeBrushes()
		{
			// Without a running WPF Application the arrays are left as they are.
			if (Application.Current != null)
			{
				_materialBrushArray = Application.Current.FindResource(Infrastructure.ResourceKeys.MaterialBrushArrayKey) as Brush[];
				_wasteBrushArray = Application.Current.FindResource(Infrastructure.ResourceKeys.WasteBrushArrayKey) as Brush[];
			}
		}

		private void UpdateLoadCycles(IEnumerable<TruckLoadCycle> loadCycles)
		{
			foreach (TruckLoadCycle loadCycle in loadCycles)
			{
                // Skips cycles already on the chart and cycles with no load time, so a cycle
                // passed in twice is shown once.
                if (!_loadCycles.ContainsKey(loadCycle.Id))
                {

                    if (loadCycle.UtcLoad.HasValue)
                    {
                        LoadCycleGraphDataViewModel loadCycleVM = new LoadCycleGraphDataViewModel(loadCycle, TimelineState, GetColorForMaterial(loadCycle.Material));
                        LoadCycles.Add(loadCycleVM);
                    }
                }
			}
			// Recomputed from the whole collection, not just from this batch.
			HasData = LoadCycles.Count > 0;

			AddLoadCyclesMaterials(loadCycles);
		}

		private void RemoveLoadCycles(IEnumerable<TruckLoadCycle> loadCycles)
		{
			foreach (TruckLoadCycle loadCycle in loadCycles)
			{
				// TryRemove ignores Ids that are not on the chart, such as cycles skipped for
				// having no load time.
				LoadCycles.TryRemove(loadCycle.Id);
			}
			HasData = LoadCycles.Count > 0;
			RemoveLoadCyclesMaterials(loadCycles);
		}

		/// <summary>
		/// Empties both the points and the material legend; used on unload, on a Clear event and at
		/// the start of Refresh.
		/// </summary>
		private void ClearLoadCycles()
		{
			LoadCycles.Clear();
			Materials.Clear();
			HasData = false;
		}


		/// <summary>
		/// Keeps one MaterialStatusViewModel per material Id, so the Single calls below find
		/// exactly one. Cycles with no material get no legend entry, although GetColorForMaterial
		/// paints them red.
		/// </summary>
		private void AddLoadCyclesMaterials(IEnumerable<TruckLoadCycle> loadCycles)
		{
			foreach (TruckLoadCycle loadCycle in loadCycles)
			{
				Material material = loadCycle.Material;
				if (material != null)
				{
					if (!_materials.Any(m => m.Material.Id == material.Id))
					{
						MaterialStatusViewModel status = new MaterialStatusViewModel(material) { Color = GetColorForMaterial(material) };
						status.AddLoadCycle(loadCycle);
						Materials.Add(status);
					}
					else
					{
						_materials.Single(m => m.Material.Id == material.Id).AddLoadCycle(loadCycle);
					}
				}
			}
		}
		
		private void RemoveLoadCyclesMaterials(IEnumerable<TruckLoadCycle> loadCycles)
		{
			foreach (TruckLoadCycle loadCycle in loadCycles)
			{
				Material material = loadCycle.Material;
				// Any guards Single, which would throw if this material had never been tallied.
				if (material != null && _materials.Any(m => m.Material.Id == material.Id))
				{
					_materials.Single(m => m.Material.Id == material.Id).RemoveLoadCycle(loadCycle);
				}
			}
		}

		/// <summary>
		/// Each line is two points, at the timeline start and end, so the chart draws it straight
		/// across the visible span. Clearing first stops a rebuild from stacking duplicate lines.
		/// </summary>
		private void CreateMarkers()
		{
			_greenMarkers.Clear();
			_yellowMarkers.Clear();

			_greenMarkers.Add(new ChartMarkerViewModel() { UtcTime = TimelineState.UtcStartTime, Value = 100, Color = Brushes.Green.Color });
			_greenMarkers.Add(new ChartMarkerViewModel() { UtcTime = TimelineState.UtcEndTime, Value = 100, Color = Brushes.Green.Color });

			// The red 120 line is held in YellowMarkers.
			_yellowMarkers.Add(new ChartMarkerViewModel() { UtcTime = TimelineState.UtcStartTime, Value = 120, Color = Brushes.Red.Color });
			_yellowMarkers.Add(new ChartMarkerViewModel() { UtcTime = TimelineState.UtcEndTime, Value = 120, Color = Brushes.Red.Color });
		}

		/// <summary>
		/// A null material maps to red. Otherwise the Id picks a brush by modulo from the waste
		/// array or the material array, so one Id always gets one colour: Id 7 with 5 brushes uses
		/// index 2. The chosen brush must be a SolidColorBrush for the cast at the end.
		/// </summary>
		private Color GetColorForMaterial(Material material)
		{
			if (material == null)
			{
				return Brushes.Red.Color;
			}

			Brush brush;
			// The uint cast keeps the modulo index non-negative even for a negative Id.
			uint key = (uint)material.Id;
			if (material.IsWaste)
			{
				brush = _wasteBrushArray.Length == 0 ? Brushes.White : _wasteBrushArray[key % _wasteBrushArray.Length];
			}
			else
			{
				brush = _materialBrushArray.Length == 0 ? Brushes.White : _materialBrushArray[key % _materialBrushArray.Length];
			}

			return ((SolidColorBrush)brush).Color;
		}

		/// <summary>
		/// Runs on time span changes: the chart is rebuilt from scratch and the markers recreated
		/// so they span the new TimelineState start and end.
		/// </summary>
		protected override void Refresh()
		{
			ClearLoadCycles();
			UpdateLoadCycles(Data.LoaderLoadCycles.Values);
			CreateMarkers();

			base.Refresh();
		}

		/// <summary>
		/// Maps a mouse Y measured from the top of the plot to an axis value, inverted because
		/// screen Y grows downward. For example, height 200 and Y 50 on a range of 50 to 130 give
		/// 50 + 80 * 150/200 = 110.
		/// </summary>
		internal void CalculateValueAtMousePosition(double ActualHeight, double mouseY)
		{
			ValueAtMousePosition = MinValue + ((MaxValue - MinValue) * ((ActualHeight - mouseY) / ActualHeight));
		}
	}
}
