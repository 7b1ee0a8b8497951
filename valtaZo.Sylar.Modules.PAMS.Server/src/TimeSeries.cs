/*
 * Keeps entities sorted by time. TimeSeries2 keys each entity by its selected time paired with its
 * Id, so entries can share a time. TimedStatusSeries finds the latest enabled record at or before
 * a moment.
 */
using System;
using System.Collections.Generic;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class TimeSeries<T> : SortedList<DateTime, T>
	{
		public TimeSeries()
		{
		}
	}

	public class TimedStatusSeries<T> : TimeSeries2<T> where T : TimedStatusRecord
	{
		public TimedStatusSeries() : base(t => t.UtcStart) { }

		public bool TryGetLastEnabledAtOrBefore( DateTime t, out int index, out T value)
		{
			// Pairing t with long.MaxValue makes this key sort after every entry stamped exactly
			// t, so those entries count as at or before t.
			var key = new Tuple<DateTime, long>(t, long.MaxValue);

			if (this.TryGetIndexOfLastLessThanOrEqual( key, out index))
			{
				if (TryGetLastEnabledAtOrBefore(ref index))
				{
					value = this.Values[index];
					return true;
				}
			}

			value = null;
			return false;
		}

		public bool TryGetLastEnabledAtOrBefore(ref int index )
		{
			// Steps back past disabled records. For example, with one record enabled at 10:00 and
			// one disabled at 10:05, a query at 10:07 starts at index 1 and returns index 0.
			while (index >= 0 && !this.Values[index].IsEnabled)
				index--;

			return index >= 0;
		}
	}

	public class TimeSeries2<T> : SortedList<Tuple<DateTime, long>, T> where T : EntityBase
	{
		readonly Func<T, DateTime?> _timeSelector;

		public TimeSeries2(Func<T, DateTime?> timeSelector)
		{
			_timeSelector = timeSelector;
		}

		public bool TryAdd(T value)
		{
			var dt = _timeSelector(value);

			if (dt.HasValue)
			{
				var key = new Tuple<DateTime, long>(dt.Value, value.Id);
				// SortedList rejects duplicate keys, so adding the same time and Id twice throws.
				// A null time skips the add and returns false.
				this.Add(key, value);
				return true;
			}

			return false;
		}

		public void Remove(T value)
		{
			var dt = _timeSelector(value);

			if (dt.HasValue)
			{
				var key = new Tuple<DateTime, long>(dt.Value, value.Id);
				this.Remove(key);
			}
		}
	}
}
