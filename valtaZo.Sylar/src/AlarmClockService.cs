/*
 * Rings once, after a UTC alarm time has passed, using a scheduler whose interval is limited by
 * MinInterval and MaxInterval. Each tick stops the scheduler and checks the remaining time again,
 * so a long wait is covered by several ticks. Ring fires on the first tick that finds the alarm
 * strictly in the past.
 */
using System;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
	public class AlarmClockService : IAlarmClockService
	{
		private readonly Common.ISchedulerService _schedulerService;
		private readonly ITimeService _timeService;
		private DateTime _utcAlarm;

		public AlarmClockService(Common.ISchedulerService schedulerService, ITimeService timeService)
		{
			_schedulerService = schedulerService;
			_timeService = timeService;
			_schedulerService.Tick += _timer_Tick;
		}

		public void Set(DateTime utcAlarm)
		{
			// Local and Unspecified kinds are rejected because the alarm is compared against
			// ITimeService.UtcNow.
			if (utcAlarm.Kind != DateTimeKind.Utc)
			{
				throw new ArgumentException("DateTimeKind must be UTC");
			}

			_utcAlarm = utcAlarm;
			SetIntervalAndStartTimer();
		}

		public void Stop()
		{
			_schedulerService.Stop();
		}

		public event EventHandler Ring;

		private void _timer_Tick(object sender, EventArgs e)
		{
			_schedulerService.Stop();
			// if more time remains, set a new interval and start the timer
			if (_utcAlarm >= _timeService.UtcNow)
			{
				SetIntervalAndStartTimer();
			}
			else
			{
				OnRing(EventArgs.Empty);
			}
		}

		private void OnRing(EventArgs e)
		{
			Ring?.Invoke(this, e);
		}

		private void SetIntervalAndStartTimer()
		{
			// An alarm already in the past gives a negative span. TimeSpanHelper.Clamp receives it
			// together with the scheduler limits, and the next tick then rings.
			var untilAlarm = _utcAlarm - _timeService.UtcNow;
			_schedulerService.Interval = Common.TimeSpanHelper.Clamp(untilAlarm, _schedulerService.MinInterval,
				_schedulerService.MaxInterval);
			_schedulerService.Start();
		}
	}
}
