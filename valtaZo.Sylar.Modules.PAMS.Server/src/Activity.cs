/*
 * Tree-structured entity that adds a work state, copied along with the base fields and announced
 * only when it actually changes.
 */
using System.ComponentModel;
using valtaZo.Sylar.Common;
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class Activity : TreeStructuredEntityBase<Activity>
	{
		public override void CopyTo(object target)
		{
			(target as Activity).WorkState = this._workState;
			base.CopyTo(target);
		}

		private WorkState _workState;
		public WorkState WorkState
		{
			get { return _workState; }
			set
			{
				if (value != _workState)
				{
					_workState = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(WorkState)));
				}
			}
		}
	}
}
