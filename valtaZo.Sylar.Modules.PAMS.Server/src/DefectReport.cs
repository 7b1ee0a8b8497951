/*
 * Holds one defect report: the device, the predefined defect, the reporting operator, the
 * assignee, notes, work order, repair-due, start, end and expiry times, status and the action
 * tags. Every setter raises PropertyChanged only when the value differs, and every time setter
 * throws ArgumentException for a DateTime whose kind is not Utc. CopyTo pushes each field through
 * the target's own setters, so the target raises its own notifications, and then calls
 * EntityBase.CopyTo.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using valtaZo.Sylar.Infrastructure;

using SD = System.Drawing;
using SW = System.Windows;
using IVLV = valtaZo.Sylar.Infrastructure;
using NETL = System.Linq;
using PAMS = valtaZo.PAMS.DataAccess;
using PREDEF = valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class DefectReport : EntityBase
    {
        private Device _device = null;
        private PredefinedDefect _defect = null;
        private Operator _reportedBy = null;
        private string _assignedTo = string.Empty;
        private DateTime? _utcRepairDueDate = null;
        private string _notes = string.Empty;
        private string _reporterNotes = string.Empty;
        private string _workOrder = string.Empty;
        private DateTime? _utcStart = null;
        private DateTime? _utcEnd = null;
        /// <summary>
        /// CopyTo sends these values through setters that throw on any kind other than Utc, so the
        /// starting value must carry Utc kind; default(DateTime) is Unspecified and would be
        /// rejected.
        /// </summary>
        private DateTime _utcExpiry = EntityBase.UtcMinValue;
        private valtaZo.PAMS.DataAccess.DefectReportStatus _status;
        private DateTime _utcLastModified = EntityBase.UtcMinValue;
        private DateTime _utcCreated = EntityBase.UtcMinValue;
        /// <summary>
        /// Starts as an empty array, not null, so IsActioned and ActionsLength work before any
        /// actions are assigned.
        /// </summary>
        private Tag[] _actions = new Tag[0];

        /// <summary>
        /// Compared by reference, so assigning a different but equal instance still raises the
        /// event.
        /// </summary>
        public Device Device { get => _device; set { if (!object.ReferenceEquals(value, _device)) { _device = value; OnPropertyChanged(new PropertyChangedEventArgs("Device")); } } }

        public PredefinedDefect Defect { get => _defect; set { if (!object.ReferenceEquals(value, _defect)) { _defect = value; OnPropertyChanged(new PropertyChangedEventArgs("Defect")); } } }

        public Operator ReportedBy { get => _reportedBy; set { if (!object.ReferenceEquals(value, _reportedBy)) { _reportedBy = value; OnPropertyChanged(new PropertyChangedEventArgs("ReportedBy")); } } }

        /// <summary>
        /// String != compares text, so setting the same text again raises nothing; null is accepted
        /// here.
        /// </summary>
        public string AssignedTo { get => _assignedTo; set { if (value != _assignedTo) { _assignedTo = value; OnPropertyChanged(new PropertyChangedEventArgs("AssignedTo")); } } }

        /// <summary>
        /// The kind is checked before the comparison, so a non-UTC value throws even when it equals
        /// the current one; null passes and clears the date.
        /// </summary>
        public DateTime? UtcRepairDueDate { get => _utcRepairDueDate; set { if (value.HasValue && value.Value.Kind != DateTimeKind.Utc) { throw new ArgumentException("DateTime kind must be Utc", "value"); } if (value != _utcRepairDueDate) { _utcRepairDueDate = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcRepairDueDate")); } } }

        public string Notes { get => _notes; set { if (value != _notes) { _notes = value; OnPropertyChanged(new PropertyChangedEventArgs("Notes")); } } }

        /// <summary>
        /// A null value is ignored: the old notes stay and no event is raised.
        /// </summary>
        public string ReporterNotes { get => _reporterNotes; set {  if (value != null && !value.Equals(_reporterNotes)) { _reporterNotes = value; OnPropertyChanged(new PropertyChangedEventArgs("ReporterNotes")); } } }

        /// <summary>
        /// Like ReporterNotes, null leaves the current work order in place.
        /// </summary>
        public string WorkOrder { get => this._workOrder; set { if (value != null && !value.Equals(this._workOrder)) { this._workOrder = value; OnPropertyChanged(new PropertyChangedEventArgs("WorkOrder")); } } }

        public DateTime? UtcStart { get => _utcStart; set { if (value.HasValue && value.Value.Kind != DateTimeKind.Utc) { throw new ArgumentException("DateTime kind must be Utc", "value"); } if (value != _utcStart) { _utcStart = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcStart")); } } }

        public DateTime? UtcEnd { get => _utcEnd; set { if (value.HasValue && value.Value.Kind != DateTimeKind.Utc) { throw new ArgumentException("DateTime kind must be Utc", "value"); } if (value != _utcEnd) { _utcEnd = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcEnd")); } } }

        public DateTime UtcExpiry { get => _utcExpiry; set { if (value.Kind != DateTimeKind.Utc) { throw new ArgumentException("DateTime kind must be Utc", "value"); } if (!value.Equals(_utcExpiry)) { _utcExpiry = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcExpiry")); } } }

        public valtaZo.PAMS.DataAccess.DefectReportStatus Status { get => _status; set { if (!value.Equals(_status)) { _status = value; OnPropertyChanged(new PropertyChangedEventArgs("Status")); } } }

        public DateTime UtcLastModified { get => _utcLastModified; set { if (value.Kind != DateTimeKind.Utc) { throw new ArgumentException("DateTime kind must be Utc", "value"); } if (!value.Equals(_utcLastModified)) { _utcLastModified = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcLastModified")); } } }

        public DateTime UtcCreated { get => _utcCreated; set { if (value.Kind != DateTimeKind.Utc) { throw new ArgumentException("DateTime kind must be Utc", "value"); } if (!value.Equals(_utcCreated)) { _utcCreated = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcCreated")); } } }

        /// <summary>
        /// Replacing the array is the only change that notifies; editing elements in place raises
        /// nothing. The two derived properties are raised as well, because they read this array.
        /// </summary>
        public Tag[] Actions
        {
            get => _actions;
            set
            {
                // Reference comparison: any new array notifies, even with the same tags.
                if (value != _actions)
                {
                    _actions = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Actions"));
                    OnPropertyChanged(new PropertyChangedEventArgs("IsActioned"));
                    OnPropertyChanged(new PropertyChangedEventArgs("ActionsLength"));
                } 
            } 
        }

        /// <summary>
        /// True when at least one tag exists; for example, an empty array gives false and
        /// ActionsLength 0.
        /// </summary>
        public bool IsActioned => Actions.Any();

        public int ActionsLength => Actions.Length;

        public override string ToString() => $"Defect report id={ Id.ToString() }";
        
        /// <summary>
        /// The target must be a DefectReport; otherwise the as-cast yields null and the first
        /// assignment throws NullReferenceException. Device, Defect and ReportedBy are shared
        /// references, while Actions is copied into a new array so later array changes on one side
        /// don't reach the other. That new array also means the target always raises Actions,
        /// IsActioned and ActionsLength.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as DefectReport).Device = _device; 
            (target as DefectReport).Defect = _defect;
            (target as DefectReport).ReportedBy = _reportedBy;
            (target as DefectReport).AssignedTo = _assignedTo;
            (target as DefectReport).UtcRepairDueDate = _utcRepairDueDate;
            (target as DefectReport).Notes = _notes;
            (target as DefectReport).ReporterNotes = _reporterNotes;
            (target as DefectReport).WorkOrder = _workOrder;
            (target as DefectReport).UtcStart = _utcStart;
            (target as DefectReport).UtcEnd = _utcEnd;
            (target as DefectReport).UtcExpiry = _utcExpiry;
            (target as DefectReport).Status = _status;
            (target as DefectReport).UtcLastModified= _utcLastModified;
            (target as DefectReport).UtcCreated = _utcCreated;
            (target as DefectReport).Actions = _actions.ToArray();
            // Base fields are copied after this class's fields.
            base.CopyTo(target);
        }
    }
}
