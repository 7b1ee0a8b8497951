using System.Xml.Linq;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
	/// <summary>
	/// A defect from the tree of defects an operator or maintainer can report against a vehicle.
	/// Severity and the out-of-service flag are written only after they have been set.
	/// </summary>
	public sealed class PredefinedDefect : TreeStructuredEntityBase
	{
		private byte _severity;
		private bool _outOfService;
		private bool _commitSeverity, _commitOutOfService;

		public byte Severity
		{
			get { return _severity; }
			set { _severity = value; _commitSeverity = true; }
		}

		/// <summary>
		/// Whether a report of this defect puts the vehicle out of service.
		/// </summary>
		public bool OutOfService
		{
			get { return _outOfService; }
			set { _outOfService = value; _commitOutOfService = true; }
		}

		public override void ToSyncXElement(SyncXElement xelm)
		{
			base.ToSyncXElement(xelm);

			xelm.Name = (XName)"defect";
			if (_commitSeverity)
				xelm.AddAttribute("severity", (int)_severity);
			if (_commitOutOfService)
				xelm.AddAttribute("oos", _outOfService);
		}
	}
}
