/*
 * Maintains two bindable lists of the delay and activity records that are currently active, with
 * at most one of each kind per device, drawn from the shared timed status history. In present mode
 * a record counts as active when it is enabled and its IsActive is true or unknown. In past mode
 * it counts when it is enabled and the replay time falls inside its start-inclusive, end-exclusive
 * interval. ViewLoaded subscribes to time mode, replay time and history changes, takes a reference
 * on the history, then rebuilds the lists through Reset; ViewUnloaded undoes the subscriptions and
 * releases the reference. Each list has a dictionary keyed by device beside it, so replacing a
 * device's record is a lookup rather than a search.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.ActivityNavigator
{
    public class ActivityNavigatorViewModel : NotificationObject
    {
        #region Constructors
        /// <summary>
        /// Nothing is built here; the lists stay empty until ViewLoaded runs Reset.
        /// </summary>
        public ActivityNavigatorViewModel()
        {
        }
        #endregion
        #region Methods
        /// <summary>
        /// Only the global handlers are attached here; the per-record PropertyChanged handlers are
        /// attached by Reset and by the history collection handler.
        /// </summary>
        private void RegisterEventHandlers()
        {
            Root.Instance.TimeModeChanged += Instance_TimeModeChanged;
            Root.Instance.ReplayTimeChanged += Instance_ReplayTimeChanged;
            ServerRoot.Instance.TimedStatusHistory.CollectionChanged += TimedStatusHistory_CollectionChanged;
        }

        /// <summary>
        /// Detaches the PropertyChanged handler from every record still in the history, because
        /// those were attached one record at a time; the active lists themselves are left as they
        /// are.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            Root.Instance.TimeModeChanged -= Instance_TimeModeChanged;
            Root.Instance.ReplayTimeChanged -= Instance_ReplayTimeChanged;
            ServerRoot.Instance.TimedStatusHistory.CollectionChanged -= TimedStatusHistory_CollectionChanged;
            foreach (var record in ServerRoot.Instance.TimedStatusHistory)
            {
                record.PropertyChanged -= record_PropertyChanged;
            }
        }

        /// <summary>
        /// Keeps one active record per device. If the device has no entry, the record is appended.
        /// If it maps to a different record, that record is removed and the new one appended, so it
        /// moves to the end of the list. If it maps to this same instance, nothing changes, which
        /// avoids list notifications on repeated updates.
        /// </summary>
        private void SetActiveRecord<T>(T record, IList<T> activeCollection, Dictionary<Device, T> activeByDevice) where T : TimedStatusRecord
        {
            T activeRecord;
            if (activeByDevice.TryGetValue(record.Device, out activeRecord))
            {
                if (!ReferenceEquals(activeRecord, record))
                {
                    activeCollection.Remove(activeRecord);
                    activeCollection.Add(record);
                    activeByDevice[record.Device] = record;
                }
            }
            else
            {
                activeCollection.Add(record);
                activeByDevice[record.Device] = record;
            }

        }

        /// <summary>
        /// Chooses the list and dictionary by the record's runtime type; records of any other type
        /// are ignored.
        /// </summary>
        private void SetActiveRecord(TimedStatusRecord record)
        {
            if (record is DelayTimedStatusRecord)
            {
                SetActiveRecord(record as DelayTimedStatusRecord, _activeDelays, _activeDelayByDevice);
            }
            else if (record is ActivityTimedStatusRecord)
            {
                SetActiveRecord(record as ActivityTimedStatusRecord, _activeActivities, _activeActivityByDevice);
            }
        }

        /// <summary>
        /// The dictionary entry is dropped only if this exact record was in the list. If another
        /// record for the same device has already replaced it, the removal fails and the newer
        /// mapping survives.
        /// </summary>
        private void RemoveActiveRecord<T>(T record, IList<T> activeCollection, Dictionary<Device, T> activeByDevice) where T : TimedStatusRecord
        {
            if (activeCollection.Remove(record))
            {
                activeByDevice.Remove(record.Device);
            }
        }

        private void RemoveActiveRecord(TimedStatusRecord record)
        {
            if (record is DelayTimedStatusRecord)
            {
                RemoveActiveRecord(record as DelayTimedStatusRecord, _activeDelays, _activeDelayByDevice);
            }
            else if (record is ActivityTimedStatusRecord)
            {
                RemoveActiveRecord(record as ActivityTimedStatusRecord, _activeActivities, _activeActivityByDevice);
            }
        }

        /// <summary>
        /// Only adds or replaces entries and never removes them, which is why each caller follows
        /// it with Prune. When two matching records share a device, the later one in history order
        /// ends up active.
        /// </summary>
        private void SetActiveRecords(Func<TimedStatusRecord, bool> predicate)
        {

            var statusRecords = from t in ServerRoot.Instance.TimedStatusHistory
                                where t.IsEnabled
                                where t is ActivityTimedStatusRecord || t is DelayTimedStatusRecord
                                where predicate(t)
                                select t;

            foreach (var record in statusRecords)
            {
                SetActiveRecord(record);
            }
        }

        private void Prune<T>(Func<TimedStatusRecord, bool> predicate, IList<T> activeCollection, Dictionary<Device, T> activeByDevice) where T : TimedStatusRecord
        {
            // ToList takes a snapshot, because removing items from the collection while
            // enumerating it would throw.
            var recordsToPrune = activeCollection.Where(t => !predicate(t)).ToList();
            foreach (var record in recordsToPrune)
            {
                RemoveActiveRecord(record, activeCollection, activeByDevice);
            }
        }

        /// <summary>
        /// Removes every active activity and delay for which the predicate is now false.
        /// </summary>
        private void Prune(Func<TimedStatusRecord, bool> predicate)
        {
            Prune(predicate, _activeActivities, _activeActivityByDevice);
            Prune(predicate, _activeDelays, _activeDelayByDevice);
        }
        #endregion
        #region Fields
        private readonly ObservableCollection<DelayTimedStatusRecord> _activeDelays = new ObservableCollection<DelayTimedStatusRecord>();
        private readonly ObservableCollection<ActivityTimedStatusRecord> _activeActivities = new ObservableCollection<ActivityTimedStatusRecord>();
        /// <summary>
        /// Mirrors _activeDelays by device; the two must be changed together, as SetActiveRecord
        /// and RemoveActiveRecord do.
        /// </summary>
        private readonly Dictionary<Device, DelayTimedStatusRecord> _activeDelayByDevice = new Dictionary<Device, DelayTimedStatusRecord>();
        private readonly Dictionary<Device, ActivityTimedStatusRecord> _activeActivityByDevice = new Dictionary<Device, ActivityTimedStatusRecord>();

        #endregion
        #region Properties
        /// <summary>
        /// Exposed as a non-generic sequence, but the object is the ObservableCollection, so
        /// bindings still receive change notifications.
        /// </summary>
        public System.Collections.IEnumerable ActiveActivities
        {
            get { return _activeActivities; }
        }

        public System.Collections.IEnumerable ActiveDelays
        {
            get { return _activeDelays; }
        }
        #endregion
        #region Functions
        /// <summary>
        /// Re-evaluates a single record against the current mode. For example, in past mode with a
        /// replay time of 10:00, a record from 09:00 to 10:00 is removed because UtcEnd must be
        /// strictly later than the replay time, while one from 10:00 to 11:00 is set active.
        /// </summary>
        private void UpdateRecord(TimedStatusRecord record)
        {
            if (record.IsEnabled)
            {
                if (Root.Instance.TimeMode == TimeMode.Present
                    && (record.IsActive ?? true))
                {
                    SetActiveRecord(record);
                }
                else if (Root.Instance.TimeMode == TimeMode.Past
                    && record.UtcStart <= Root.Instance.UtcReplayTime
                    && record.UtcEnd > Root.Instance.UtcReplayTime)
                {
                    SetActiveRecord(record);
                }
                else
                {
                    RemoveActiveRecord(record);
                }
            }
            else
            {
                RemoveActiveRecord(record);
            }
        }

        /// <summary>
        /// Rebuilds both lists from scratch and hooks each activity or delay record so that later
        /// property changes re-run UpdateRecord.
        /// </summary>
        private void Reset()
        {
            _activeActivities.Clear();
            _activeActivityByDevice.Clear();
            _activeDelays.Clear();
            _activeDelayByDevice.Clear();

            foreach (var record in ServerRoot.Instance.TimedStatusHistory.Where(t => t is ActivityTimedStatusRecord || t is DelayTimedStatusRecord))
            {
                UpdateRecord(record);
                record.PropertyChanged += record_PropertyChanged;
            }
        }
        #endregion
        #region EventHandlers
        private void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            // Only a switch to Present is handled; after a switch to Past the lists stay unchanged
            // until the next replay time change.
            if (Root.Instance.TimeMode == TimeMode.Present)
            {
                Func<TimedStatusRecord, bool> predicate = t => t.IsActive ?? true;
                SetActiveRecords(predicate);
                Prune(predicate);
            }
        }

        private void Instance_ReplayTimeChanged(object sender, EventArgs e)
        {
            if (Root.Instance.TimeMode == TimeMode.Past)
            {
                // The predicate reads UtcReplayTime each time it is evaluated, so SetActiveRecords
                // and Prune both test against the current value.
                Func<TimedStatusRecord, bool> predicate = t => t.UtcStart <= Root.Instance.UtcReplayTime
                    && t.UtcEnd > Root.Instance.UtcReplayTime;
                SetActiveRecords(predicate);
                Prune(predicate);
            }
        }

        private void TimedStatusHistory_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Old items are processed before new ones, so a Replace first removes and unhooks the
            // outgoing record, then evaluates and hooks the incoming one.
            if (e.OldItems != null)
            {
                foreach (var record in e.OldItems.Cast<TimedStatusRecord>().Where(t => t is ActivityTimedStatusRecord || t is DelayTimedStatusRecord))
                {
                    RemoveActiveRecord(record);
                    record.PropertyChanged -= record_PropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (var record in e.NewItems.Cast<TimedStatusRecord>().Where(t => t is ActivityTimedStatusRecord || t is DelayTimedStatusRecord))
                {
                    UpdateRecord(record);
                    record.PropertyChanged += record_PropertyChanged;
                }
            }

            // A Reset action carries no item lists, so the whole state is rebuilt from the
            // history.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Reset();
            }
        }

        /// <summary>
        /// Any property change on a record re-evaluates it, whichever property changed.
        /// </summary>
        private void record_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var record = sender as TimedStatusRecord;
            UpdateRecord(record);
        }
        #endregion

        #region Interface
        /// <summary>
        /// Order matters: handlers are attached first, then the history reference is taken, then
        /// Reset builds the lists and hooks the records.
        /// </summary>
        public void ViewLoaded()
        {
            RegisterEventHandlers();
            ServerRoot.Instance.TimedStatusHistoryReferenceCounter.Increment(this);
            Reset();
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
            ServerRoot.Instance.TimedStatusHistoryReferenceCounter.Decrement(this);
        }
        #endregion
    }
}
