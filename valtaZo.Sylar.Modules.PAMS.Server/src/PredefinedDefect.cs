/*
 * Adds a severity byte and an out-of-service flag to a tree-structured defect entry. The setters
 * notify on change, but CopyTo writes the target's fields directly, so the target raises none.
 */
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class PredefinedDefect : TreeStructuredEntityBase<PredefinedDefect>
	{
		public byte Severity
		{
			get => _severity;
			set { if (value != _severity) { _severity = value; OnPropertyChanged(); } }
		}

		public bool OutOfService
		{
			get => _outOfService;
			set { if (value != _outOfService) { _outOfService = value; OnPropertyChanged(); } }
		}

		public override void CopyTo(object target)
		{
			(target as PredefinedDefect)._severity = _severity;
			(target as PredefinedDefect)._outOfService = _outOfService;

			base.CopyTo(target);
		}
		#region Private
		private byte _severity;
		private bool _outOfService;
		#endregion
	}
}
