/*
 * Holds one timestamped pose record for a device: an optional body pose, an optional implement
 * pose, the implement size and three single-byte values. Every property setter goes through the
 * shared Set helper, which writes the field and raises a property-changed notification only when
 * the value actually differs. CopyTo pushes each field into another instance through its public
 * setters, so the target raises its own notifications, and then lets the base class copy its part.
 */
using System;
using System.ComponentModel;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// A recorded pose of a machine's body and implement (see <see cref="valtaZo.PAMS.DataAccess.MachinePose"/>).
	/// </summary>
	public sealed class MachinePose : EntityBase
	{
		private Device _device;
		/// <summary>
		/// Starts at the base-provided UtcMinValue rather than the default DateTime.
		/// </summary>
		private DateTime _utcTimestamp = UtcMinValue;
		private Pose? _bodyPose;
		private Pose? _implementPose;
		private float _implementSize;
		private byte _fixType;
		private byte _faults;
		private byte _reason;

		public override void CopyTo(object target)
		{
			// A target of another type throws InvalidCastException here, and a null target throws
			// NullReferenceException on the next line.
			var pose = (MachinePose)target;
			pose.Device = _device;
			pose.UtcTimestamp = _utcTimestamp;
			pose.BodyPose = _bodyPose;
			pose.ImplementPose = _implementPose;
			pose.ImplementSize = _implementSize;
			pose.FixType = _fixType;
			pose.Faults = _faults;
			pose.Reason = _reason;

			base.CopyTo(target);
		}

		public Device Device
		{
			get { return _device; }
			set { Set(ref _device, value, nameof(Device)); }
		}

		public DateTime UtcTimestamp
		{
			get { return _utcTimestamp; }
			set { Set(ref _utcTimestamp, value, nameof(UtcTimestamp)); }
		}

		public Pose? BodyPose
		{
			get { return _bodyPose; }
			set { Set(ref _bodyPose, value, nameof(BodyPose)); }
		}

		public Pose? ImplementPose
		{
			get { return _implementPose; }
			set { Set(ref _implementPose, value, nameof(ImplementPose)); }
		}

		public float ImplementSize
		{
			get { return _implementSize; }
			set { Set(ref _implementSize, value, nameof(ImplementSize)); }
		}

		public byte FixType
		{
			get { return _fixType; }
			set { Set(ref _fixType, value, nameof(FixType)); }
		}

		public byte Faults
		{
			get { return _faults; }
			set { Set(ref _faults, value, nameof(Faults)); }
		}

		public byte Reason
		{
			get { return _reason; }
			set { Set(ref _reason, value, nameof(Reason)); }
		}

		private void Set<T>(ref T field, T value, string name)
		{
			// Equals(object, object) compares the nullable Pose values and boxed primitives by
			// value, so assigning an equal value raises no notification.
			if (!Equals(field, value))
			{
				field = value;
				OnPropertyChanged(new PropertyChangedEventArgs(name));
			}
		}
	}
}
