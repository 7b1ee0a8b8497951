/*
 * Keeps unfinished status events on a stack and every pushed event in a history, and exposes the
 * newest unfinished one as TopStatus for a single status display. Each PushStatus call records the
 * event, makes it the top if it is unfinished, and clears Epilog. The service listens for property
 * changes on the current top event only. When that event finishes, its epilog is copied and the
 * finished events are popped off the top of the stack. The mouse cursor follows the newest
 * unfinished event that carries one. A background DispatcherTimer removes history entries one at a
 * time once they are an hour old.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    /// <summary>
    /// The StatusService is a component that tracks status events 
    /// and makes them available for display in one place.
    /// Only the top level status event is shown, but the service
    /// maintains an history of all status events as well as the
    /// stack of status events that are still in progress.
    /// </summary>
    public class StatusService : IStatusService, INotifyPropertyChanged
    {
        /// <summary>
        /// Status events older than MaxStatusAge are removed from the history.
        /// </summary>
        private static readonly TimeSpan MaxStatusAge = new TimeSpan(1, 0, 0);

        /// <summary>
        /// The timer that triggers a history record removal.
        /// </summary>
        private readonly DispatcherTimer _pruneTimer;

        /// <summary>
        /// Top status is the status that is currently being displayed.
        /// </summary>
        private Status topStatus = null;

        /// <summary>
        /// Status gets the message that will be displayed after the TopStatus
        /// is gone and the system is idle.
        /// </summary>
        private string epilog;

        /// <summary>
        /// The current status event stack
        /// </summary>
        private readonly ObservableCollection<Status> stack = new ObservableCollection<Status>();

        /// <summary>
        /// The status event history
        /// </summary>
        private readonly ObservableCollection<Status> history = new ObservableCollection<Status>();

        private DateTime lastPruneTime = DateTime.Now;

        /// <summary>
        /// Gets the stack of status events that are in progress.
        /// <seealso cref="History"/>
        /// </summary>
        public ObservableCollection<Status> Stack
        {
            get { return stack; }
        }

        /// <summary>
        /// Gets the history of status events.
        /// </summary>
        public ObservableCollection<Status> History
        {
            get { return history; }
        }

        /// <summary>
        /// Gets the status event that is currently displayed.
        /// </summary>
        public Status TopStatus
        {
            get
            {
                return topStatus;
            }
            private set
            {
                // Returning early on the same instance avoids unsubscribing and resubscribing the
                // handler and raising a needless change notification.
                if (value == topStatus)
                {
                    return;
                }

                // Only the displayed status is subscribed, so a status lower in the stack that
                // finishes raises nothing here; PopStatus removes it later, once everything above
                // it is gone.
                if (topStatus != null)
                {
                    topStatus.PropertyChanged -= HandleStatusPropertyChangedEvent;
                }

                topStatus = value;

                if (topStatus != null)
                {
                    topStatus.PropertyChanged += HandleStatusPropertyChangedEvent;
                }

                OnPropertyChanged(new PropertyChangedEventArgs("TopStatus"));

            }
        }

        /// <summary>
        /// Gets the Epilog message to show when all status events
        /// have finished.
        /// </summary>
        public string Epilog
        {
            get
            {
                return epilog;
            }
            set
            {
                // Setting the same text again raises no PropertyChanged event.
                if (value == epilog)
                {
                    return;
                }

                epilog = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Epilog"));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusService"/> class.
        /// </summary>
        public StatusService()
        {
            // The timer is only configured here; it first starts when the history gets its first
            // entry in PushStatus.
            _pruneTimer = new DispatcherTimer(DispatcherPriority.Background);
            _pruneTimer.Tick += _pruneTimer_Tick;
        }

        /// <summary>
        /// Updates the application cursor, when a status comes to the 
        /// top of the stack with a cursor, this method will set it.
        /// When a status with a cursor pops off the stack, this method
        /// reverts the cursor to what it was before.
        /// </summary>
        private void UpdateApplicationCursor()
        {
            // This searches the whole stack, not just the top, so a covered status keeps its
            // cursor. For example, with stack [A(wait cursor), B(no cursor)], the wait cursor
            // stays while B is displayed.
            var status = stack.LastOrDefault(s => s.Cursor != null && !s.Finished);

            if (status != null)
            {
                Mouse.OverrideCursor = status.Cursor;
            }
            else if (Mouse.OverrideCursor != null)
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Calls PropertyChanged event for anyone listening.
        /// </summary>
        /// <param name="e">
        /// Name of the property that caused the event.
        /// </param>
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Removes all finished Status objects from the top of the stack.
        /// </summary>
        protected void PopStatus()
        {
            // This local shadows the topStatus field, and the field is updated only through the
            // property setter at the end, so event subscriptions move correctly.
            Status topStatus = stack.LastOrDefault();
            // Walks down from the top while entries are finished. For stack [A, B(finished),
            // C(finished)], C and B are removed and A becomes the top; a finished entry below an
            // unfinished one stays put.
            while (topStatus != null && topStatus.Finished)
            {
                stack.Remove(topStatus);
                topStatus = stack.LastOrDefault();
            }

            // With an empty stack this sets TopStatus to null, which unsubscribes from the last
            // status and leaves nothing subscribed.
            TopStatus = topStatus;
            UpdateApplicationCursor();
        }

        /// <summary>
        /// Adds a new status event to the history.
        /// If the status event is not in "Finished" state, it will also be
        /// added to the current event stack.
        /// All active status event are kept in the stack, but events
        /// are kept in the history only until they are older than
        /// <see cref="MaxStatusAge"/>.
        /// This method will update the top status event.
        /// </summary>
        /// <param name="owner">
        /// The owner of the status event that has just started.
        /// </param>
        /// <seealso cref="PushStatus(object)"/>
        /// <seealso cref="PushStatus(string, object)"/>
        /// <seealso cref="PushStatus(string, System.Windows.Input.Cursor, object)"/>
        public Status PushStatus(object owner)
        {
            // The convenience overloads build the Status and delegate to PushStatus(Status), then
            // hand the instance back so the caller can later set Finished on it.
            Status newStatus = new Status(owner);
            PushStatus(newStatus);

            return newStatus;
        }

        /// <summary>
        /// Adds a new status event to the history.
        /// If the status event is not in "Finished" state, it will also be
        /// added to the current event stack.
        /// All active status event are kept in the stack, but events
        /// are kept in the history only until they are older than
        /// <see cref="MaxStatusAge"/>.
        /// This method will update the top status event.
        /// </summary>
        /// <param name="message">
        /// Message to be shown when this event is at the top of the status bar.
        /// </param>
        /// <param name="owner">
        /// The owner of the status event that has just started.
        /// </param>
        /// <seealso cref="PushStatus(object)"/>
        /// <seealso cref="PushStatus(string, object)"/>
        /// <seealso cref="PushStatus(string, System.Windows.Input.Cursor, object)"/>
        public Status PushStatus(string message, object owner)
        {
            Status newStatus = new Status(owner)
            {
                Message = message
            };
            PushStatus(newStatus);

            return newStatus;
        }

        /// <summary>
        /// Adds a new status event to the history.
        /// If the status event is not in "Finished" state, it will also be
        /// added to the current event stack.
        /// All active status event are kept in the stack, but events
        /// are kept in the history only until they are older than
        /// <see cref="MaxStatusAge"/>.
        /// This method will update the top status event.
        /// </summary>
        /// <param name="message">
        /// Message to be shown when this event is at the top of the status bar.
        /// </param>
        /// <param name="cursor">
        /// Cursor to be shown when this event is at the top of the status bar.
        /// </param>
        /// <param name="owner">
        /// The owner of the status event that has just started.
        /// </param>
        /// <seealso cref="PushStatus(object)"/>
        /// <seealso cref="PushStatus(string, object)"/>
        /// <seealso cref="PushStatus(string, System.Windows.Input.Cursor, object)"/>
        public Status PushStatus(string message, Cursor cursor, object owner)
        {
            Status newStatus = new Status(owner)
            {
                Message = message,
                Cursor = cursor
            };
            PushStatus(newStatus);

            return newStatus;
        }

        /// <summary>
        /// Adds a new status event to the history.
        /// If the status event is not in "Finished" state, it will also be
        /// added to the current event stack.
        /// All active status event are kept in the stack, but events
        /// are kept in the history only until they are older than
        /// <see cref="MaxStatusAge"/>.
        /// This method will update the top status event.
        /// </summary>
        /// <param name="status">
        /// The status event that has just started.
        /// </param>
        /// <seealso cref="PushStatus(object)"/>
        /// <seealso cref="PushStatus(string, object)"/>
        /// <seealso cref="PushStatus(string, System.Windows.Input.Cursor, object)"/>
        public void PushStatus(Status status)
        {
            // Start is overwritten with the push time, so history stays ordered by Start.
            // SetPruneTimer relies on this when it treats the first entry as the oldest.
            status.Start = DateTime.Now;
            history.Add(status);

            // An already finished status goes into the history only and leaves TopStatus and the
            // cursor unchanged.
            if (!status.Finished)
            {
                stack.Add(status);
                TopStatus = status;
                UpdateApplicationCursor();
            }
            // Any push, even of a finished status, clears the closing message, so an epilog shows
            // only until new work is reported.
            Epilog = string.Empty;

            // If history was empty, there is no pending Prune task yet.  Reschedule it.
            if (history.Count == 1)
            {
                // A count of one means the history was empty and the timer is stopped. Otherwise a
                // tick is already pending for the oldest entry.
                SetPruneTimer();
            }
        }

        /// <summary>
        /// Starts the prune timer and sets the tick to the next time a history of items will pruned after.
        /// </summary>
        private void SetPruneTimer()
        {
            // The wait is the oldest entry's remaining lifetime. An entry started 20 minutes ago
            // gives 60 − 20 = 40 minutes. An entry older than an hour gives a negative value,
            // which Clamp bounds with zero and MaxStatusAge.
            TimeSpan waitTime = MaxStatusAge - (DateTime.Now - history.First().Start);
            waitTime = waitTime.Clamp(TimeSpan.Zero, MaxStatusAge);

            _pruneTimer.Interval = waitTime;
            _pruneTimer.Start();
        }

        /// <summary>
        /// Triggered when the prune timer ticks.  Prunes old histories, then restarts the timer if more items are left in the history.
        /// </summary>
        private void _pruneTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped so it does not repeat at the old interval; SetPruneTimer starts
            // it again with a recomputed interval.
            _pruneTimer.Stop();
            // Only the oldest entry is removed per tick, and whether it finished does not matter.
            // Removal from the history never touches the stack. For pushes at minutes 0 and 30,
            // the tick at minute 60 removes the first entry and reschedules 60 − (60 − 30) = 30
            // minutes later.
            history.RemoveAt(0);
            if (history.Count > 0)
            {
                SetPruneTimer();
            }
        }

        /// <summary>
        /// Handles a status event property changed event.
        /// This method will update the TopStatus property,
        /// remove the event from the stack when the status event
        /// reaches the "Finished" state, and update the application
        /// cursor if anything changes that has a visible cursor associated
        /// with it.
        /// </summary>
        protected void HandleStatusPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            Status status = sender as Status;

            // Only the current top status is subscribed, so these events always describe the
            // displayed status.
            if (e.PropertyName.Equals("Finished"))
            {
                if (status.Finished)
                {
                    // An empty status epilog leaves the service's current Epilog unchanged. The
                    // epilog is set before popping, so listeners see the closing message before
                    // TopStatus changes.
                    if (!string.IsNullOrEmpty(status.Epilog))
                    {
                        Epilog = status.Epilog;
                    }
                    // Removes this status and any finished ones directly beneath it, then
                    // recomputes the top and the cursor.
                    PopStatus();
                }
            }
            else if (e.PropertyName.Equals("Cursor"))
            {
                // A cursor added or removed on the displayed status is applied immediately.
                UpdateApplicationCursor();
            }
            // Any property change on the displayed status, such as its Message, is forwarded as a
            // TopStatus change, so bindings through TopStatus refresh.
            OnPropertyChanged(new PropertyChangedEventArgs("TopStatus"));
        }

        /// <summary>
        /// PropertyChanged event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
