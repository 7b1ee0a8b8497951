/*
 * Shows a device's service meter hours in a dashboard cell. In past (replay) time mode, Update
 * picks the latest stored reading at or before the replay time, and the SMUReading setter copies
 * its hours into the row model. In other modes the row model takes its value from the live
 * parameter in OnParameterUpdated. BindDevice and UnbindDevice must be called in pairs, since they
 * increment and decrement the history reference counter and add and remove the three event
 * handlers.
 */
using System;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
	public class SMUCellViewModel : ParameterDataCellViewModelBase
	{
		private ServiceMeterReading _smuReading;

		private readonly ITimeService _timeService;

		public ServiceMeterReading SMUReading
		{
			get
			{
				return _smuReading;
			}
			set
			{
				// Only a changed, non-null reading reaches the row model; setting null leaves the
				// row's last SMReading as it was, though both notifications are still raised.
				if (_smuReading != value && value != null)
				{
					base.RowModel.SMReading = value.EngineOperatingTime.TotalHours;
				}
				_smuReading = value;
				RaisePropertyChanged("SMUHours");
				RaisePropertyChanged("SMUReading");
			}
		}

		public double SMUHours
		{
			get
			{
				if (SMUReading != null)
				{
					return SMUReading.EngineOperatingTime.TotalHours;
				}
				return 0.0;
			}
		}

		public SMUCellViewModel(Device device, ServerRoot serverRoot, valtaZo.Sylar.Infrastructure.Root root, ITimeService timeService)
			: base(device, serverRoot, root, 33554688u)
		{
			_timeService = timeService;
		}

		public override void BindDevice()
		{
			base.BindDevice();
			Update();
			// Each cell counts once here, balanced by the Decrement in UnbindDevice.
			_serverRoot.ServiceMeterHistoryReferenceCounter.Increment(this);
			_root.ReplayTimeChanged += SMUHours_TimeChanged;
			_root.TimeModeChanged += SMUHours_TimeChanged;
			_serverRoot.ServiceMeterHistoryChanged += ServerRoot_ServiceMeterHistoryChanged;
		}

		private void ServerRoot_ServiceMeterHistoryChanged(object sender, EntitiesChangedEventArgs<ServiceMeterReading> e)
		{
			// A cleared history leaves no reading to show, so the cell is emptied instead of
			// searching again.
			if (e.Action == EntitiesChangedAction.Clear)
			{
				SMUReading = null;
			}
			else
			{
				Update();
			}
		}

		public override void UnbindDevice()
		{
			base.UnbindDevice();
			_serverRoot.ServiceMeterHistoryReferenceCounter.Decrement(this);
			_root.ReplayTimeChanged -= SMUHours_TimeChanged;
			_root.TimeModeChanged -= SMUHours_TimeChanged;
			_serverRoot.ServiceMeterHistoryChanged -= ServerRoot_ServiceMeterHistoryChanged;
		}

		private void SMUHours_TimeChanged(object sender, EventArgs e)
		{
			Update();
		}

		private void Update()
		{
			DateTime date = _timeService.UtcNow;
			// Outside Past mode the method returns without touching SMUReading.
			if (_root.TimeMode == TimeMode.Past)
			{
				date = _root.UtcReplayTime;
			}
			else
			{
				return;
			}
			TimeSeries<ServiceMeterReading> serviceMeterReadings = _serverRoot.GetDeviceData(_device).ServiceMeterReadings;
			if (serviceMeterReadings.Count > 0)
			{
				ServiceMeterReading value = null;
				// Takes the last reading at or before the replay time: readings at 8:00 and 10:00
				// with replay at 9:30 give the 8:00 one, while a replay before 8:00 finds none and
				// empties the cell.
				if (serviceMeterReadings.TryGetLastLessThanOrEqual(date, out var index, out value))
				{
					SMUReading = value;
				}
				else
				{
					SMUReading = null;
				}
			}
			else
			{
				SMUReading = null;
			}
		}

		protected override bool IsUptoDate()
		{
			if (_root.TimeMode == TimeMode.Past)
			{
				return true;
			}
			// A default reading time means no reading has arrived, so the cell counts as stale.
			if (base.Parameter != null && base.Parameter.UtcReadingTime != default(DateTime))
			{
				return _timeService.UtcNow - base.Parameter.UtcReadingTime < global::valtaZo.Sylar.Modules.PAMS.Server.Properties.Settings.Default.DashboardDataExpirationTime;
			}
			return false;
		}

		protected override void OnParameterUpdated()
		{
			base.OnParameterUpdated();
			base.RowModel.SMReading = Convert.ToDouble(base.Parameter.Value);
		}
	}
}
