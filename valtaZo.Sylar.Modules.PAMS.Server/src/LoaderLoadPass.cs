/*
 * Records one loader pass: optional tonnage, the load cycle it belongs to, and UTC start, end,
 * created and last-modified times. Every time setter rejects a value whose Kind is not Utc. The
 * nullable start and end accept null. CopyTo copies each value through the target's setters, so
 * the same checks and change notifications apply there.
 */
using System;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class LoaderLoadPass : EntityBase, IHaveTimeSpan
	{
		public double? Tonnage
		{
			get => _tonnage;
			set { if (value != _tonnage) { _tonnage = value; OnPropertyChanged(); } }
		}

		public int LoadCycleId
		{
			get => _loadCycleId;
			set { if (value != _loadCycleId) { _loadCycleId = value; OnPropertyChanged(); } }
		}

		public DateTime? UtcStart
		{
			get => _utcStart;
			set
			{
				// Kind is checked before equality, so a Local or Unspecified value throws
				// ArgumentException even if it matches the stored value. Null skips the check.
				if (value.HasValue && value.Value.Kind != DateTimeKind.Utc) throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				if (value != _utcStart) { _utcStart = value; OnPropertyChanged(); }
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

		public DateTime UtcLastModified
		{
			get => _utcLastModified;
			set
			{
				if (value.Kind != DateTimeKind.Utc) throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				if (value != _utcLastModified) { _utcLastModified = value; OnPropertyChanged(); }
			}
		}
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
		/// Assigning through the target's validating setters runs the Utc checks again on the
		/// target and raises notifications only for changed values.
		/// </summary>
		public override void CopyTo(object target)
		{
			(target as LoaderLoadPass).Tonnage = _tonnage;
			(target as LoaderLoadPass).LoadCycleId = _loadCycleId;
			(target as LoaderLoadPass).UtcStart = _utcStart;
			(target as LoaderLoadPass).UtcEnd = _utcEnd;
			(target as LoaderLoadPass).UtcLastModified = _utcLastModified;
			(target as LoaderLoadPass).UtcCreated = _utcCreated;

			base.CopyTo(target);
		}
		#region Private
		private double? _tonnage;
		private int _loadCycleId;
		private DateTime? _utcStart;
		private DateTime? _utcEnd;
		#endregion
	}
}
