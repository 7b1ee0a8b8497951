/*
 * Holds one nullable cycle-time sample for data binding: total and average queue time and
 * waiting-on-truck time, plus the UTC time it belongs to.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
	public class CycleTimesDataViewModel : NotificationObject
	{
		#region Properties

		private Nullable<TimeSpan> _avgQueueTime;
		private Nullable<TimeSpan> _avgWaitingOnTruckTime;

		private Nullable<TimeSpan> _totalQueueTime;
		private Nullable<TimeSpan> _totalWaitingOnTruckTime;

		/// <summary>
		/// Unlike the other values, UtcTime raises no PropertyChanged when set.
		/// </summary>
		private DateTime _utcTime;

		#endregion Properties

		#region Component Binding Properties

		public DateTime UtcTime
		{
			get { return _utcTime; }
			set
			{
				_utcTime = value;
			}
		}

		/// <summary>
		/// QueueTime and WaitingOnTruckTime expose the total fields; a null value means there is no
		/// time to show.
		/// </summary>
		public Nullable<TimeSpan> QueueTime
		{
			get { return _totalQueueTime; }
			set
			{
				_totalQueueTime = value;
				// The string must match the property name exactly, or bound controls will not
				// refresh.
				RaisePropertyChanged("QueueTime");
			}
		}

		public Nullable<TimeSpan> WaitingOnTruckTime
		{
			get { return _totalWaitingOnTruckTime; }
			set
			{
				_totalWaitingOnTruckTime = value;
				RaisePropertyChanged("WaitingOnTruckTime");
			}
		}

		public Nullable<TimeSpan> AvgQueueTime
		{
			get { return _avgQueueTime; }
			set
			{
				_avgQueueTime = value;
				RaisePropertyChanged("AvgQueueTime");
			}
		}

		public Nullable<TimeSpan> AvgWaitingOnTruckTime
		{
			get { return _avgWaitingOnTruckTime; }
			set
			{
				_avgWaitingOnTruckTime = value;
				RaisePropertyChanged("AvgWaitingOnTruckTime");
			}
		}

		#endregion Component Binding Properties

		#region Instantiation

		public CycleTimesDataViewModel()
		{
		}

		#endregion Instantiation
	}
}
