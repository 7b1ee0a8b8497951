/*
 * Holds a defect report's fields. Each settable field is paired with a commit flag that its setter
 * raises, even when the value is unchanged. ToSyncXElement first lets the base class fill the
 * element, renames it "defectreport", and then writes only the flagged fields. ReporterNotes,
 * UtcStart, UtcEnd and UtcCreated have no flag and are never written here, so they can be read and
 * set but not committed through this class.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
	/// <summary>
	/// A report of a predefined defect against a vehicle, with its repair workflow. Committed as a
	/// "defectreport" sync element holding only the fields that were set.
	/// </summary>
	public sealed class DefectReport : ModifiableDataEntityBase
	{
		private int? _deviceId, _predefinedDefectId, _reportedById;
		private string _assignedTo, _workOrder, _notes;
		private DefectReportStatus _status;
		private DateTime? _utcRepairDueDate;
		/// <summary>
		/// UtcExpiry starts at UtcMinValue and is not committed until it is set.
		/// </summary>
		private DateTime _utcExpiry = UtcMinValue;
		/// <summary>
		/// The empty array makes reading ActionTagIds safe before any value is assigned.
		/// </summary>
		private int[] _actionTagIds = new int[0];
		/// <summary>
		/// The flags start false and nothing here resets them, so a field stays committed after its
		/// first set.
		/// </summary>
		private bool _commitDeviceId, _commitPredefinedDefectId, _commitReportedById, _commitAssignedTo, _commitWorkOrder,
			_commitNotes, _commitStatus, _commitUtcRepairDueDate, _commitUtcExpiry, _commitActionTagIds;

		public int? DeviceId
		{
			get { return _deviceId; }
			set { _deviceId = value; _commitDeviceId = true; }
		}

		public int? PredefinedDefectId
		{
			get { return _predefinedDefectId; }
			set { _predefinedDefectId = value; _commitPredefinedDefectId = true; }
		}

		/// <summary>
		/// The operator who reported the defect.
		/// </summary>
		public int? ReportedById
		{
			get { return _reportedById; }
			set { _reportedById = value; _commitReportedById = true; }
		}

		public string AssignedTo
		{
			get { return _assignedTo; }
			set { _assignedTo = value; _commitAssignedTo = true; }
		}

		public string WorkOrder
		{
			get { return _workOrder; }
			set { _workOrder = value; _commitWorkOrder = true; }
		}

		/// <summary>
		/// Maintenance notes.
		/// </summary>
		public string Notes
		{
			get { return _notes; }
			set { _notes = value; _commitNotes = true; }
		}

		/// <summary>
		/// Notes the reporter entered on the device.
		/// </summary>
		public string ReporterNotes { get; set; }

		public DefectReportStatus Status
		{
			get { return _status; }
			set { _status = value; _commitStatus = true; }
		}

		public DateTime? UtcRepairDueDate
		{
			get { return _utcRepairDueDate; }
			set { _utcRepairDueDate = value; _commitUtcRepairDueDate = true; }
		}

		public DateTime UtcExpiry
		{
			get { return _utcExpiry; }
			set { _utcExpiry = value; _commitUtcExpiry = true; }
		}

		public DateTime? UtcStart { get; set; }

		public DateTime? UtcEnd { get; set; }

		public DateTime UtcCreated { get; set; } = UtcMinValue;

		/// <summary>
		/// Ids of the repair actions (defect report action tags) recorded against the report.
		/// </summary>
		public int[] ActionTagIds
		{
			get { return _actionTagIds; }
			set { _actionTagIds = value; _commitActionTagIds = true; }
		}

		public override void ToSyncXElement(SyncXElement xelm)
		{
			base.ToSyncXElement(xelm);

			// The name is set after the base call, so it replaces any name the base gave the
			// element.
			xelm.Name = (XName)"defectreport";

			if (_commitDeviceId)
				xelm.AddAttribute("srcid", _deviceId);
			if (_commitPredefinedDefectId)
				xelm.AddAttribute("defectid", _predefinedDefectId);
			if (_commitReportedById)
				xelm.AddAttribute("reportedby", _reportedById);
			// A null string is sent as an empty attribute rather than left out, so clearing a
			// field still reaches the server.
			if (_commitAssignedTo)
				xelm.AddAttribute("assignedto", _assignedTo ?? string.Empty);
			if (_commitWorkOrder)
				xelm.AddAttribute("workorder", _workOrder ?? string.Empty);
			// The status is written as its underlying integer.
			if (_commitStatus)
				xelm.AddAttribute("status", (int)_status);
			if (_commitUtcRepairDueDate)
				xelm.AddAttribute("repairdue", _utcRepairDueDate);
			// The expiry is cast to DateTime? so it takes the same AddAttribute form as the
			// nullable repair date.
			if (_commitUtcExpiry)
				xelm.AddAttribute("expirydate", (DateTime?)_utcExpiry);
			if (_commitNotes)
				xelm.Add(new XElement("notes", _notes ?? string.Empty));
			if (_commitActionTagIds)
				xelm.Add(new XElement("actions", from id in _actionTagIds select new XElement("action", new XAttribute("id", id))));
		}
	}
}
