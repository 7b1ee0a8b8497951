/*
 * Models one assignment of a design file to a device. It carries transfer progress, timing,
 * activity and status fields, and every set of those fields raises PropertyChanged. Identity is
 * the (File, Device) pair, so two instances with the same pair are equal whatever their progress.
 * CopyTo moves the changing fields from a newly received instance onto the one already held.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using valtaZo.Sylar.Common;
using PelleTor;
using System.Windows.Media.Media3D;
using System.IO;
using PelleTor.Extensions;
using System.Windows;
using valtaZo.Sylar.Infrastructure;
using iFileManager.Data;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class Assignment : SelectableBase
    {
        private DateTime? _utcInProgressFrom;
        private DateTime? _utcCompletedOn;
        private DateTime? _utcLastUpdated;
        private int? _filePercentageTransferred;
        private bool _active;
        private AssignmentStatus _status;

        public Assignment(DesignFile file, Device device)
        {
            File = file;
            Device = device;
        }

        /// <summary>
        /// Copies the six mutable fields through the target's setters, so each copied value raises
        /// PropertyChanged on the target. File and Device are get-only and stay as they are on the
        /// target.
        /// </summary>
        internal void CopyTo(Assignment existing)
        {
            existing.FilePercentageTransferred = FilePercentageTransferred;
            existing.UtcInProgressFrom = UtcInProgressFrom;
            existing.IsActive = IsActive;
            existing.UtcCompletedOn = UtcCompletedOn;
            existing.UtcLastUpdated = UtcLastUpdated;
            existing.Status = Status;
        }

        public DesignFile File { get; }
        public Device Device { get; }

        public DateTime? UtcInProgressFrom
        {
            get { return _utcInProgressFrom; } 
            set { _utcInProgressFrom = value; base.RaisePropertyChanged(nameof(UtcInProgressFrom)); }
        }

        public DateTime? UtcCompletedOn
        {
            get { return _utcCompletedOn; }
            set { _utcCompletedOn = value; base.RaisePropertyChanged(nameof(UtcCompletedOn)); }
        }

        public DateTime? UtcLastUpdated
        {
            get { return _utcLastUpdated; }
            set { _utcLastUpdated = value; base.RaisePropertyChanged(nameof(UtcLastUpdated)); }
        }

        public int? FilePercentageTransferred
        {
            get { return _filePercentageTransferred; }
            set { _filePercentageTransferred = value; base.RaisePropertyChanged(nameof(FilePercentageTransferred)); }
        }

        public bool IsActive
        {
            get { return _active; }
            set { _active = value; base.RaisePropertyChanged(nameof(IsActive)); }
        }

        public AssignmentStatus Status
        {
            get { return _status; }
            set { _status = value; base.RaisePropertyChanged(nameof(Status)); }
        }

        /// <summary>
        /// Two assignments are equal when both File and Device compare equal through their own
        /// Equals. Progress, status, activity and timestamps play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Assignment;
            return
                other != null &&
                EqualityComparer<DesignFile>.Default.Equals(File, other.File) &&
                EqualityComparer<Device>.Default.Equals(Device, other.Device);
        }

        /// <summary>
        /// Folds the hash of File and then of Device into a fixed seed with a fixed multiplier,
        /// matching Equals so that equal pairs hash alike. In an unchecked context the
        /// multiplication simply wraps on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1504784140;
            hashCode = hashCode * -1521134295 + EqualityComparer<DesignFile>.Default.GetHashCode(File);
            hashCode = hashCode * -1521134295 + EqualityComparer<Device>.Default.GetHashCode(Device);
            return hashCode;
        }


    }
}
