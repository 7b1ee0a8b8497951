/*
 * Holds a UTC start and end time and raises PropertyChanged for each one that actually changes.
 * Set assigns the start before the end, so between the two events listeners can see the new start
 * with the old end. Clone copies the backing fields directly, giving a new instance with no
 * subscribers and raising no events. Nothing checks that the start precedes the end.
 */
using System;
using System.ComponentModel;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// The time range a timeline shows, handed to the timeline regions as their context.
    /// </summary>
    public class TimelineState : INotifyPropertyChanged, ICloneable
    {
        private DateTime _utcStartTime;
        private DateTime _utcEndTime;

        public DateTime UtcStartTime
        {
            get => _utcStartTime;
            set { if (value != _utcStartTime) { _utcStartTime = value; OnPropertyChanged(nameof(UtcStartTime)); } }
        }

        public DateTime UtcEndTime
        {
            get => _utcEndTime;
            set { if (value != _utcEndTime) { _utcEndTime = value; OnPropertyChanged(nameof(UtcEndTime)); } }
        }

        public void Set(DateTime utcStartTime, DateTime utcEndTime)
        {
            UtcStartTime = utcStartTime;
            UtcEndTime = utcEndTime;
        }

        public void Set(TimelineState state) => Set(state.UtcStartTime, state.UtcEndTime);

        public object Clone() => new TimelineState { _utcStartTime = _utcStartTime, _utcEndTime = _utcEndTime };

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
