/*
 * Models one loader load cycle: the loader, the truck it fills, tonnage and target, material,
 * fuel, passes, durations, tramming distance, start and end times and flags, plus its individual
 * load passes keyed by Id. Setters notify only on a real change, and the time setters reject
 * non-UTC values. Validation either hands everything to a supplied Validator or checks truck,
 * material and tonnage in turn. CopyTo brings another cycle into line, including adding, updating
 * and removing its passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class LoaderLoadCycle : EntityBase, IHaveTimeSpan, IHaveUnit
	{
		public bool IsEnabled
		{
			get => _isEnabled;
			set { if (value != _isEnabled) { _isEnabled = value; OnPropertyChanged(); } }
		}

		public Device Device
		{
			get => _device;
			set { if (value != _device) { _device = value; OnPropertyChanged(); } }
		}

		public Device Truck
		{
			get => _truck;
			set { if (value != _truck) { _truck = value; OnPropertyChanged(); } }
		}

		public double? Tonnage
		{
			get => _tonnage;
			set { if (value != _tonnage) { _tonnage = value; OnPropertyChanged(); } }
		}

		/// <summary>
		/// Tonnage divided by the material's density, e.g. 120 t at density 2.4 gives 50. The
		/// result is null when the material is missing, its density is not above zero, or the
		/// tonnage is null. Nothing notifies when this value changes.
		/// </summary>
		public double? Volume
			=> (_material?.Density > 0) ? _tonnage / _material.Density : default;

		public double? TargetTons
		{
			get => _targetTons;
			set { if (value != _targetTons) { _targetTons = value; OnPropertyChanged(); } }
		}

		public double? FuelUsed
		{
			get => _fuelUsed;
			set { if (value != _fuelUsed) { _fuelUsed = value; OnPropertyChanged(); } }
		}

		public int? LoaderPasses
		{
			get => _loaderPasses;
			set { if (value != _loaderPasses) { _loaderPasses = value; OnPropertyChanged(); } }
		}

		public TruckLoadCycle TruckLoadCycle
		{
			get => _truckLoadCycle;
			set { if (value != _truckLoadCycle) { _truckLoadCycle = value; OnPropertyChanged(); } }
		}

		public TimeSpan? LoadDuration
		{
			get => _loadDuration;
			set { if (value != _loadDuration) { _loadDuration = value; OnPropertyChanged(); } }
		}

		public TimeSpan? RunTime
		{
			get => _runTime;
			set { if (value != _runTime) { _runTime = value; OnPropertyChanged(); } }
		}

		public TimeSpan? HangDuration
		{
			get => _hangDuration;
			set { if (value != _hangDuration) { _hangDuration = value; OnPropertyChanged(); } }
		}

		public TimeSpan? TrammingDuration
		{
			get => _trammingDuration;
			set { if (value != _trammingDuration) { _trammingDuration = value; OnPropertyChanged(); } }
		}

		public double? TrammingDistance
		{
			get => _trammingDistance;
			set { if (value != _trammingDistance) { _trammingDistance = value; OnPropertyChanged(); } }
		}

		public DateTime? UtcStart
		{
			get => _utcStart;
			set
			{
				// The kind is checked before the comparison, so non-UTC input throws even if it is
				// equal to the current value; null is allowed.
				if (value.HasValue && value.Value.Kind != DateTimeKind.Utc) throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				if (value != _utcStart) { _utcStart = value; OnPropertyChanged(); };
			}
		}

		public DateTime? UtcEnd
		{
			get => _utcEnd;
			set
			{
				if (value.HasValue && value.Value.Kind != DateTimeKind.Utc) throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				if (value != _utcEnd) { _utcEnd = value; OnPropertyChanged(); }
			}
		}

		public Material Material
		{
			get => _material;
			set { if (value != _material) { _material = value; OnPropertyChanged(); } }
		}

		public LoaderLoadCycleFlags Flags
		{
			get => _flags;
			set { if (value != _flags) { _flags = value; OnPropertyChanged(); } }
		}

		public DateTime UtcLastModified
		{
			get => _utcLastModified;
			set
			{
				if (value.Kind != DateTimeKind.Utc) throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				if (value != _utcLastModified) { _utcLastModified = value; OnPropertyChanged(); }
			}
		}
		/// <summary>
		/// Starts at UtcMinValue because CopyTo passes it through a setter that rejects any kind
		/// other than Utc.
		/// </summary>
		private DateTime _utcLastModified = UtcMinValue;

		public DateTime UtcCreated
		{
			get => _utcCreated;
			set
			{
				if (value.Kind != DateTimeKind.Utc) throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				if (value != _utcCreated) { _utcCreated = value; OnPropertyChanged(); }
			}
		}
		private DateTime _utcCreated = UtcMinValue;

		/// <summary>
		/// When set, it replaces the built-in checks in Validate entirely; it receives the cycle
		/// and the column name.
		/// </summary>
		public Func<LoaderLoadCycle, string, string> Validator
		{
			get => _validator;
			set { if (value != _validator) { _validator = value; OnPropertyChanged(); } }
		}

		public LoaderLoadCycle()
		{
			// Keyed by each pass's Id, which CopyTo relies on for ContainsKey.
			LoaderLoadPasses = new IndexedObservableCollection<LoaderLoadPass, long>(entity => entity.Id);
		}

		/// <summary>
		/// An empty columnName validates the whole cycle and returns the first failure in the order
		/// truck, material, tonnage; otherwise only the named column is checked. Tonnage passes
		/// from 0 to 1000 inclusive, but 0 passes only with ZeroTonsAllowed: null, -1 or 1000.5
		/// fail, and so does 0 without the flag. An empty string means valid.
		/// </summary>
		protected override string Validate(string columnName = "")
		{
			if (_validator != null)
				return _validator(this, columnName);

			if (string.IsNullOrEmpty(columnName) || columnName == "Truck")
				if (Truck == null)
					return "Truck not set";

			if (string.IsNullOrEmpty(columnName) || columnName == "Material")
				if (Material == null)
					return "Material not set";

			if (string.IsNullOrEmpty(columnName) || columnName == "Tonnage")
				if (Tonnage == null || (Tonnage < 0 || (Tonnage == 0 && !Flags.HasFlag(LoaderLoadCycleFlags.ZeroTonsAllowed))) || Tonnage > 1000)
					return "Tonnage is invalid";

			return string.Empty;
		}

		public override void CopyTo(object target)
		{
			// The target must be a LoaderLoadCycle; otherwise c is null and the first assignment
			// throws NullReferenceException.
			var c = target as LoaderLoadCycle;
			c.IsEnabled = _isEnabled;
			c.Device = _device;
			c.TruckLoadCycle = _truckLoadCycle;
			c.Truck = _truck;
			c.Tonnage = _tonnage;
			c.TargetTons = _targetTons;
			c.FuelUsed = _fuelUsed;
			c.LoaderPasses = _loaderPasses;
			c.LoadDuration = _loadDuration;
			c.HangDuration = _hangDuration;
			c.TrammingDuration = _trammingDuration;
			c.TrammingDistance = _trammingDistance;
			c.RunTime = _runTime;
			c.UtcStart = _utcStart;
			c.UtcEnd = _utcEnd;
			c.Material = _material;
			c.Flags = _flags;
			c.UtcLastModified = _utcLastModified;
			c.UtcCreated = _utcCreated;

			// Passes the target has but this cycle lacks are listed before any copying, and ToList
			// keeps the removal loop from enumerating a collection it is changing.
			var deletedLoaderLoadPasses = c.LoaderLoadPasses.Where(l => !LoaderLoadPasses.ContainsKey(l.Id)).ToList();

			// Each source pass goes through CopyOrAddEntity on the target's collection, so the
			// target ends up holding every source pass.
			foreach (var loaderLoadPass in LoaderLoadPasses)
				c.LoaderLoadPasses.CopyOrAddEntity(loaderLoadPass);

			foreach (var deletedLoaderLoadPass in deletedLoaderLoadPasses)
				c.LoaderLoadPasses.Remove(deletedLoaderLoadPass);

			// Base fields are copied after the cycle's own fields and passes.
			base.CopyTo(target);
		}

		public IndexedObservableCollection<LoaderLoadPass, long> LoaderLoadPasses { get; }
		/// <summary>
		/// Reads through Device, so it throws NullReferenceException when Device is not set.
		/// </summary>
		public Unit Unit => Device.Unit;
		#region Private
		private bool _isEnabled;
		private Device _device;
		private Device _truck;
		private double? _tonnage;
		private double? _targetTons;
		private double? _fuelUsed;
		private TruckLoadCycle _truckLoadCycle;
		private int? _loaderPasses;
		private TimeSpan? _loadDuration;
		private TimeSpan? _runTime;
		private TimeSpan? _hangDuration;
		private TimeSpan? _trammingDuration;
		private double? _trammingDistance;
		private DateTime? _utcStart;
		private DateTime? _utcEnd;
		private Material _material;
		private LoaderLoadCycleFlags _flags;
		private Func<LoaderLoadCycle, string, string> _validator;
		#endregion
	}
}
